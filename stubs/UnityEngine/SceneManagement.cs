// Stand-in for Unity's UnityEngine.SceneManagement: the build list is the host's (Host.RegisterScenes);
// a load takes effect at the start of the next frame. Written for this project from Unity's documentation.
using System;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string path, int buildIndex) { this.path = path; this.buildIndex = buildIndex; }
        public string path { get; }
        public int buildIndex { get; }
        public string name => Path.GetFileNameWithoutExtension(path);
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void raiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void reset() => sceneLoaded = null;

        public static int sceneCountInBuildSettings => Engine.scenes.Count;
        public static Scene GetActiveScene() => Engine.activeScene;

        public static void LoadScene(int sceneBuildIndex)
        {
            // An index outside the build list throws here, and so does an unknown name through the
            // string overload, since FindIndex then gives -1. Unity logs an error instead.
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count)
                throw new ArgumentException("Scene with build index " + sceneBuildIndex + " is not in the build list");
            Engine.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName) =>
            LoadScene(Engine.scenes.FindIndex(s => s.path == sceneName || Path.GetFileNameWithoutExtension(s.path) == sceneName));
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Engine.scenes.Count ? Engine.scenes[buildIndex].path : "";
    }
}
