/*
 * Builds the level-select grid at Start, one button per MenuLevel asset. Each button loads its
 * scene's build index through SceneSwitcher and shows its preview and name, with an overlay for
 * levels in the completed list from PlayerPrefs. Awake sizes the button array before Start fills
 * it, and whenever the owning Menu opens, the first button gets keyboard or controller focus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class MenuLevelUI : MonoBehaviour
{
    [Header("Menu")]
    [SerializeField] private Menu menu;
    [SerializeField] private int columns;

    [Header("Levels")]
    [SerializeField] private Sprite completeLevelSpriteOverlay;
    [SerializeField] private Button levelButtonPrefab;
    [SerializeField] private MenuLevel[] levels;
    private Button[] buttons;
    private SceneSwitcher sceneSwitcher;

    [Header("Settings")]
    [SerializeField] private float horizontalPadding = 10f;
    [SerializeField] private float verticalPadding = 10f;

    private void Awake()
    {
        sceneSwitcher = FindObjectOfType<SceneSwitcher>();
        buttons = new Button[levels.Length];
    }

    private void OnEnable()
    {
        if (menu != null)
        {
            menu.OnOpen.AddListener(SelectFirstLevel);
        }
    }

    private void OnDisable()
    {
        if (menu != null)
        {
            menu.OnOpen.RemoveListener(SelectFirstLevel);
        }
    }

    private void SelectFirstLevel()
    {
        // The slot is still empty if the menu opens before Start has run or the prefab was
        // missing.
        if (buttons[0] != null)
        {
            EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
        }
    }

    private void Start()
    {
        if (levelButtonPrefab == null)
        {
            Debug.LogError("Level button prefab not set for menu level UI.");
            return;
        }

        string complete = PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED);
        // The completed list is comma-terminated, so "A,B," splits into A, B and an empty entry
        // that matches no named level.
        string[] completeSplit = complete.Split(',');
        Rect rect = levelButtonPrefab.GetComponent<RectTransform>().rect;
        for (int i = 0; i < levels.Length; i++)
        {
            MenuLevel level = levels[i];
            // Fills rows left to right: with 3 columns, index 4 lands at column 1, row 1, one cell
            // right and one cell down.
            int column = i % columns;
            int row = i / columns;

            Button newButton = buttons[i] = Instantiate(levelButtonPrefab, transform);
            newButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(column * (rect.width + horizontalPadding),
                -row * (rect.height + verticalPadding), 0f);

            if (sceneSwitcher != null)
            {
                // level is declared inside the loop, so each lambda captures its own asset.
                newButton.onClick.AddListener(() => sceneSwitcher.SwitchScene(level.GetSceneBuildIndex()));
            }

            // GetComponentInChildren also searches the button's own object, so this may find its
            // background Image.
            Image image = newButton.GetComponentInChildren<Image>();

            if (level.GetPreviewImage() != null && image != null)
            {
                image.sprite = level.GetPreviewImage();
            }

            Text text = newButton.GetComponentInChildren<Text>();

            if (text != null)
            {
                text.text = level.GetSceneName();
            }

            bool isComplete = false;
            for (int j = 0; j < completeSplit.Length; j++)
            {
                if(completeSplit[j] == level.GetSceneName())
                {
                    isComplete = true;
                    break;
                }
            }

            if (isComplete && completeLevelSpriteOverlay != null)
            {
                GameObject overlay = new GameObject("Complete Overlay");
                Image overlayImage = overlay.AddComponent<Image>();
                // Local position, rotation and scale are reset after parenting so the overlay sits
                // centred on the button at its scale.
                overlayImage.transform.SetParent(newButton.transform);
                overlayImage.transform.localPosition = Vector3.zero;
                overlayImage.transform.localRotation = Quaternion.identity;
                overlayImage.transform.localScale = Vector3.one;
                overlayImage.sprite = completeLevelSpriteOverlay;
            }
        }
    }

    private void OnValidate()
    {
        if (columns == 0)
        {
            // Start divides by columns, so zero would throw.
            columns = 1;
        }
    }
}
