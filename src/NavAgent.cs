/*
 * Moves its GameObject along a path from the level's Nav2D at its speed. hasPath holds from
 * SetDestination until the agent arrives or no path is found. A destination set while a search
 * runs is searched for once that one ends.
 */
using UnityEngine;

public class NavAgent : MonoBehaviour
{
    public float speed = 2f;
    public bool hasPath;
    public float currentSpeed;

    private Vector2[] path = new Vector2[0];
    private int pathIndex;
    private bool searching;
    private Vector2 destination;
    private Vector2 searchedDestination;

    public void SetDestination(Vector2 target)
    {
        destination = target;
        hasPath = true;

        if (searching)
        {
            return;
        }

        searching = true;
        searchedDestination = target;
        Singleton<Nav2D>.Instance.FindPath(transform.position, target, OnPathFound);
    }

    private void OnPathFound(Vector2[] newPath, bool success)
    {
        searching = false;
        path = newPath;
        // The path starts at the node nearest the agent, which a moving agent may already have
        // passed; going back to it would hold a chase, which searches again every frame, in place.
        pathIndex = newPath.Length > 1 ? 1 : 0;
        hasPath = success;

        if (destination != searchedDestination)
        {
            SetDestination(destination);
        }
    }

    void Update()
    {
        currentSpeed = 0f;

        if (!hasPath || pathIndex >= path.Length)
        {
            return;
        }

        Vector3 waypoint = new Vector3(path[pathIndex].x, path[pathIndex].y, transform.position.z);
        transform.position = Vector3.MoveTowards(transform.position, waypoint, speed * Time.deltaTime);
        currentSpeed = speed;

        if (transform.position == waypoint)
        {
            pathIndex++;
            hasPath = searching || pathIndex < path.Length;
        }
    }
}
