/*
 * Keeps one object with this component: the first to wake is remembered in a static field, and any
 * later one destroys itself.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    static GameObject instance = null;

    [SerializeField]
    private bool dontDestroyOnLoad = true;

    void Awake()
    {
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = gameObject;
        }
    }
}
