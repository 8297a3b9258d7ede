using Steamworks;
using UnityEngine;

/// <summary>
/// Starts the Steam API once, runs its callbacks every frame and shuts it down when it goes. Kept
/// across scene loads; later copies destroy themselves.
/// </summary>
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;
    private bool initialized;

    public static bool Initialized
    {
        get { return instance != null && instance.initialized; }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        initialized = SteamAPI.Init();
        if (!initialized)
            Debug.LogError("SteamAPI.Init() failed");
    }

    void Update()
    {
        if (initialized)
            SteamAPI.RunCallbacks();
    }

    void OnDestroy()
    {
        if (instance != this)
            return;
        instance = null;

        if (initialized)
            SteamAPI.Shutdown();
    }
}
