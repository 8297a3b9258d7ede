/*
 * On start, sets this object's Toggle to match whether a scene FpsDisplayer is displaying.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsDisplayerOption : MonoBehaviour {
    private void Start() {
        FpsDisplayer fpsDisplayer = FindObjectOfType<FpsDisplayer>();
        if (fpsDisplayer) {
            GetComponent<Toggle>().isOn = fpsDisplayer.IsDisplaying();
        }
    }
}
