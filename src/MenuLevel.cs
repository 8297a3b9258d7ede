/*
 * ScriptableObject asset, made from the Menu Level create menu, holding the scene name, build
 * index and preview sprite that the level grid reads.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Menu Level")]
public class MenuLevel : ScriptableObject
{
    [SerializeField] private string sceneName;
    [SerializeField] private int sceneBuildIndex;
    [SerializeField] private Sprite previewImage;

    public string GetSceneName()
    {
        return sceneName;
    }

    public int GetSceneBuildIndex()
    {
        return sceneBuildIndex;
    }

    public Sprite GetPreviewImage()
    {
        return previewImage;
    }
}
