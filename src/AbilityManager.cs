using UnityEngine;

// This class provides access to all Ability Components attached to the same gameObject via getters.
public class AbilityManager : MonoBehaviour
{
    Ability[] abilities;
    TimeSlowAbility timeSlow;

    void Awake()
    {
        // Collected once in Awake, so abilities added later are not found.
        abilities = GetComponents<Ability>();
        timeSlow = GetAbility<TimeSlowAbility>();
    }

    void Update()
    {
        // "Fire2" switches the time slow on while held and off on release, unless it ran out already.
        if (Input.GetButtonDown("Fire2"))
            timeSlow.Activate();
        else if (Input.GetButtonUp("Fire2") && timeSlow.IsActivated())
            timeSlow.Deactivate();
    }

    public T GetAbility<T>() where T : Ability
    {
        if (abilities == null || abilities.Length == 0)
        {
            return null;
        }
        foreach (Ability ability in abilities)
        {
            // Requires an exact type match, so a subclass of T is not returned.
            if (typeof(T) == ability.GetType())
            {
                return (T)ability;
            }
        }
        return null;
    }
}
