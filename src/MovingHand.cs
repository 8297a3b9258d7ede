/*
 * Sways an object by a sine and/or cosine wave whose step grows with the Player rigidbody's speed.
 * Stop eases it back to the start position. Resume eases it toward where it stopped while swaying
 * goes on.
 */
using UnityEngine;

public class MovingHand : MonoBehaviour {
    [SerializeField]
    private Vector3 amplitude;

    [SerializeField]
    private float period;

    [SerializeField]
    private bool useSin;

    [SerializeField]
    private bool useCos;

    private Vector3 startPosition;

    private float equationB;

    private bool stopped;
    private Vector3 currentPosition;
    private Rigidbody playerRB;

    private void Start() {
        playerRB = FindObjectOfType<Player>().GetComponent<Rigidbody>();
        startPosition = transform.localPosition;
        currentPosition = startPosition;
        // With period 0, equationB stays 0, so Sin gives 0 and Cos gives 1 every frame.
        if (period != 0) {
            equationB = 2 * Mathf.PI / period;
        }
    }

    private void Update() {
        if (stopped) {
            return;
        }

        float equationA = 0f;
        if (useSin) {
            equationA += Mathf.Sin(Time.time * equationB);
        }
        if (useCos) {
            equationA += Mathf.Cos(Time.time * equationB);
        }

        Vector3 position = transform.localPosition;
        // Offsets add up frame by frame rather than being set from the start; with amplitude
        // (1,0,0), speed 10, equationA 0.5 and time scale 1, x moves 0.1 per frame.
        position += equationA * amplitude * playerRB.velocity.magnitude * 0.02f * Time.timeScale;
        transform.localPosition = position;
    }

    public void Resume() {
        if (!stopped) {
            return;
        }

        stopped = false;
        StopAllCoroutines();
        StartCoroutine(doTransition(startPosition, currentPosition));
    }

    public void Stop() {
        if (stopped) {
            return;
        }

        stopped = true;
        currentPosition = transform.localPosition;
        StopAllCoroutines();
        StartCoroutine(doTransition(currentPosition, startPosition));
    }

    private System.Collections.IEnumerator doTransition(Vector3 start, Vector3 end) {
        // The step grows by 0.003 each frame (0.004, 0.007, 0.010...), so t passes 1 after about
        // 26 frames.
        for (float t = 0f, increaseFactor = 0.001f; t <= 1f; t += increaseFactor) {
            transform.localPosition = Vector3.Slerp(start, end, t);
            increaseFactor += 0.003f;
            yield return null;
        }
        transform.localPosition = end;
    }
}
