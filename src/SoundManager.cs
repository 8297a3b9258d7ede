/*
 * Switches background music when a scene loads by looking up the scene's build index in an
 * inspector table of clips and volumes; scenes without an entry leave music and volume unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    [System.Serializable]
    public struct SceneBGM
    {
        public int SceneIndex;
        public AudioClip BackgroundMusic;
        public float volume;
    }

    [SerializeField] private bool restartExistingClip;
    [SerializeField] private bool ignoreNoneClips;
    [SerializeField] private SceneBGM[] scenesBGM;

    private Dictionary<int, SceneBGM> scenesBGMDictionary;

	// Use this for initialization
	private void Awake()
    {
        scenesBGMDictionary = new Dictionary<int, SceneBGM>();

		foreach (SceneBGM sceneBGM in scenesBGM)
        {
            // A later entry for the same index replaces an earlier one.
            scenesBGMDictionary[sceneBGM.SceneIndex] = sceneBGM;
        }

        // Stays subscribed for the object's lifetime and is removed in OnDestroy.
        SceneManager.sceneLoaded += onLevelLoad;
	}

    private void onLevelLoad(Scene scene, LoadSceneMode mode)
    {
        int sceneIndex = scene.buildIndex;

        if (scenesBGMDictionary.ContainsKey(sceneIndex))
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            AudioClip backgroundMusic = scenesBGMDictionary[sceneIndex].BackgroundMusic;

            float volume = scenesBGMDictionary[sceneIndex].volume;

            // A negative volume keeps the source's current volume.
            if (volume >= 0f)
            {
                audioSource.volume = volume;
            }

            // With ignoreNoneClips set, a scene with no clip leaves the current music playing;
            // otherwise the empty clip replaces it.
            if (ignoreNoneClips && backgroundMusic == null)
            {
                return;
            }

            // The same clip carries on uninterrupted across scenes unless restartExistingClip is
            // set.
            if (!restartExistingClip && audioSource.clip == backgroundMusic)
            {
                return;
            }

            audioSource.clip = backgroundMusic;
            audioSource.Play();
        }
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= onLevelLoad;
    }
}
