/*
 * Holds one set of wood, meds and food counts as plain serializable integers, used both for what a
 * player carries and for the shared pool. AddItem and RemoveItem both go through UpdateItem, which
 * changes one count by one and floors it at zero, so removing from an empty count leaves it at
 * zero. The + operator builds a new instance whose fields are the sums of the two operands.
 */
using UnityEngine;

[System.Serializable]
public class CollectibleResources
{
    public int Wood;
    public int Meds;
    public int Food;

    public void Reset()
    {
        Wood = 0;
        Meds = 0;
        Food = 0;
    }

    /// <summary>
    /// Returns false for any item type outside the three handled cases.
    /// </summary>
    public bool HasItemType(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Food:
                return Food > 0;
            case ItemType.Meds:
                return Meds > 0;
            case ItemType.Wood:
                return Wood > 0;
        }

        return false;
    }

    /// <summary>
    /// The floor is applied after adding, so a count of 0 plus -1 stays 0; an item type not listed
    /// leaves every count unchanged.
    /// </summary>
    void UpdateItem(ItemType itemType, int quantity)
    {
        switch (itemType)
        {
            case ItemType.Food:
                Food += quantity;
                if (Food < 0)
                    Food = 0;
            break;

            case ItemType.Meds:
                Meds += quantity;
                if (Meds < 0)
                    Meds = 0;
            break;

            case ItemType.Wood:
                Wood += quantity;
                if (Wood < 0)
                    Wood = 0;
            break;
        }
    }

    public void RemoveItem(ItemType itemType)
    {
        UpdateItem(itemType, -1);
    }

    public void AddItem(ItemType itemType)
    {
        UpdateItem(itemType, 1);
    }

    /// <summary>
    /// Order is meds, food, wood, e.g. Meds 2, Food 1, Wood 0 gives "2 M | 1 F | 0 W".
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0} M | {1} F | {2} W", Meds, Food, Wood);
    }

    public bool HasFoodOrMeds()
    {
        return (Food > 0 || Meds > 0);
    }

    /// <summary>
    /// Neither operand is changed, and the sums get no zero floor.
    /// </summary>
    public static CollectibleResources operator +(CollectibleResources c1, CollectibleResources c2)
    {
        return new CollectibleResources { Food = c1.Food + c2.Food, Meds = c1.Meds + c2.Meds, Wood = c1.Wood + c2.Wood };
    }
}
