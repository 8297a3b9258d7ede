/*
 * Shows a sequence of splash logos on this object's Image, fading each through UIFader, then moves
 * to the next scene. The coroutine first waits switchDelay. For each sprite it waits for the fade
 * out, holds displayTime, waits for the fade in and then switchDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Logos : MonoBehaviour
{
    [SerializeField]
    private Sprite[] logos;
    [SerializeField]
    private float displayTime = 2f, switchDelay = 1f;
    private Image image;
    private UIFader fader;

	// Use this for initialization
	void Start ()
    {
        image = GetComponent<Image>();
        fader = GetComponent<UIFader>();
        StartCoroutine(displayLogos());
	}
	
    private IEnumerator displayLogos()
    {
        yield return new WaitForSeconds(switchDelay);
        foreach(var l in logos)
        {
            image.sprite = l;
            // The value Fade returns is used as the wait length in seconds.
            yield return new WaitForSeconds(fader.Fade(UIFader.FadeMode.FadeOut));
            yield return new WaitForSeconds(displayTime);
            yield return new WaitForSeconds(fader.Fade(UIFader.FadeMode.FadeIn));
            yield return new WaitForSeconds(switchDelay);
        }
        FindObjectOfType<SceneSwitcher>().NextScene();
    }
}
