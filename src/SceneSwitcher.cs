using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index, by name, the next one or the current one again. Delays count in real
/// time, so a switch asked for while Time.timeScale is 0 still happens.
/// </summary>
public class SceneSwitcher : MonoBehaviour
{
    public void SwitchScene(int buildIndex, float delay = 0f)
    {
        StartCoroutine(switchAfter(delay, () => SceneManager.LoadScene(buildIndex)));
    }

    public void SwitchScene(string sceneName, float delay = 0f)
    {
        StartCoroutine(switchAfter(delay, () => SceneManager.LoadScene(sceneName)));
    }

    public void NextScene(float delay = 0f)
    {
        SwitchScene(SceneManager.GetActiveScene().buildIndex + 1, delay);
    }

    public void ReloadCurrentScene(float delay = 0f)
    {
        SwitchScene(SceneManager.GetActiveScene().buildIndex, delay);
    }

    private IEnumerator switchAfter(float delay, UnityAction load)
    {
        if (delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        load();
    }
}
