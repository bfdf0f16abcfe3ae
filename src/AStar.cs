/*
 * Finds a shortest route between two nodes of a Nav2D node graph with A*, using straight-line
 * distance both as the step cost and as the estimate to the goal. CalculatePath runs as a
 * coroutine. It expands nodes from a heap ordered on the nodes' costs and records each node's
 * parent. It then waits one frame and reports through the callback, where RetracePath turns the
 * parent chain into positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
/// Based on the pseudocode from Wikipedia https://en.wikipedia.org/wiki/A*_search_algorithm#Pseudocode
/// </summary>
static class AStar
{
	public static IEnumerator CalculatePath(Nav2D.PathNode startNode, Nav2D.PathNode endNode, Nav2D.PathNode[] allNodes, System.Action<Vector2[], bool> callback)
	{
		Heap<Nav2D.PathNode> openList = new Heap<Nav2D.PathNode>(allNodes.Length);
		HashSet<Nav2D.PathNode> closedList = new HashSet<Nav2D.PathNode>();
		bool success = false;

		openList.Add(startNode);
        
		while (openList.Count > 0)
		{
			var currentNode = openList.RemoveFirst();
			closedList.Add(currentNode);

			if (currentNode == endNode)
			{
				success = true;
				break;
			}

			// links holds indices into allNodes, so each index is resolved to its node here.
			foreach (var neighbour in currentNode.links.Select(index => allNodes[index]))
			{
				if (closedList.Contains(neighbour))
				{
					continue;
				}

				// Distance from start to here + here to neighbour
				var costToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbour);
				// A node not yet in the open list takes the new cost whatever gCost is left on it,
				// so values stored on shared nodes by an earlier search don't hold it back.
				if (costToNeighbour < neighbour.gCost || !openList.Contains(neighbour))
				{
					neighbour.gCost = costToNeighbour;
					neighbour.hCost = GetDistance(neighbour, endNode);
					neighbour.parent = currentNode;

					if (!openList.Contains(neighbour))
					{
						openList.Add(neighbour);
                    }
                    else
                    {
                        openList.UpdateItem(neighbour);
                    }
				}
			}
		}

		yield return null;

		if (success)
		{
			callback(RetracePath(startNode, endNode), true);
		}
		else
		{
			callback(new Vector2[0], false);
		}
	}

	static Vector2[] RetracePath(Nav2D.PathNode startNode, Nav2D.PathNode endNode)
	{
		List<Vector2> path = new List<Vector2>();
		var currentNode = endNode;

		// The walk stops at startNode without reading its parent; if start and end are the same
		// node, the result holds that single position.
		while (currentNode != startNode)
		{
			path.Add(currentNode.pos);
			currentNode = currentNode.parent;
		}
		path.Add(startNode.pos);
		path.Reverse();

		return path.ToArray();
	}

	static float GetDistance(Nav2D.PathNode a, Nav2D.PathNode b)
	{
		return (a.pos - b.pos).magnitude;
	}
}
