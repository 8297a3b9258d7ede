using UnityEngine;

/// <summary>
/// The pause screen's root. PauseManager shows and hides it; its buttons are wired in the scene.
/// </summary>
public class PauseMenu : MonoBehaviour
{
}
