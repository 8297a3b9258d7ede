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
        // The path is relative to the project's Assets folder.
        levelNames = SceneFetcher.GetSceneNames("Assets/" + levelsLocation);
    }
    
    private void setupButtons()
    {
        buttonsAdded = new Button[levelNames.Count];
        // Progress is the count of entries in the saved comma list ("Level1,Level2,"). None gives 1,
        // so "Level 01" and "Level 02" are playable; two unlock up to "Level 04".
        int levelCompleted = PlayerPrefs.GetString("Level Completed").Split(',').Length - 1 + 1;
        for (int i = 0; i < levelNames.Count; ++i)
        {
            Button rollButton = Instantiate(buttonPrefab);
            rollButton.name = "Level " + (i + 1).ToString("00") + ": " + levelNames[i];
            rollButton.GetComponentInChildren<Text>().text = rollButton.name;
            if(i > levelCompleted)
            {
                rollButton.interactable = false;
            }
            else
            {
                // Each lambda gets its own copy of the index. Capturing i would give every button
                // the final value.
                int capturedInt = i;
                rollButton.onClick.AddListener(() => { FindObjectOfType<SceneSwitcher>().SwitchScene(levelNames[capturedInt]); });
                rollButton.onClick.AddListener(() => { FindObjectOfType<MenuManager>().GetComponent<AudioSource>().PlayOneShot(onButtonClickSound); });
            }
            rollButton.transform.SetParent(buttonsParent);
            rollButton.transform.localPosition = Vector3.zero;
            buttonsAdded[i] = rollButton;
        }
    }

    /// <summary>
    /// Frees level buttons and sets them up again.
    /// </summary>
    public void RefreshButtons()
    {
        // Old buttons are removed before rebuilding so refreshing never stacks duplicates.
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
