/*
 * Builds one button per level scene for the level-select menu and locks levels beyond the saved
 * progress. RefreshButtons destroys any earlier buttons, reloads scene names from SceneFetcher and
 * rebuilds the buttons. Each unlocked button switches to its scene and plays a click sound through
 * the MenuManager's AudioSource.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class LevelSelect : MonoBehaviour
{
    [SerializeField]
    private string levelsLocation = "Scenes/Levels";
    [SerializeField]
    private Transform buttonsParent;
    [SerializeField]
    private Button buttonPrefab;
    [SerializeField]
    private AudioClip onButtonClickSound;
    private Button[] buttonsAdded;
    private List<string> levelNames;

	// Use this for initialization
	void Start ()
    {
        RefreshButtons();
	}

    private void getLevelNames()
    {
        // With the default setting the path is "Assets/Scenes/Levels".
        levelNames = SceneFetcher.GetSceneNames("Assets/" + levelsLocation);
    }
    
    private void setupButtons()
    {
        buttonsAdded = new Button[levelNames.Count];
        // The saved comma list ("Level1,Level2,") splits into one part more than its entries, so
        // none gives 1 and "Level 01" and "Level 02" are playable; two unlock up to "Level 04".
        int levelCompleted = PlayerPrefs.GetString("Level Completed").Split(',').Length;
        for (int i = 0; i < levelNames.Count; ++i)
        {
            Button levelButton = Instantiate(buttonPrefab);
            // Example: index 0 with scene name "Intro" becomes "Level 01: Intro".
            levelButton.name = "Level " + (i + 1).ToString("00") + ": " + levelNames[i];
            levelButton.GetComponentInChildren<Text>().text = levelButton.name;
            if(i > levelCompleted)
            {
                levelButton.interactable = false;
            }
            else
            {
                // A local copy gives each lambda its own index; the for loop's i is one shared
                // variable and would hold its last value.
                int levelIndex = i;
                levelButton.onClick.AddListener(() => { FindObjectOfType<SceneSwitcher>().SwitchScene(levelNames[levelIndex]); });
                levelButton.onClick.AddListener(() => { FindObjectOfType<MenuManager>().GetComponent<AudioSource>().PlayOneShot(onButtonClickSound); });
            }
            levelButton.transform.SetParent(buttonsParent);
            levelButton.transform.localPosition = Vector3.zero;
            buttonsAdded[i] = levelButton;
        }
    }

    /// <summary>
    /// Frees level buttons and sets them up again.
    /// </summary>
    public void RefreshButtons()
    {
        // Null only before the first build.
        if(buttonsAdded != null)
        {
            foreach(var b in buttonsAdded)
            {
                Destroy(b.gameObject);
            }
        }
        getLevelNames();
        setupButtons();
    }
}
