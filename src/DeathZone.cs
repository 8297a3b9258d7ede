/*
 * Trigger volume that kills the Player found at startup when that Player's transform enters, and
 * draws its box as a red editor gizmo.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(BoxCollider))]
public class DeathZone : MonoBehaviour {
    private Player player;

    private void Awake() {
        player = FindObjectOfType<Player>();
        GetComponent<Collider>().isTrigger = true;
    }

    private void OnTriggerEnter(Collider other) {
        // Only a collider on the Player's own object matches, because colliders on its children
        // have other transforms.
        if (player != null && other.transform == player.transform) {
            player.Kill();
        }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Matrix4x4 gizmoMatrix = Gizmos.matrix;
        // Draws a unit cube in local space, then restores the previous matrix.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
        Gizmos.matrix = gizmoMatrix;
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Matrix4x4 gizmoMatrix = Gizmos.matrix;
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        Gizmos.matrix = gizmoMatrix;
    }
}
