using UnityEngine;
using UnityEngine.UI;

// Replenishes the Time Slow Ability of the player once he enters the region
public class ReplenishEnergyOnTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        // Replenish on player trigger entering
        if (other.GetComponent<Player>())
        {
            // The player object must also carry a TimeSlowAbility. Energy is set straight to its
            // maximum.
            TimeSlowAbility timeSlow = other.GetComponent<TimeSlowAbility>();
            timeSlow.SetEnergy(timeSlow.GetMaxEnergy());
        }
    }
}
