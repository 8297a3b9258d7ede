/*
 * Reads the invert-mouse setting into a Toggle when enabled, and SetInvert writes -1 for inverted
 * or 1 otherwise. Settings are saved on disable if a SaveSystem exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvertMouseOption : MonoBehaviour {
    private void OnEnable() {
        GetComponent<Toggle>().isOn = (int) PlayerPrefs.GetFloat(SaveSystem.PLAYER_PREFS_INVERT_MOUSE, SaveSystem.PLAYER_PREFS_INVERT_MOUSE_DEFAULT_VAL) == -1;
    }

    public void SetInvert(bool invert) {
        if (invert) {
            PlayerPrefs.SetFloat("Invert Mouse", -1);
        } else {
            PlayerPrefs.SetFloat("Invert Mouse", 1);
        }
    }

    private void OnDisable() {
        if (SingletonBehaviour<SaveSystem>.InstanceExists()) {
            SingletonBehaviour<SaveSystem>.Instance.SaveSettings();
        }
    }
}
