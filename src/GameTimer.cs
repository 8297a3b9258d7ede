/*
 * Shows elapsed or remaining time as mm:ss and, when counting down, kills the player once it
 * reaches zero. Awake turns on the display's parent and finds the player. Start records the start
 * time and begins updating, and Update redraws the text every frame until Stop is called. Every
 * reading comes from realtimeSinceStartup minus the stored whole-second start time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    [SerializeField]
    private float countDownStartTime = 300f;
    [SerializeField]
    private bool countDown;
    [SerializeField]
    private Text timerDisplay;
    private long startGameTime;
    private bool running;
    private Player player;

	// Use this for initialization
	void Awake ()
    {
        timerDisplay.transform.parent.gameObject.SetActive(true);
        player = FindObjectOfType<Player>();
	}
    void Start()
    {
        // Truncating to whole seconds can make the first shown second shorter than a real one.
        startGameTime = (long)Time.realtimeSinceStartup;
        timerDisplay.gameObject.SetActive(true);
        updateTimer();
        running = true;
    }

    public long GetMinutes()
    {
        return ToSeconds() / 60;
    }

    public long GetSeconds()
    {
        return ToSeconds() % 60;
    }

    /// <summary>
    /// Get timer time in seconds since the timer started; in countdown mode the remaining seconds, unless secondsPassed is set.
    /// </summary>
    public long ToSeconds(bool secondsPassed = false)
    {
        // Example: 305.7 seconds since startup with a start of 5 gives 300; in countdown mode with
        // countDownStartTime 300 that becomes 0.
        long seconds = (long)(Time.realtimeSinceStartup - startGameTime);
        if (!secondsPassed && countDown)
        {
            seconds = (long)(countDownStartTime - seconds);
        }
        // With seconds as the upper bound the clamp only raises negatives to 0, so an overrun
        // countdown stays at 0.
        return (long)Mathf.Clamp(seconds, 0, seconds);
    }

    public void Stop()
    {
        running = false;
    }

    public void Reset()
    {
        // Restarts counting from now but does not set running again after Stop.
        startGameTime = (long)Time.realtimeSinceStartup;
    }

    private void updateTimer()
    {
        timerDisplay.text = ToString();
    }

	// Update is called once per frame
	void Update ()
    {
        if (!running)
        {
            return;
        }
        updateTimer();

        // This holds every frame while the countdown sits at zero, so Kill is called each frame
        // until Stop is called.
        if(countDown && ToSeconds() == 0)
        {
            if(player != null)
            {
                player.Kill();
            }
        }
	}

    public override string ToString()
    {
        // Example: 125 seconds gives "02:05".
        return GetMinutes().ToString("00") + ":" + GetSeconds().ToString("00");
    }
}
