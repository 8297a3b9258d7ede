/*
 * Escape toggles a pause overlay that freezes time and pauses the cutscene audio; while paused,
 * Space skips the cutscene by completing the level. The pause state is kept only in the overlay's
 * active flag and Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutscenePauseMenu : MonoBehaviour
{
    [SerializeField]
    private Image pauseGraphic;
    [SerializeField]
    private AudioSource cutsceneAudio;

	// Use this for initialization
	void Start ()
    {
        pauseGraphic.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            pauseGraphic.gameObject.SetActive(!pauseGraphic.gameObject.activeSelf);
            if (pauseGraphic.gameObject.activeSelf)
            {
                Time.timeScale = 0f;
                cutsceneAudio.Pause();
            }
            else
            {
                Time.timeScale = 1f;
                cutsceneAudio.UnPause();
            }
        }
        // Checks timeScale rather than the overlay, so Space also skips whenever something else
        // has set time to zero.
        if (Input.GetKeyDown(KeyCode.Space) && Time.timeScale == 0f)
        {
            pauseGraphic.gameObject.SetActive(false);
            FindObjectOfType<LevelComplete>().CompleteLevel();
        }
	}
}
