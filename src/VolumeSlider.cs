/*
 * Shows the global AudioListener volume on a 0–100 slider when enabled and saves settings through
 * SaveSystem when disabled, if an instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeSlider : MonoBehaviour
{
    private Slider slider;

    void Awake()
    {
        slider = GetComponent<Slider>();
    }

    void OnEnable()
    {
        // Example: a volume of 0.5 shows as 50.
        slider.value = AudioListener.volume * 100f;
    }

    void OnDisable()
    {
        if (SingletonBehaviour<SaveSystem>.InstanceExists())
        {
            SingletonBehaviour<SaveSystem>.Instance.SaveSettings();
        }
    }
}
