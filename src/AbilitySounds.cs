/*
 * Plays one-shot clips when the TimeSlowAbility found through the scene's AbilityManager is
 * activated or deactivated; Start subscribes to both events.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AbilitySounds : MonoBehaviour
{
    [SerializeField] AudioClip timeSlowActivateSound;
    [SerializeField] AudioClip timeSlowDeactivateSound;

    AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        // Requires an AbilityManager with a TimeSlowAbility in the scene; without one, this line
        // fails with a null reference.
        TimeSlowAbility timeSlow = FindObjectOfType<AbilityManager>().GetAbility<TimeSlowAbility>();
        timeSlow.OnActivated += onAbilityActivated;
        timeSlow.OnDeactivated += onAbilityDeactivated;
    }

    void onAbilityActivated(Ability ability)
    {        
        if (ability is TimeSlowAbility)
        {
            audioSource.PlayOneShot(timeSlowActivateSound);
        }
    }

    void onAbilityDeactivated(Ability ability)
    {
        // Deactivation can arrive from the ability's OnDestroy, after this AudioSource may already
        // be gone.
        if (!audioSource)
        {
            return;
        }

        if (ability is TimeSlowAbility)
        {
            audioSource.PlayOneShot(timeSlowDeactivateSound);
        }
    }
}
