/*
 * Shows completion as a percentage of the level scenes, counting completed levels as the commas in
 * the saved "Level Completed" string.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ProgressUI : MonoBehaviour
{
    int levels;
    Text text;

    void Start()
    {
        levels = SceneFetcher.GetSceneNames("Assets/Scenes/Levels").Count;
        text = GetComponent<Text>();
    }

    void Update()
    {
        // Each comma counts as one completed level, e.g. two commas over 8 levels give 25%.
        int commaCount = PlayerPrefs.GetString("Level Completed").Split(',').Length - 1;
        float progress = (float)commaCount / levels;

        string percentage = (progress * 100).ToString("0") + "%";

        text.text = percentage + " complete";
    }
}
