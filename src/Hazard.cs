/*
 * Something that hurts, such as barbed wire or broken glass: a player entering its trigger is
 * announced as OnEnterHazardRadius and rolls for infection at infectionChance.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Hazard : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float infectionChance;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterHazardRadius", "Player", collider.gameObject.GetInstanceID());
    }
}
