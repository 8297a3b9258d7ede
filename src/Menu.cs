/*
 * Menu panel whose open state lives in the Animator's "Open" bool. Setting IsOpen also turns input
 * on or off through the CanvasGroup and fires OnOpen or OnClose. Each menu starts stretched to its
 * parent and non-interactive.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CanvasGroup))]
public class Menu : MonoBehaviour {
    public UnityEvent OnOpen;
    public UnityEvent OnClose;

    private Animator animator;
    private CanvasGroup canvasGroup;

    public bool IsOpen {
        get {
            return animator.GetBool("Open");
        }
        set {
            // The selection is cleared and the event fires on every set, even when the value does
            // not change.
            EventSystem.current.SetSelectedGameObject(null);
            animator.SetBool("Open", value);
            canvasGroup.blocksRaycasts = canvasGroup.interactable = value;
            if (value) {
                OnOpen.Invoke();
            } else {
                OnClose.Invoke();
            }
        }
    }

    private void Awake() {
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();

        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;

        canvasGroup.blocksRaycasts = canvasGroup.interactable = false;
    }
}
