using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps one menu open at a time, the first one at start. A ConfirmationRequiredButton's click opens
/// the confirmation menu; Confirm runs the button's events, Cancel doesn't, and both go back.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MenuManager : MonoBehaviour
{
    [SerializeField] private Menu[] menus;
    [SerializeField] private Menu confirmationMenu;
    private Menu currentMenu;
    private Menu previousMenu;
    private ConfirmationRequiredButton pendingButton;

    void Start()
    {
        foreach (ConfirmationRequiredButton button in FindObjectsOfType<ConfirmationRequiredButton>())
        {
            ConfirmationRequiredButton captured = button;
            button.GetComponent<Button>().onClick.AddListener(() => AskConfirmation(captured));
        }

        if (menus.Length > 0)
            OpenMenu(menus[0]);
    }

    public void OpenMenu(Menu menu)
    {
        if (currentMenu != null)
            currentMenu.IsOpen = false;

        previousMenu = currentMenu;
        currentMenu = menu;
        currentMenu.IsOpen = true;
    }

    public void AskConfirmation(ConfirmationRequiredButton button)
    {
        pendingButton = button;
        OpenMenu(confirmationMenu);
    }

    public void Confirm()
    {
        ConfirmationRequiredButton button = pendingButton;
        pendingButton = null;
        OpenMenu(previousMenu);
        if (button != null)
            button.GetEvents().Invoke();
    }

    public void Cancel()
    {
        pendingButton = null;
        OpenMenu(previousMenu);
    }
}
