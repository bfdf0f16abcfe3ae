/*
 * The safe house: a player entering or leaving its trigger is announced as OnEnterSafehouse /
 * OnExitSafehouse.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Safehouse : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterSafehouse", "Player", collider.gameObject.GetInstanceID());
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag != "Player")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnExitSafehouse", "Player", collider.gameObject.GetInstanceID());
    }
}
