using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

public static class SceneFetcher
{
    /// <summary>
    /// The names, without folder or extension, of the build's scenes in the folder, in build order.
    /// </summary>
    public static List<string> GetSceneNames(string folder)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            if (Path.GetDirectoryName(path).Replace('\\', '/') == folder)
            {
                names.Add(Path.GetFileNameWithoutExtension(path));
            }
        }
        return names;
    }
}
