/*
 * Shows the level's name after each scene load, word by word or in one piece, with a sound at each
 * step. Awake subscribes onLevelLoad to sceneLoaded, and OnDestroy unsubscribes. Each load finds
 * GameManager and SoundEffects, resets the word cursor, splits levelName and starts displayName.
 * displayName hides the crosshair and pulls words from getNextWord until it returns an empty
 * string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelNameView : MonoBehaviour
{
    private enum DisplayMode { WordByWord, AllAtOnce }
    [SerializeField]
    private string levelName;
    [SerializeField]
    private Text textBox;
    /// <summary>
    /// Index of the next word in splitName; getNextWord advances it and onLevelLoad resets it.
    /// </summary>
    private int currentWord;
    private string[] splitName;
    [SerializeField]
    private DisplayMode displayMode;
    [SerializeField]
    private AudioClip soundBetweenWords;
    private GameManager _gm;
    private SoundEffects _se;
    [SerializeField]
    private float delayUntilDisplay = 0.5f;
    [SerializeField]
    private float timeBetweenWords = 0.3f;

	// Use this for initialization
	void Awake ()
    {
        SceneManager.sceneLoaded += onLevelLoad;
	}

    private void onLevelLoad(Scene scene, LoadSceneMode mode)
    {
        _gm = FindObjectOfType<GameManager>();
        _se = FindObjectOfType<SoundEffects>();
        currentWord = 0;
        // Split on spaces. Doubled or leading spaces give no empty entries, as an empty entry
        // would end the display.
        splitName = levelName.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        StartCoroutine(displayName());
    }

    private string getNextWord()
    {
        // The empty string is the stop signal for displayName; a name with no words returns it at
        // once, so nothing is shown.
        if(currentWord >= splitName.Length)
        {
            return string.Empty;
        }
        string word = string.Empty;
        // AllAtOnce shows the full name once: it steps past every word.
        if(displayMode == DisplayMode.AllAtOnce)
        {
            word = levelName;
            // Example: "Dark Tower" splits into 2 words; the cursor is set to 1, the increment
            // below makes it 2, and the next call returns empty.
            currentWord = splitName.Length - 1;
        }
        else if(displayMode == DisplayMode.WordByWord)
        {
            word = splitName[currentWord];
        }
        ++currentWord;
        return word;
    }

    private IEnumerator displayName()
    {
        yield return new WaitForSecondsUnscaled(delayUntilDisplay);
        _gm.ToggleCrosshair(false);
        textBox.gameObject.SetActive(true);
        // After every word, the last included, the loop waits timeBetweenWords before the text is
        // hidden.
        for(string word = getNextWord(); word != string.Empty; word = getNextWord())
        {
            textBox.text = word;
            _se.PlayEffect(soundBetweenWords);
            yield return new WaitForSecondsUnscaled(timeBetweenWords);
        }
        textBox.gameObject.SetActive(false);
        _gm.ToggleCrosshair(true);
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= onLevelLoad;
    }
}
