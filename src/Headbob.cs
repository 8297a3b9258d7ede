/*
 * Sways the camera around its starting local position while the player walks on ground, advancing
 * a phase by the Rigidbody's speed so faster movement bobs faster.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Headbob : MonoBehaviour
{
    [SerializeField] private Player player;
    [SerializeField] private float headBobX = 0.4f;
    [SerializeField] private float headBobY = 0.2f;
    [SerializeField] private float headBobSpeed = 0.4f;
    private Vector3 originalPosition;
    private float counter;
    private Rigidbody playerRB;

    private void Start()
    {
        originalPosition = transform.localPosition;
        counter = 0f;
        playerRB = player.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (player && player.IsGrounded() && player.IsWalking())
        {
            counter += playerRB.velocity.magnitude * Time.deltaTime * headBobSpeed;

            if(counter >= Mathf.PI * 2f)
            {
                counter -= Mathf.PI * 2f;
            }

            float x = Mathf.Sin(counter) * headBobX;
            // Doubling the phase gives two vertical dips per sideways sway; at phase 0 the offset
            // is (0, -headBobY).
            float y = -Mathf.Cos(counter * 2f) * headBobY;
            // When the player stops walking, the camera keeps its last offset.
            transform.localPosition = originalPosition + new Vector3(x, y);
        }
    }
}
