/*
 * Fills a resolution dropdown and applies the chosen entry. Entry 0 is a "Choose Resolution"
 * placeholder, so in fullscreen dropdown index i+1 maps to Screen.resolutions[i]. In windowed mode
 * the list holds only the current window size. OnValueChange undoes a pick of the placeholder;
 * otherwise it calls Screen.SetResolution and keeps the current fullscreen flag.
 */
using UnityEngine;
using UnityEngine.UI;
public static class ResolutionExtension
{
    /// <summary>
    /// Compares width and height only, ignoring refresh rate.
    /// </summary>
    public static bool ResolutionEquals(this Resolution a, Resolution b)
    {
        return a.width == b.width && a.height == b.height;
    }
}

public class OptionsResolution : MonoBehaviour
{
    private Dropdown dropdown;
    private int lastValue;

	// Use this for initialization
	void Start ()
    {
        RefreshResolutions();
	}

    public void RefreshResolutions()
    {
        dropdown = GetComponent<Dropdown>();
        dropdown.ClearOptions();

        dropdown.options.Add(new Dropdown.OptionData("Choose Resolution"));

        if (Screen.fullScreen)
        {
            for (int i = 0; i < Screen.resolutions.Length; ++i)
            {
                dropdown.options.Add(new Dropdown.OptionData(Screen.resolutions[i].ToString()));
                if (Screen.resolutions[i].ResolutionEquals(Screen.currentResolution))
                {
                    // Entries that differ only in refresh rate can all match; the last match stays
                    // selected.
                    dropdown.value = i + 1;
                }
            }
        }
        else
        {
            Resolution customResolution = new Resolution();
            customResolution.width = Screen.width;
            customResolution.height = Screen.height;
            customResolution.refreshRate = Screen.currentResolution.refreshRate;
            dropdown.options.Add(new Dropdown.OptionData(customResolution.ToString()));
            dropdown.value = 1;
        }

        // lastValue remembers the last real choice so that picking the placeholder can be undone.
        lastValue = dropdown.value;
        dropdown.RefreshShownValue();
    }

    public void OnValueChange()
    {
        int index = dropdown.value - 1;
        // Example: with lastValue 3, picking the placeholder gives index -1 and the dropdown goes
        // back to 3.
        if(index < 0 && lastValue > 0)
        {
            dropdown.value = lastValue;
            dropdown.RefreshShownValue();
            return;
        }
        lastValue = dropdown.value;
        // In windowed mode the one listed entry is the current window size.
        int width = Screen.fullScreen ? Screen.resolutions[index].width : Screen.width;
        int height = Screen.fullScreen ? Screen.resolutions[index].height : Screen.height;
        Screen.SetResolution(width, height, Screen.fullScreen);
    }
}
