/*
 * Plays the player's sound effects through the shared SoundEffects object's AudioSource, not this
 * object's own. Start subscribes to the player's walking, jump and land events, the health hit
 * event and the wrench throw event; short sounds are layered with PlayOneShot while footsteps loop
 * as the source's main clip.
 */
using UnityEngine;

[RequireComponent(typeof(Player)), RequireComponent(typeof(AudioSource))]
public class PlayerSounds : MonoBehaviour
{
    [SerializeField] private AudioClip wrenchThrowSound;
    [SerializeField] private AudioClip footStepsSound;
    [SerializeField] private AudioClip jumpSound;
    [SerializeField] private AudioClip landSound;
    [SerializeField] private AudioClip hitSound;
    private AudioSource audioSource;

    private void Start ()
	{
		audioSource = FindObjectOfType<SoundEffects>().GetComponent<AudioSource>();

        // Set the sound Schties!
	    audioSource.clip = footStepsSound;

	    FindObjectOfType<ThrowWrench>().OnWrenchThrow += onWrenchThrow;

        Player player = GetComponent<Player>();
	    player.OnStartWalking += onStartWalking;
        player.OnStopWalking += onStopWalking;
        player.OnJump += onJump;
        player.OnLand += onLand;

        player.GetComponent<Health>().OnHit += onHit;
	}

    private void onHit(float newHealth)
    {
        audioSource.PlayOneShot(hitSound);
    }

    private void onJump()
    {
        audioSource.PlayOneShot(jumpSound);
    }

    private void onLand()
    {
        audioSource.PlayOneShot(landSound);
    }

    private void onWrenchThrow()
    {
        audioSource.PlayOneShot(wrenchThrowSound);
    }

    private void onStartWalking()
    {
        // Looping is on only between walk start and walk stop.
        audioSource.loop = true;
        audioSource.Play();
    }

    private void onStopWalking()
    {
        audioSource.Stop();
        audioSource.loop = false;
    }
}
