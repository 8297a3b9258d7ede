using UnityEngine;
using UnityEngine.UI;

public class TimeSlowUI : MonoBehaviour
{
    [SerializeField]
    private TimeSlowAbility timeSlowAbility;
    [SerializeField]
    private Image energyImage;

    // Use this for initialization
    void Start()
    {
        // Normalized energy maps straight to fillAmount, which expects 0 to 1.
        energyImage.fillAmount = timeSlowAbility.GetCurrentEnergyNormalized();
    }

    // Update is called once per frame
    void Update()
    {
        energyImage.fillAmount = timeSlowAbility.GetCurrentEnergyNormalized();
    }
}
