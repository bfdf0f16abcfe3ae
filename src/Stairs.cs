/*
 * Stairs that take a player entering their trigger to destination, announced as OnEnterStairs; the
 * way may be infectious at infectionChance.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Stairs : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float infectionChance;
    public Transform destination;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterStairs", "Player", collider.gameObject.GetInstanceID());
    }
}
