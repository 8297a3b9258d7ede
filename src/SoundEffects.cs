/*
 * Plays clips as overlapping one-shots on this object's AudioSource, which Start caches before
 * PlayEffect can work.
 */
using UnityEngine;

public class SoundEffects : MonoBehaviour
{
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayEffect(AudioClip sound)
    {
        audioSource.PlayOneShot(sound);
    }
}
