/*
 * Draws an on-screen frame-rate label that survives scene loads. A newly loaded copy replaces the
 * old one but keeps its display setting.
 */
using UnityEngine;

public class FpsDisplayer : MonoBehaviour
{
    private static FpsDisplayer instance;

    [SerializeField]
    private bool displayFps = true;
    private string lastFps;

    void Awake()
    {
        if (instance != null)
        {
            displayFps = instance.displayFps;
            Destroy(instance.gameObject);
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    void OnGUI()
    {
        if (displayFps)
        {
            // Update fps every 30 frame
            if (Time.frameCount % 30 == 0)
            {
                // Samples a single frame, and only every 30th frame, e.g. 0.016 s gives 62.
                lastFps = "FPS: " + (int)(1 / Time.unscaledDeltaTime);
            }

            // Render last frame
            GUI.Label(new Rect(10, 10, 80, 80), lastFps);
        }
    }

    public void SetDisplayFps(bool displayFps)
    {
        this.displayFps = displayFps;
    }

    public bool IsDisplaying()
    {
        return displayFps;
    }
}
