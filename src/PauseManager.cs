/*
 * Pauses and resumes the game from the Pause button, loss of application focus, or the Steam
 * overlay opening. Every path goes through the IsPaused setter into TogglePause. That method shows
 * or hides the pause menu and crosshair, releases or locks the cursor through MouseLook, freezes
 * or restores Time.timeScale, and raises OnGamePaused. Start finds the scene's GameManager and
 * MouseLook before unpausing, and OnDisable unpauses so time is not left frozen.
 */
using UnityEngine;
using Steamworks;

public class PauseManager : MonoBehaviour
{

    [SerializeField]
    private PauseMenu pauseMenu;

    private Callback<GameOverlayActivated_t> m_GameOverlayActivated;



    public delegate void EventHandler(bool b);
    public event EventHandler OnGamePaused;

    GameManager gameManager;
    MouseLook mouseLook;

    bool paused;

    float previousTimeScale;

    // Use this for initialization
    void Start()
    {
        previousTimeScale = 1;
        gameManager = FindObjectOfType<GameManager>();
        mouseLook = FindObjectOfType<MouseLook>();
        TogglePause(false);
    }

    void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(onSteamGameOverlayActivated);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Pause"))
        {
            IsPaused = !IsPaused;
        }
    }


    public void TogglePause(bool paused)
    {
        this.paused = paused;
        toggleMenu(paused);
        mouseLook.SetCursorLock(!paused);

        if (!paused)
        {
            Time.timeScale = previousTimeScale;
        }
        else
        {
            previousTimeScale = Time.timeScale;
            Time.timeScale = 0;
            // Pausing while already paused would save 0, so resetting it to 1 keeps a later
            // unpause from leaving time frozen.
            if (previousTimeScale == 0)
            {
                previousTimeScale = 1;
            }
        }

        if(OnGamePaused != null){
            OnGamePaused(paused);
        }
    }

    public bool IsPaused
    {
        get { return paused; }
        set { TogglePause(value); }
    }

    void OnApplicationFocus(bool focused)
    {
        if (IsPaused)
        {
            return;
        }

        if (!focused)
        {
            IsPaused = true;
            mouseLook.SetCursorLock(false);
        }
    }

    void OnDisable(){
        if(IsPaused){
            IsPaused = false;
        }
    }

    void OnDestroy(){
        OnGamePaused = null;
    }

    void toggleMenu(bool show)
    {

        // Unity's object test treats missing or destroyed components as false, and in that case
        // only the menu and crosshair steps are skipped.
        if (!pauseMenu || !gameManager)
        {
            return;
        }
        pauseMenu.gameObject.SetActive(show);
        gameManager.ToggleCrosshair(!show);
    }

    void onSteamGameOverlayActivated(GameOverlayActivated_t callback)
    {
        // Closing the overlay unpauses the game, even if it was paused before the overlay opened.
        IsPaused = callback.m_bActive == 1;
    }
}
