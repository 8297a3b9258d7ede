/*
 * Holds a click event list set in the inspector and exposes it through GetEvents.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationRequiredButton : MonoBehaviour
{
    [SerializeField]
    private Button.ButtonClickedEvent onConfirm;

    public Button.ButtonClickedEvent GetEvents()
    {
        return onConfirm;
    }
}
