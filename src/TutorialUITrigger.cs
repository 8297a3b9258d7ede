/*
 * Shows a tutorial text while the player passes through this trigger. Entering copies sourceText
 * into destinationText for displayTime. Leaving starts hideMessage, but only if the shown text is
 * still this trigger's text. currentRoutine holds the one coroutine that may clear the text, so
 * entering or leaving cancels the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialUITrigger : MonoBehaviour
{
    [SerializeField]
    private float displayTime = 2f, hideTime = 1f;
    [SerializeField]
    private Text sourceText;
    [SerializeField]
    private Text destinationText;
    private Coroutine currentRoutine;

    void Start()
    {
        destinationText.text = string.Empty;
    }

    void OnTriggerEnter(Collider c)
    {
        if(c.gameObject.GetComponent<Player>())
        {
            // Stops a pending hide, so it cannot clear the message shown again.
            if(currentRoutine != null) StopCoroutine(currentRoutine);
            currentRoutine = StartCoroutine(displayMessage());
        }

    }

    void OnTriggerExit(Collider c)
    {
        if (c.gameObject.GetComponent<Player>())
        {
            if(currentRoutine != null) StopCoroutine(currentRoutine);
            // Keeps this trigger from hiding a message that another trigger writing to the same
            // destination has put there since.
            if (destinationText.text == sourceText.text) currentRoutine = StartCoroutine(hideMessage());
        }
    }

    private IEnumerator displayMessage()
    {
        destinationText.gameObject.SetActive(true);
        destinationText.text = sourceText.text;
        // The message also clears after displayTime even if the player stays inside.
        yield return new WaitForSecondsUnscaled(displayTime);
        destinationText.text = string.Empty;
        destinationText.gameObject.SetActive(false);
    }

    private IEnumerator hideMessage()
    {
        yield return new WaitForSecondsUnscaled(hideTime);
        destinationText.text = string.Empty;
        destinationText.gameObject.SetActive(false);
    }
}
