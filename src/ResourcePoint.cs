/*
 * A container of resources that players take from. A player entering or leaving its trigger is
 * announced as OnEnterPickupRadius / OnExitPickupRadius, with the player's instance id under
 * "Player". With destroyOnEmpty, the container goes once it holds nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ResourcePoint : MonoBehaviour
{
    public CollectibleResources resources = new CollectibleResources();
    public bool destroyOnEmpty;

    void Update()
    {
        if (destroyOnEmpty && resources.Food == 0 && resources.Meds == 0 && resources.Wood == 0)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterPickupRadius", "Player", collider.gameObject.GetInstanceID());
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag != "Player")
        {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnExitPickupRadius", "Player", collider.gameObject.GetInstanceID());
    }
}
