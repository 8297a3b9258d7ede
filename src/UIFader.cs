using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a cover graphic: FadeOut takes it away (alpha 0), FadeIn brings it back (alpha 1).
/// </summary>
public class UIFader : MonoBehaviour
{
    public enum FadeMode { FadeIn, FadeOut }

    [SerializeField] private Graphic cover;
    [SerializeField] private float fadeTime = 0.5f;

    /// <summary>
    /// Starts the fade and returns how long it takes.
    /// </summary>
    public float Fade(FadeMode mode)
    {
        StartCoroutine(fade(mode == FadeMode.FadeIn ? 1f : 0f));
        return fadeTime;
    }

    private IEnumerator fade(float to)
    {
        Color c = cover.color;
        for (float t = 0f; t < 1f; t += Time.deltaTime / fadeTime)
        {
            cover.color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, to, t));
            yield return null;
        }
        cover.color = new Color(c.r, c.g, c.b, to);
    }
}
