/*
 * Gives each test a freshly reset host, the build list and a private temporary save folder, and
 * captures console output; Dispose restores the console and deletes the folder. Helpers step the
 * host, hold buttons, click and find objects and read private fields, and LevelPlay adds a loaded
 * Tutorial with its player. Parallel runs are off because host, console and scenes are shared by
 * the whole process.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for each test, with the example's build list and its own save folder.
/// </summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// A new GUID per test instance keeps one test's save files out of another's.
    /// </summary>
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Captured before the redirect so Dispose can put it back.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        Host.Reset();
        Host.PersistentDataPath = saves;
        Scenes.Register();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // Checked first because a test may never save, or may delete the folder itself.
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
    }

    /// <summary>What was logged since the last call.</summary>
    protected string Log()
    {
        string text = log.ToString();
        // Clearing the buffer makes the next call return only newer output.
        log.GetStringBuilder().Clear();
        return text;
    }

    protected static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++) Host.Step();
    }

    protected static void Load(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        Host.Step();
    }

    protected static void Hold(string button, int frames = 1)
    {
        Host.SetButton(button, true);
        Frames(frames);
        Host.SetButton(button, false);
        // The extra step lets the release be seen, so Hold("Jump", 6) takes seven steps in all.
        Frames();
    }

    /// <summary>
    /// Only non-public instance fields declared on the object's own type are found; an unknown name
    /// makes the call throw.
    /// </summary>
    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    protected static void Click(string name, Transform within = null) =>
        Array.Find(within ? within.GetComponentsInChildren<UnityEngine.UI.Button>() : UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>(), b => b.name == name).onClick.Invoke();

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static GameObject Named(string name) => Array.Find(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == name)?.gameObject;
}

public abstract class LevelPlay : Play
{
    protected Player player;
    protected Rigidbody body;

    protected LevelPlay()
    {
        Load(Scenes.Tutorial);
        Frames(2);
        player = Find<Player>();
        body = player.GetComponent<Rigidbody>();
    }

    protected static Vector3 Pose(string name) => Named(name).transform.position;

    /// <summary>The pitch of a rotation about x, in degrees.</summary>
    protected static float Pitch(Quaternion q) => 2f * Mathf.Rad2Deg * Mathf.Atan(q.x / q.w);
}
