/*
 * Base component for a player ability with an energy pool that drains while the ability is
 * activated and refills after a short delay while it is not. Other components drive it through
 * Activate and Deactivate and react through the four events. Update does nothing while a
 * PauseManager reports a pause. Otherwise it calls depleteEnergy each frame while activated, or
 * rechargeEnergy while energy is not full. Deactivate resets the recharge delay, so the refill
 * wait starts over after each use.
 */
using UnityEngine;

public abstract class Ability : MonoBehaviour
{
    #region EventHandler
    // event
    public delegate void EventHandler(Ability ability);
    // Information events
    public event EventHandler OnActivated;
    public event EventHandler OnDeactivated;
    public event EventHandler OnEnergyEmpty;
    public event EventHandler OnEnergyFull;
    #endregion

    [SerializeField]
    protected string abilityName = "Awesome Ability!";

    [SerializeField]
    protected int energy = 10;
    [SerializeField]
    protected float energyUsageRate = 1f;
    [SerializeField]
    protected float energyRechargeRate = 2f;
    [SerializeField]
    protected float energyRechargeDelay = 0.2f;

    /// <summary>
    /// Float so that per-frame drain and recharge can take fractional steps; the clamps and the
    /// snaps in the drain and recharge paths keep it between 0 and energy.
    /// </summary>
    protected float currentEnergy;
    protected bool activated;

    /// <summary>
    /// Seconds counted since the last Deactivate; recharging only begins once this reaches
    /// energyRechargeDelay.
    /// </summary>
    float energyRechargeDelayTimer;

    PauseManager pauseManager;


    protected virtual void Start()
    {
        currentEnergy = energy;
        energyRechargeDelayTimer = 0f;
        // Null when the scene has no PauseManager; Update then never pauses.
        pauseManager = FindObjectOfType<PauseManager>();
    }

    protected virtual void Update()
    {
        // Stop the ability recharge while the game is paused
        if (pauseManager != null && pauseManager.IsPaused)
        {
            return;
        }

        // Check if energy is full or empty. Decrease/recharge if not.
        if (activated)
        {
            depleteEnergy();
        }
        else if (!IsEnergyFull())
        {
            rechargeEnergy();
        }
    }

    #region Getter & Setter
    public void Activate()
    {
        activated = true;

        if (OnActivated != null)
        {
            OnActivated(this);
        }
    }

    public void Deactivate()
    {
        activated = false;

        if (OnDeactivated != null)
        {
            OnDeactivated(this);
        }

        ResetRechargeDelay();
    }

    public bool IsEnergyFull()
    {
        return currentEnergy >= energy;
    }

    public bool IsEnergyEmpty()
    {
        return currentEnergy <= 0f;
    }

    public bool IsActivated()
    {
        return activated;
    }

    public float GetCurrentEnergy()
    {
        return currentEnergy;
    }

    public float GetCurrentEnergyNormalized()
    {
        // Fraction of the maximum, e.g. 2.5 of 10 gives 0.25.
        return currentEnergy / energy;
    }

    public int GetMaxEnergy()
    {
        return energy;
    }

    public void DecreaseEnergy(int amount)
    {
        // Clamped to 0..energy, so decreasing 3 by 4 leaves 0 rather than -1.
        currentEnergy = Mathf.Clamp(currentEnergy - amount, 0f, energy);
    }

    public void DecreaseEnergyPercentage(float percent)
    {
        // Calc the energy percentage
        int percentage = (int)(percent * energy);
        // The product is truncated to an int, e.g. 0.25 of 10 is 2.5 and removes 2.
        DecreaseEnergy(percentage);
    }

    public void IncreaseEnergy(int amount)
    {
        // The lower bound is the current value, so a negative amount leaves energy unchanged, and
        // the upper bound caps it at energy.
        currentEnergy = Mathf.Clamp(currentEnergy + amount, currentEnergy, energy);
    }

    public void IncreaseEnergyPercentage(float percent)
    {
        // Calc the energy percentage
        int percentage = (int)(percent * energy);
        // Truncated like the decrease, e.g. 0.3 of 10 adds 3 units.
        IncreaseEnergy(percentage);
    }

    public void SetEnergy(int energy)
    {
        // The parameter hides the energy field, so the upper bound comes from GetMaxEnergy.
        currentEnergy = Mathf.Clamp(energy, 0, GetMaxEnergy());
    }

    public void ResetRechargeDelay()
    {
        energyRechargeDelayTimer = 0f;
    }
    #endregion

    #region Drain & Recharge
    protected void depleteEnergy()
    {
        // decrease the energy
        currentEnergy -= energyUsageRate * Time.unscaledDeltaTime;

        // check if energy is empty
        if (IsEnergyEmpty())
        {
            // Snaps the overshoot back to zero; OnEnergyEmpty fires again on each later frame
            // while the ability stays activated.
            currentEnergy = 0f;

            if (OnEnergyEmpty != null)
            {
                OnEnergyEmpty(this);
            }
        }
    }

    protected void rechargeEnergy()
    {
        // The delay counts scaled time, while the refill below uses unscaled time.
        energyRechargeDelayTimer += Time.deltaTime;

        // Wait for the recharge rate to expire
        if (energyRechargeDelayTimer >= energyRechargeDelay)
        {
            // increase the energy
            currentEnergy += energyRechargeRate * Time.unscaledDeltaTime;

            // check if energy is full
            if (IsEnergyFull())
            {
                // Snaps to the maximum; the event fires once because Update stops calling this
                // after energy is full.
                currentEnergy = energy;

                if (OnEnergyFull != null)
                {
                    OnEnergyFull(this);
                }
            }
        }
    }
    #endregion

    protected virtual void OnDestroy()
    {
        // OnDeactivated listeners still run when the component is destroyed while active.
        if (IsActivated())
        {
            Deactivate();
        }
    }
}
