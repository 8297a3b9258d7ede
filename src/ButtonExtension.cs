/*
 * Extension method that clears the EventSystem selection, then selects the given button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ButtonExtension {
    public static void SelectAndHighlight(this Button button) {
        EventSystem.current.SetSelectedGameObject(null);
        button.Select();
    }
}
