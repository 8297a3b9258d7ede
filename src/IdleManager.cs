/*
 * Plays a trailer after idleTime seconds with no key press or mouse movement, and pauses the
 * SoundManager's audio while it plays. Any input, or the trailer finishing, hides the trailer,
 * resumes the audio and restarts the count. With no trailer assigned, the component disables
 * itself at start.
 */
using UnityEngine;
using UnityEngine.Video;

public class IdleManager : MonoBehaviour {
    [SerializeField]
    private float idleTime = 30f;

    [SerializeField]
    private TrailerPlayer trailer;
    private SoundManager soundManager;

    private float timeElapsed;
    private Vector3 previousMousePos;

    private bool isIdle;

    private void Start() {
        if (!trailer) {
            enabled = false;
            return;
        }
        
        previousMousePos = Input.mousePosition;
        soundManager = FindObjectOfType<SoundManager>();
        trailer.OnMovieComplete += onTrailerComplete;
    }

    private void Update() {
        // The mouse position is compared with last frame's, so any movement counts as activity.
        if (Input.anyKeyDown || Input.mousePosition != previousMousePos) {
            reset();
        }

        if (!isIdle) {
            // Once the trailer starts, isIdle stops the count until reset; with idleTime 30, the
            // trailer plays on the first frame timeElapsed reaches 30.
            if (timeElapsed >= idleTime) {
                playTrailer();
            } else {
                timeElapsed += Time.deltaTime;
            }
        }

        previousMousePos = Input.mousePosition;
    }

    private void playTrailer() {
        trailer.gameObject.SetActive(true);
        trailer.Stop();
        trailer.Play();
        if (soundManager) {
            soundManager.GetComponent<AudioSource>().Pause();
        }
        isIdle = true;
    }

    private void reset() {
        if (trailer.gameObject.activeSelf) {
            trailer.Stop();
            trailer.gameObject.SetActive(false);
        }
        if (soundManager) {
            soundManager.GetComponent<AudioSource>().UnPause();
        }
        timeElapsed = 0f;
        isIdle = false;
    }

    private void onTrailerComplete() {
        reset();
    }

    private void OnDestroy() {
        if (trailer) {
            trailer.OnMovieComplete -= onTrailerComplete;
        }
    }
}
