/*
 * Shows an achievement popup, an icon and text that fade in, stay and fade out. All timing uses
 * real time, so the popup runs at normal speed while game time is slowed. Awake looks up the
 * AchievementManager and GameManager and hides the popup, and subclasses call showAchievement when
 * their achievement fires. WaitForSecondsUnscaled is the yield instruction used for the pause
 * while the popup is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WaitForSecondsUnscaled : CustomYieldInstruction
{
    private float waitTime;

    public WaitForSecondsUnscaled(float time)
    {
        // Stores an absolute real-time deadline, e.g. created at 12.0 s with time 2, it waits
        // until 14.0 s.
        waitTime = time + Time.realtimeSinceStartup;
    }

    public override bool keepWaiting
    {
        get
        {
            return Time.realtimeSinceStartup < waitTime;
        }
    }
}

public class AchievementUI : MonoBehaviour
{
    protected AchievementManager achievementManager;
    protected GameManager _gm;

    [SerializeField] Image image;
    [SerializeField] Sprite icon;
    [SerializeField] Text textfield;
    [SerializeField] string text;
    [SerializeField] float displayTime = 2f;
    [SerializeField] float fadeInTime = 0.2f;
    [SerializeField] float fadeOutTime = 0.5f;

    private void Awake()
    {
        achievementManager = FindObjectOfType<AchievementManager>();
        if (!achievementManager)
        {
            print("No achievement manager found!");
        }

        _gm = FindObjectOfType<GameManager>();
        if (!_gm)
        {
            print("No game manager found!");
        }

        image.enabled = false;
        textfield.enabled = false;
    }

    protected virtual void showAchievement()
    {
        StartCoroutine(showAchievementCoroutine());
    }

    protected virtual IEnumerator showAchievementCoroutine()
    {
        if(image && textfield)
        {
            // Hides the crosshair during the popup and restores it at the end; with no
            // GameManager, both steps are skipped.
            if (_gm) _gm.ToggleCrosshair(false);

            image.sprite = icon;
            textfield.text = text;

            // The original colours are kept so that only alpha changes during the fades.
            Color ic = image.color;
            Color tc = textfield.color;
            image.color = new Color(ic.r, ic.g, ic.b, 0);
            textfield.color = new Color(tc.r, tc.g, tc.b, 0);
            image.enabled = true;
            textfield.enabled = true;

            // Fade in
            if(fadeInTime > 0)
            {
                // t advances each frame by the frame's share of fadeInTime, e.g. 0.02 s frames
                // over 0.2 s give steps of 0.1, and the loop ends once t exceeds 1.
                for (float t = 0.0f; t <= 1.0f; t += Time.unscaledDeltaTime / fadeInTime)
                {
                    image.color = new Color(ic.r, ic.g, ic.b, Mathf.Lerp(0.0f, 1.0f, t));
                    textfield.color = new Color(tc.r, tc.g, tc.b, Mathf.Lerp(0.0f, 1.0f, t));
                    yield return null;
                }
            }
            
            yield return new WaitForSecondsUnscaled(displayTime);

            // Fade out
            if (fadeOutTime > 0)
            {
                for (float t = 0.0f; t <= 1.0f; t += Time.unscaledDeltaTime / fadeOutTime)
                {
                    image.color = new Color(ic.r, ic.g, ic.b, Mathf.Lerp(1.0f, 0.0f, t));
                    textfield.color = new Color(tc.r, tc.g, tc.b, Mathf.Lerp(1.0f, 0.0f, t));
                    yield return null;
                }
            }

            image.enabled = false;
            textfield.enabled = false;
            if (_gm) _gm.ToggleCrosshair(true);
        }
    }
}
