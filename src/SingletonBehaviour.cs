using UnityEngine;

/// <summary>
/// Gives the one T in the scene through Instance, creating it on a new GameObject when there is none.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (!InstanceExists())
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Looks for one in the scene without creating it.
    /// </summary>
    public static bool InstanceExists()
    {
        if (!instance)
        {
            instance = FindObjectOfType<T>();
        }
        return instance != null;
    }
}
