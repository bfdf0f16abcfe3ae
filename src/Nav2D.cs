/*
 * The level's walkable graph: a grid of nodes at a set spacing over its area (centred on its
 * transform), each linked to its up to eight neighbours where the straight line between them
 * crosses no collider on the obstacle layers. FindPath runs AStar between the nodes nearest two
 * world points as a coroutine, one search at a time since the nodes hold each search's costs, and
 * hands the path to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nav2D : Singleton<Nav2D>
{
    /// <summary>
    /// The links are indices into the nodes array. The costs and parent belong to the search that
    /// is running.
    /// </summary>
    public class PathNode : IHeapItem<PathNode>
    {
        public Vector2 pos;
        public int[] links;
        public float gCost;
        public float hCost;
        public PathNode parent;

        public int HeapIndex { get; set; }

        public int CompareTo(PathNode other)
        {
            // Orders by total cost g + h, and on a tie prefers the node nearer the goal by h.
            int compare = (gCost + hCost).CompareTo(other.gCost + other.hCost);
            return compare != 0 ? compare : hCost.CompareTo(other.hCost);
        }
    }

    public Vector2 size = new Vector2(40f, 30f);
    public float spacing = 1f;
    public LayerMask obstacleLayers;

    private PathNode[] nodes;
    private bool searching;

    protected Nav2D() { }

    void Awake()
    {
        // With a 40 by 30 area and spacing 1 this gives 41 columns and 31 rows, starting at the
        // transform's position minus (20, 15).
        int columns = Mathf.RoundToInt(size.x / spacing) + 1;
        int rows = Mathf.RoundToInt(size.y / spacing) + 1;
        Vector2 origin = (Vector2)transform.position - size / 2f;
        int[,] grid = new int[columns, rows];
        List<PathNode> walkable = new List<PathNode>();

        for (int x = 0; x < columns; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                Vector2 pos = origin + new Vector2(x, y) * spacing;
                // -1 marks a cell that is inside an obstacle and has no node.
                grid[x, y] = -1;

                // A linecast from a point to itself tests only whether that point lies inside a
                // collider on the obstacle layers.
                if (Physics2D.Linecast(pos, pos, obstacleLayers).collider == null)
                {
                    // The grid stores each node's index in the walkable list, which becomes its
                    // index in nodes.
                    grid[x, y] = walkable.Count;
                    walkable.Add(new PathNode() { pos = pos });
                }
            }
        }

        for (int x = 0; x < columns; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                if (grid[x, y] < 0)
                {
                    continue;
                }

                PathNode node = walkable[grid[x, y]];
                List<int> links = new List<int>();

                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int nx = x + dx, ny = y + dy;
                        // Skips the cell itself, cells off the grid and blocked cells, leaving at
                        // most eight neighbours.
                        if ((dx == 0 && dy == 0) || nx < 0 || ny < 0 || nx >= columns || ny >= rows || grid[nx, ny] < 0)
                        {
                            continue;
                        }

                        // A diagonal link is kept only if its line is clear, so paths do not cut a
                        // wall's corner.
                        if (Physics2D.Linecast(node.pos, walkable[grid[nx, ny]].pos, obstacleLayers).collider == null)
                        {
                            links.Add(grid[nx, ny]);
                        }
                    }
                }

                node.links = links.ToArray();
            }
        }

        nodes = walkable.ToArray();
    }

    public void FindPath(Vector2 from, Vector2 to, System.Action<Vector2[], bool> callback)
    {
        // The nearest nodes are chosen at call time, even if the search then waits for another one
        // to finish.
        StartCoroutine(Search(NearestNode(from), NearestNode(to), callback));
    }

    private IEnumerator Search(PathNode startNode, PathNode endNode, System.Action<Vector2[], bool> callback)
    {
        // Only one search runs at a time, because every search writes its costs into the shared
        // nodes; the loop waits a frame at a time until the flag clears.
        while (searching)
        {
            yield return null;
        }

        searching = true;

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].gCost = 0f;
            nodes[i].hCost = 0f;
            nodes[i].parent = null;
        }

        IEnumerator search = AStar.CalculatePath(startNode, endNode, nodes, callback);
        while (search.MoveNext())
        {
            // AStar's yields are passed on, so the search is spread over frames as AStar yields.
            yield return search.Current;
        }

        searching = false;
    }

    private PathNode NearestNode(Vector2 point)
    {
        // A linear scan by squared distance; with no nodes it returns null.
        PathNode nearest = null;
        float nearestDistance = float.MaxValue;

        for (int i = 0; i < nodes.Length; i++)
        {
            float distance = (nodes[i].pos - point).sqrMagnitude;
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = nodes[i];
            }
        }

        return nearest;
    }
}
