/*
 * Shows a blood overlay on a canvas each time a Health component reports a hit, then fades it out
 * and removes it. Start subscribes onHit to the health's OnHit event. onHit clones a random image
 * prefab and stretches it over the canvas. It then hands the clone to the destroyImage coroutine,
 * which waits, fades the alpha to zero and destroys the clone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BloodSplash : MonoBehaviour
{
    [SerializeField]
    private Image[] bloodImages;
    [SerializeField]
    private Health health;
    [SerializeField]
    private Canvas bloodCanvas;

	// Use this for initialization
	void Start ()
    {
        health.OnHit += onHit;
	}

    private void onHit(float newHealth)
    {
        Image spawned = Instantiate( bloodImages[ Random.Range(0, bloodImages.Length) ] );
        spawned.transform.SetParent(bloodCanvas.transform);
        spawned.transform.localPosition = Vector3.zero;
        RectTransform rTransform = spawned.GetComponent<RectTransform>();
        // Zero offsets make the rect match its anchors exactly, so with stretched anchors the
        // overlay covers the whole canvas.
        rTransform.offsetMax = Vector2.zero;
        rTransform.offsetMin = Vector2.zero;
        StartCoroutine(destroyImage(spawned, 1f, 1f));
    }

    private IEnumerator destroyImage(Image image, float delay, float fadeTime)
    {
        yield return new WaitForSeconds(delay);
        Color c = image.color;
        // A fadeTime of zero or less skips the fade and destroys the image right after the delay.
        if (fadeTime > 0f)
        {
            // t grows by the share of fadeTime that passed this frame; with fadeTime 1 at 60 fps
            // it takes about 60 frames to pass 1.
            for(float t = 0f; t <= 1f; t += Time.deltaTime / fadeTime)
            {
                image.color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, 0f, t));
                yield return 0;
            }
        }
        Destroy(image.gameObject);
    }
}
