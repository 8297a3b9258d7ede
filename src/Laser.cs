/*
 * Switches the LineRenderer on this object on or off.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Laser : MonoBehaviour
{
    public void ToggleLaser(bool on)
    {
        GetComponent<LineRenderer>().enabled = on;
    }
}
