/*
 * Scrolls the credits along their own up axis at speed units per second and returns to scene 0
 * through SceneSwitcher once creditsTime real seconds have passed since Start.
 */
using UnityEngine;

public class CreditsScroll : MonoBehaviour
{
    [SerializeField]
    private int speed = 25;
    [SerializeField]
    private float creditsTime = 25f;
    private float startTime;

	// Use this for initialization
	void Start ()
    {
        startTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.localPosition += transform.up * speed * Time.deltaTime;
        // The end check uses real time, so it ignores Time.timeScale, while the scroll itself
        // moves with scaled deltaTime.
        if(Time.realtimeSinceStartup - startTime >= creditsTime)
        {
            endCredits();
        }
	}

    private void endCredits()
    {
        FindObjectOfType<SceneSwitcher>().SwitchScene(0);
    }
}
