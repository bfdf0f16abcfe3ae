/*
 * Tracks living zombies and hands out random patrol waypoints. It spawns zombies into a container,
 * one per spawn point per call, up to maxZombies. KillZombie removes a zombie from the list and
 * destroys its object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZombieManager : Singleton<ZombieManager>
{
    public Transform zombieContainer;
    public GameObject zombiePrefab; // A prefab of the zombie gameObject.
    public List<ZombieAIController> zombies; // The list of living zombies

    public Transform[] patrolWaypoints;
    public Transform[] spawnPoints;
    public int maxZombies = 50;

    protected ZombieManager () {}

    void Awake ()
    {
        this.zombies = new List<ZombieAIController>();
    }
    
    void Start () 
    {
        
    }

    public Transform GetRandomWaypoint()
    {
        if (this.patrolWaypoints.Length == 0)
        {
            return null;
        }

        // The integer overload of Random.Range excludes its upper bound, so idx is always a valid
        // index.
        var idx = Random.Range(0, this.patrolWaypoints.Length);
        return this.patrolWaypoints[idx];
    }

    /// <summary>
    /// Destroys a zombie gameobject and removes it from the living zombies list.
    /// </summary>
    /// <param name="zombie">A living zombie.</param>
    public void KillZombie (ZombieAIController zombie)
    {
        if (this.zombies.Contains(zombie))
        {
            this.zombies.Remove(zombie);
        }
        // The object is destroyed even when the zombie wasn't in the list.
        Destroy(zombie.gameObject);
    }

    public void SpawnZombies (int dayNumber)
    {
        for (int i = 0; i < this.spawnPoints.Length; i++)
        {
            // The cap is checked before each spawn, so a call stops early once the list reaches
            // maxZombies. With 48 living, a cap of 50 and five spawn points, only two spawn.
            if (this.zombies.Count >= this.maxZombies)
            {
                break;
            }

            var go = Instantiate(this.zombiePrefab, this.spawnPoints[i].position, Quaternion.identity) as GameObject;
            go.transform.SetParent(this.zombieContainer);
            // The position is set again after parenting, 0.5 above the spawn point.
            go.transform.position = this.spawnPoints[i].position + new Vector3(0f, 0.5f, 0f);
            this.zombies.Add(go.GetComponent<ZombieAIController>());
        }
    }
}
