/*
 * A binary min-heap of items that keep their own index in it, so Contains and UpdateItem need no
 * search. The smallest item by CompareTo comes first.
 */
public interface IHeapItem<T> : System.IComparable<T>
{
    int HeapIndex { get; set; }
}

public class Heap<T> where T : IHeapItem<T>
{
    private T[] items;
    private int currentItemCount;

    public Heap(int maxHeapSize)
    {
        // Capacity is fixed at maxHeapSize; Add never grows the array.
        items = new T[maxHeapSize];
    }

    public int Count
    {
        get { return currentItemCount; }
    }

    public void Add(T item)
    {
        // HeapIndex must be set before SortUp, because SortUp and Swap read it.
        item.HeapIndex = currentItemCount;
        items[currentItemCount] = item;
        SortUp(item);
        currentItemCount++;
    }

    public T RemoveFirst()
    {
        T firstItem = items[0];
        currentItemCount--;
        // The last item moves to the root and sinks. The removed item keeps HeapIndex 0, so
        // Contains then finds another item in that slot and returns false.
        items[0] = items[currentItemCount];
        items[0].HeapIndex = 0;
        SortDown(items[0]);
        return firstItem;
    }

    /// <summary>
    /// Moves an item whose cost has fallen up to its place.
    /// </summary>
    public void UpdateItem(T item)
    {
        SortUp(item);
    }

    public bool Contains(T item)
    {
        // The index must be in range and the slot must hold this very item, since a stale index
        // can point at another item.
        return item.HeapIndex < currentItemCount && Equals(items[item.HeapIndex], item);
    }

    private void SortDown(T item)
    {
        while (true)
        {
            // Children sit at 2i+1 and 2i+2, and the parent at (i-1)/2; index 4 has children 9 and
            // 10 and parent 1.
            int left = item.HeapIndex * 2 + 1;
            int right = left + 1;

            if (left >= currentItemCount)
            {
                return;
            }

            int smallest = left;
            if (right < currentItemCount && items[right].CompareTo(items[left]) < 0)
            {
                smallest = right;
            }

            // Stops when the smaller child is not less than the item, so equal items are never
            // swapped.
            if (items[smallest].CompareTo(item) >= 0)
            {
                return;
            }

            Swap(item, items[smallest]);
        }
    }

    private void SortUp(T item)
    {
        while (item.HeapIndex > 0)
        {
            T parent = items[(item.HeapIndex - 1) / 2];

            if (item.CompareTo(parent) >= 0)
            {
                return;
            }

            Swap(item, parent);
        }
    }

    private void Swap(T a, T b)
    {
        items[a.HeapIndex] = b;
        items[b.HeapIndex] = a;
        int index = a.HeapIndex;
        a.HeapIndex = b.HeapIndex;
        b.HeapIndex = index;
    }
}
