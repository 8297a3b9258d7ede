using UnityEngine;

/// <summary>
/// "Fire1" throws the wrench in hand along the camera's forward.
/// </summary>
public class ThrowWrench : MonoBehaviour
{
    public delegate void EventHandler();
    public event EventHandler OnWrenchThrow;

    [SerializeField] private Wrench wrench;

    void Update()
    {
        if (Input.GetButtonDown("Fire1") && wrench.IsHeld())
        {
            wrench.Throw(Camera.main.transform.forward);
            if (OnWrenchThrow != null)
                OnWrenchThrow();
        }
    }
}
