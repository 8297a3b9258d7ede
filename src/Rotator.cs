/*
 * Spins this object about its own up axis at a fixed rate in degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;

    void Update ()
    {
        transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
    }
}
