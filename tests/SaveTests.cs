/*
 * Exercises the save system against files in the test's own folder: settings and progress written
 * as encoded lines, read back when a scene loads, defaults when files are missing, the delete
 * calls, the completed-level list and creating the instance on demand.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : Play
{
    /// <summary>
    /// Path of a file inside this test's save folder.
    /// </summary>
    string file(string name) => Path.Combine(saves, name);

    [Fact]
    public void SavedLinesAreEncryptedAndLoadOnAwakeReadsThemBackWithTheVolume()
    {
        Load(Scenes.Tutorial);
        AudioListener.volume = 0.3f;
        PlayerPrefs.SetFloat(SaveSystem.PLAYER_PREFS_INVERT_MOUSE, -1f);
        SaveSystem.Instance.SaveSettings();
        SaveSystem.Instance.SaveGame();
        string[] lines = File.ReadAllLines(file("settings.dat")).Concat(File.ReadAllLines(file("save.dat"))).ToArray();
        Assert.Equal(3, lines.Length);
        // There must be three lines across both files, each valid non-empty Base64, and the volume
        // key must never appear in plain text.
        Assert.All(lines, l => Assert.NotEmpty(Convert.FromBase64String(l)));
        Assert.DoesNotContain("Volume", string.Concat(lines));
        PlayerPrefs.DeleteAll();
        AudioListener.volume = 1f;
        // Loading the menu reads both files back, restoring volume, the invert setting and the
        // completed Tutorial.
        Load(Scenes.MainMenu);
        Assert.Equal(0.3f, AudioListener.volume, 3);
        Assert.Equal(-1f, PlayerPrefs.GetFloat(SaveSystem.PLAYER_PREFS_INVERT_MOUSE));
        Assert.Equal("Tutorial,", PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED));
    }

    [Fact]
    public void MissingFilesGiveTheDefaultsAndTheDeleteCallsRemoveTheirFiles()
    {
        PlayerPrefs.SetFloat(SaveSystem.PLAYER_PREFS_VOLUME, 0.2f);
        Load(Scenes.MainMenu);
        // With no files, loading resets the prefs to 1 despite the earlier 0.2.
        Assert.Equal(1f, PlayerPrefs.GetFloat(SaveSystem.PLAYER_PREFS_VOLUME));
        Assert.Equal(1f, PlayerPrefs.GetFloat(SaveSystem.PLAYER_PREFS_INVERT_MOUSE));
        Assert.Equal(1f, AudioListener.volume);
        SaveSystem save = Find<SaveSystem>();
        save.SaveGame();
        save.SaveSettings();
        save.DeleteSave();
        // DeleteSave removes only the progress file.
        Assert.Equal((false, true), (File.Exists(file("save.dat")), File.Exists(file("settings.dat"))));
        PlayerPrefs.SetFloat(SaveSystem.PLAYER_PREFS_VOLUME, 0.2f);
        save.DeleteSettings();
        Assert.False(File.Exists(file("settings.dat")));
        Assert.Equal(1f, PlayerPrefs.GetFloat(SaveSystem.PLAYER_PREFS_VOLUME));
        save.SaveGame();
        save.LoadAll();
        // Saving from the menu records it as completed.
        Assert.Equal("MainMenu,", PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED));
        save.DeleteAll();
        Assert.False(Directory.Exists(saves));
        Assert.Equal("", PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED));
    }

    [Fact]
    public void SaveGameAddsTheSceneOnceAndDropsDuplicates()
    {
        Load(Scenes.Tutorial);
        PlayerPrefs.SetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED, "Tutorial,Intro,Tutorial,");
        SaveSystem.Instance.SaveGame();
        SaveSystem.Instance.LoadGame();
        // The current scene moves to the end and its duplicate is dropped:
        // "Tutorial,Intro,Tutorial," becomes "Intro,Tutorial,", the same result as saving from
        // "Intro,".
        Assert.Equal("Intro,Tutorial,", PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED));
        PlayerPrefs.SetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED, "Intro,");
        SaveSystem.Instance.SaveGame();
        SaveSystem.Instance.LoadGame();
        Assert.Equal("Intro,Tutorial,", PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED));
    }

    [Fact]
    public void TheInstanceIsCreatedInASceneWithoutOne()
    {
        Load(Scenes.Credits);
        // The Credits scene has no save system until Instance is read.
        Assert.False(SingletonBehaviour<SaveSystem>.InstanceExists());
        SaveSystem save = SaveSystem.Instance;
        Assert.Same(save, Find<SaveSystem>());
        Assert.True(SingletonBehaviour<SaveSystem>.InstanceExists());
    }
}
