/*
 * Holds settings and HUD switches for other code to call: HUD and crosshair visibility,
 * fullscreen, volume, resolution and camera field of view.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [SerializeField] private Canvas HUD;
    private Crosshair crosshair;

    void Awake()
    {
        crosshair = FindObjectOfType<Crosshair>();
    }


    #region HUD
    public void ToggleHud(bool enabled)
    {
        HUD.gameObject.SetActive(enabled);
    }

    public void ToggleCrosshair(bool enabled)
    {
        crosshair.gameObject.SetActive(enabled);
    }
    #endregion

    #region Graphics
    public void SetFullscreen(bool fullscreen)
    {
        Screen.fullScreen = fullscreen;
    }

    public void SetVolume(float volume)
    {
        // Volume arrives on a 0 to 100 scale, e.g. 75 sets the listener to 0.75.
        AudioListener.volume = volume / 100;
    }

    public void SetResolution(string resolution)
    {
        // Removes spaces and lowercases the text before splitting on x, e.g. "1920 X 1080" gives
        // 1920 and 1080.
        string[] format = resolution.Replace(" ", string.Empty).ToLower().Split('x');

        if (format.Length <= 1)
        {
            print("Invalid resolution " + resolution);
            return;
        }

        int width = int.Parse(format[0]);
        int height = int.Parse(format[1]);

        Screen.SetResolution(width, height, Screen.fullScreen);
    }

    public void SetFOV(float fov)
    {
        Camera.main.fieldOfView = fov;
    }

    #endregion

}
