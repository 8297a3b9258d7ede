// Stand-in for Unity's devices, settings and art, plainly: input set by the host, time, prefs kept in memory,
// a stand-in display, cursor, camera, audio and animator that write what they play to the log, renderers,
// materials and shaders as blank placeholders. Written for this project from Unity's documentation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Escape, UpArrow, DownArrow }

    public static class Input
    {
        internal static Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
        internal static Dictionary<string, bool> buttons = new Dictionary<string, bool>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        static HashSet<string> buttonsBefore = new HashSet<string>();
        internal static bool focused = true;
        static bool focusedBefore = true;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out bool held) && held;
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !keysBefore.Contains(key);
        /// <summary>
        /// An undefined button reads false here; Unity throws for a name not set up in the Input
        /// Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => buttons.TryGetValue(buttonName, out bool held) && held;
        public static bool GetButtonDown(string buttonName) => GetButton(buttonName) && !buttonsBefore.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !GetButton(buttonName) && buttonsBefore.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        /// <summary>
        /// Gives the same value as GetAxis here, whereas in Unity GetAxis is smoothed for keys and
        /// GetAxisRaw is not.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool anyKeyDown => keys.Keys.Any(GetKeyDown) || buttons.Keys.Any(GetButtonDown);

        internal static bool focusChanged()
        {
            bool changed = focused != focusedBefore;
            focusedBefore = focused;
            return changed;
        }

        internal static void endFrame()
        {
            keysBefore = new HashSet<KeyCode>(keys.Where(k => k.Value).Select(k => k.Key));
            buttonsBefore = new HashSet<string>(buttons.Where(b => b.Value).Select(b => b.Key));
        }

        internal static void reset()
        {
            keys.Clear(); buttons.Clear(); axes.Clear(); keysBefore.Clear(); buttonsBefore.Clear();
            focused = focusedBefore = true;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Simulated clocks, stepped by the host, so that runs repeat exactly.</summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void reset()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "PlayerData");
    }

    /// <summary>Kept in memory, typed: a float read of a string key gives the default.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>A stand-in display with a few modes; it starts fullscreen at its largest.</summary>
    public static class Screen
    {
        static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static bool fullScreen { get; set; } = true;
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static Resolution[] resolutions => (Resolution[])modes.Clone();
        public static Resolution currentResolution => fullScreen ? new Resolution { width = width, height = height, refreshRate = 60 } : modes[modes.Length - 1];

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            Debug.Log($"[screen] {width} x {height}" + (fullscreen ? " fullscreen" : " windowed"));
        }

        internal static void reset()
        {
            fullScreen = true;
            width = 1920;
            height = 1080;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>
        /// Any enabled camera qualifies here; Unity takes only one tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    }

    public sealed class Sprite : Object { }
    public sealed class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f;
        bool playing, paused;
        /// <summary>
        /// Stays true until Stop in this stub; Unity turns it false when a non-looping clip ends.
        /// </summary>
        public bool isPlaying => playing && !paused;

        void log(string what) => Debug.Log($"[sound] {name}: {what}");
        public void Play()
        {
            playing = true;
            paused = false;
            if (clip) log("plays " + clip.name + (loop ? " (loop)" : ""));
        }
        public void Stop() => playing = paused = false;
        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            log("paused");
        }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            log("resumed");
        }
        public void PlayOneShot(AudioClip clip)
        {
            if (clip) log("plays " + clip.name + (pitch != 1f ? $" at pitch {pitch:0.0}" : ""));
        }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    /// <summary>Bool parameters, and states that last a placeholder clip length of one second.</summary>
    public sealed class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool GetBool(string parameter) => bools.TryGetValue(parameter, out bool value) && value;
        public void SetBool(string parameter, bool value) => bools[parameter] = value;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Debug.Log($"[animator] {name}: {stateName}");
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1f };
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>A blank placeholder for any name.</summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public sealed class Material : Object
    {
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();
        readonly Shader shader;
        public Vector2 mainTextureOffset { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader.name;
            color = Color.white;
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            properties = new Dictionary<int, object>(source.properties);
        }

        public Color color { get => (Color)properties[Shader.PropertyToID("_Color")]; set => properties[Shader.PropertyToID("_Color")] = value; }
        public bool HasProperty(string name) => properties.ContainsKey(Shader.PropertyToID(name));
        public void SetFloat(int nameID, float value) => properties[nameID] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(int nameID) => properties.TryGetValue(nameID, out object v) && v is float f ? f : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material instance;
        /// <summary>This renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get => instance ?? (instance = new Material(sharedMaterial ?? new Material(Shader.Find("Standard"))));
            set => instance = value;
        }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class LineRenderer : Renderer { }

    public sealed class Canvas : Behaviour { }
    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}
