/*
 * Plays the object's ParticleSystem on every enable, then deactivates the object once the system
 * stops playing, ready to be enabled again.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour
{
    private ParticleSystem ps;

    void OnEnable()
    {
        if ( ps == null )
        {
            ps = GetComponent<ParticleSystem>();
        }
        ps.Play();
    }

    void Update()
    {
        if (ps == null) { return; }
        if ( !ps.isPlaying )
        {
            gameObject.SetActive( false );
        }
    }
}
