/*
 * Shows a timed win popup when the level is completed. Start finds the GameManager and GameTimer
 * and subscribes to LevelComplete's OnLevelComplete. The handler starts a coroutine that hides the
 * crosshair and shows winMessage, plus the timer if one exists. After displayTime it clears the
 * text and shows the crosshair again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission complete popup
/// </summary>
public class LevelCompleteUI : MonoBehaviour
{
    [SerializeField]
    private float displayTime = 2f;
    [SerializeField]
    private string winMessage = "You Win! GG!";
    [SerializeField]
    private Text winText;
    private GameTimer gameTimer;
    private GameManager gameManager;

	// Use this for initialization
	void Start ()
    {
        gameManager = FindObjectOfType<GameManager>();
        LevelComplete levelComplete = FindObjectOfType<LevelComplete>();
        if (levelComplete)
        {
            levelComplete.OnLevelComplete += onLevelComplete;
        }
        else
        {
            print("No level complete found");
        }
        gameTimer = FindObjectOfType<GameTimer>();
	}

    private void onLevelComplete(int level)
    {
        StartCoroutine(displayWinMessage());
    }

    private IEnumerator displayWinMessage()
    {
        gameManager.ToggleCrosshair(false);
        winText.gameObject.SetActive(true);
        winText.text = winMessage;
        if (gameTimer)
        {
            // Concatenating the timer object uses GameTimer.ToString, adding a line such as
            // "02:05".
            winText.text += "\n" + gameTimer;
        }
        yield return new WaitForSecondsUnscaled(displayTime);
        winText.text = string.Empty;
        winText.gameObject.SetActive(false);
        gameManager.ToggleCrosshair(true);
    }
}
