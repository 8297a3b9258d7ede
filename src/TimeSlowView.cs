/*
 * Shows an overlay image while the time-slow ability is active. It fades the image's alpha from
 * zero up to the alpha the image had at Start, and back down again on deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimeSlowView : MonoBehaviour
{
	[SerializeField] TimeSlowAbility timeSlowAbility;
	[SerializeField] Image overlayImage;

	float originalAlpha;
	Coroutine fade;

	[SerializeField] float overlayFadeTime = 0.5f;

	void Start()
	{
		originalAlpha = overlayImage.color.a;
		timeSlowAbility.OnActivated += onActivated;
		timeSlowAbility.OnDeactivated += onDeactivated;
	}

	void OnDestroy()
	{
		timeSlowAbility.OnActivated -= onActivated;
		timeSlowAbility.OnDeactivated -= onDeactivated;
	}

	void onActivated(Ability a){
		toggleOverlay(true);
	}
	
	void onDeactivated(Ability a){
		toggleOverlay(false);
	}

	void toggleOverlay(bool active){
		// A fade still running is stopped, so it cannot override the new one.
		if(fade != null) StopCoroutine(fade);
		fade = StartCoroutine(fadeOverlay(active));
	}

	IEnumerator fadeOverlay(bool active){
		if(overlayImage != null){
			Color c = overlayImage.color; // keeps RGB, changes A
			float from = active ? 0f : originalAlpha;
			float to = active ? originalAlpha : 0f;
			if(active) overlayImage.gameObject.SetActive(true);
			overlayImage.color = new Color(c.r, c.g, c.b, from);
			if(overlayFadeTime > 0f){
				// Unscaled time keeps the fade at real-time speed whatever Time.timeScale is; with
				// a 0.5 s fade time and 0.02 s frames, t gains 0.04 per frame.
				for(float t = 0f; t <= 1f; t += Time.unscaledDeltaTime / overlayFadeTime){
					overlayImage.color = new Color(c.r, c.g, c.b, Mathf.Lerp (from, to, t));
					yield return 0;
				}
			}
			// Sets the final alpha exactly, because the last value the loop applied can come from
			// a t below 1; this also covers a zero fade time, where the loop is skipped.
			overlayImage.color = new Color(c.r, c.g, c.b, to);
			if(!active) overlayImage.gameObject.SetActive(false);
		}
	}
}
