/*
 * Marks a corpse that zombies gather around and eat. Its trigger collider posts
 * "OnEnterCorpseRadius" and "OnExitCorpseRadius" notifications for colliders tagged "Zombie",
 * carrying the zombie's instance ID. Zombie controllers then call Subscribe and Unsubscribe, and
 * the corpse caps its eaters at maxZombies, ignores duplicates and keeps the eating particle
 * effect active while the list is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider2D))]
public class Corpse : MonoBehaviour
{
    public ParticleSystem zombieEatingParticleEffect;
    public List<ZombieAIController> subscribedZombies;

    [Range(1, 10)]
    public int maxZombies = 5;

    void Awake()
    {
        // Created in Awake, so Subscribe and Unsubscribe can be called as soon as trigger events
        // or other scripts' Start methods run.
        subscribedZombies = new List<ZombieAIController>();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Zombie")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterCorpseRadius", "Zombie", collider.gameObject.GetInstanceID());
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag != "Zombie")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnExitCorpseRadius", "Zombie", collider.gameObject.GetInstanceID());
    }

    /// <summary>
    /// Silently refuses once the list is full, e.g. with the default maxZombies of 5 a sixth zombie
    /// is not added.
    /// </summary>
    public void Subscribe(ZombieAIController zombie)
    {
        if (subscribedZombies.Count >= maxZombies)
        {
            return;
        }

        if (subscribedZombies.Contains(zombie))
        {
            return;
        }

        subscribedZombies.Add(zombie);
        if (subscribedZombies.Count > 0)
        {
            zombieEatingParticleEffect.gameObject.SetActive(true);
            zombieEatingParticleEffect.Play();
        }
    }

    public void Unsubscribe(ZombieAIController zombie)
    {
        // Removing a zombie that was never subscribed leaves the list unchanged; the effect is
        // hidden only once the list is empty.
        subscribedZombies.Remove(zombie);
        if (subscribedZombies.Count == 0)
        {
            zombieEatingParticleEffect.gameObject.SetActive(false);
        }
    }

    public bool SpaceAvailable()
    {
        return subscribedZombies.Count < maxZombies;
    }
}
