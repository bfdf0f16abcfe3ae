/*
 * Base class for the scene's managers. Instance is the scene's single T: it is looked up again when
 * the one held is missing or destroyed (after a scene load, say), and created on a new GameObject
 * when the scene has none.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();

                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
