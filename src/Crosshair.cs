using UnityEngine;

/// <summary>
/// Has no behaviour of its own. It only marks an object by its type.
/// </summary>
public class Crosshair : MonoBehaviour
{
}
