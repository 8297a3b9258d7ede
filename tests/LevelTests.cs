/*
 * Plays the game's scenes frame by frame through the Play base class and checks level behaviour:
 * the intro words and timer, completion at the exit with saving and the next scene, turret kills
 * and their achievements, the Steam overlay pause, and time-limited achievements. Several tests
 * build their own small build list with Host.Reset and Host.RegisterScenes, whose scene bodies
 * create the needed objects by hand, and then load by index. Achievements are read back through
 * SteamUserStats, and a test that expects one first creates a SteamManager.
 */
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    /// <summary>
    /// Counts as unlocked only when the stats call succeeds and the flag is set, so a failed call
    /// reads as locked.
    /// </summary>
    static bool achieved(string name) => SteamUserStats.GetAchievement(name, out bool done) && done;

    /// <summary>
    /// The manager is created before Load, so it already exists when the tutorial starts; the two
    /// frames run the scene's first updates before the test acts.
    /// </summary>
    static void withSteam()
    {
        new GameObject("Steam Manager").AddComponent<SteamManager>();
        Load(Scenes.Tutorial);
        Frames(2);
    }

    [Fact]
    public void TheLevelNameShowsWordByWordAndTheTimerCounts()
    {
        Load(Scenes.Tutorial);
        Frames(31);
        GameObject name = Named("Level Name");
        Assert.Equal("Welcome", name.GetComponent<Text>().text);
        Assert.Null(Named("Crosshair"));
        Frames(18);
        Assert.Equal("To", name.GetComponent<Text>().text);
        Frames(100);
        Assert.False(name.activeSelf);
        Assert.NotNull(Named("Crosshair"));
        // The test counts 60 frames to a second, as the theory below does with seconds * 60. The
        // 1949 frames run so far come to about 32.5 seconds, shown as 00:32.
        Frames(1800);
        Assert.Equal("00:32", Named("Timer").GetComponent<Text>().text);
    }

    [Fact]
    public void TheExitCompletesTheLevelOnceEnoughTurretsAreDownSavesItAndLoadsTheNextScene()
    {
        Load(Scenes.Tutorial);
        Frames(120);
        Player player = Find<Player>();
        // Standing at z 36 while a turret is still up must not win. Stepping back to z 30 ends the
        // overlap, so returning to 36 is a new entry: the physics step sends enter messages only
        // for pairs that did not already overlap.
        player.transform.position = new Vector3(0, 1, 36);
        Frames(3);
        Assert.Null(Named("Win"));
        player.transform.position = new Vector3(0, 1, 30);
        Frames(3);
        Find<TurretRewrite>().SelfDestruct();
        player.transform.position = new Vector3(0, 1, 36);
        Frames(3);
        // The 129 frames run so far come to about 2.15 seconds, so the win text shows 00:02. Fifty
        // frames later the timer still shows 00:02, because it stopped at completion.
        Assert.Equal("You Win! GG!\n00:02", Named("Win").GetComponent<Text>().text);
        Frames(50);
        Assert.Equal("00:02", Named("Timer").GetComponent<Text>().text);
        // The completed list comes back into PlayerPrefs as comma-terminated names, while save.dat
        // itself must not hold the name as plain text.
        SaveSystem.Instance.LoadGame();
        Assert.Equal("Tutorial,", PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED));
        string saved = File.ReadAllText(Path.Combine(saves, "save.dat"));
        Assert.DoesNotContain("Tutorial", saved);
        Assert.True(File.Exists(Path.Combine(saves, "settings.dat")));
        Assert.Equal(Scenes.Tutorial, SceneManager.GetActiveScene().buildIndex);
        Frames(15);
        Assert.Equal(Scenes.GoingUp, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void KillingAllTurretsShowsThePopUpAndUnlocksTheLevelsTurretAchievement()
    {
        withSteam();
        Find<TurretRewrite>().SelfDestruct();
        Frames();
        Assert.True(achieved("TutorialTurrets"));
        // The trophy pop-up hides the crosshair, is fully opaque within 30 frames, and is gone 150
        // frames after that.
        Image trophy = Named("Trophy").GetComponent<Image>();
        Assert.True(trophy.enabled);
        Assert.Null(Named("Crosshair"));
        Frames(30);
        Assert.Equal(1f, trophy.color.a, 1);
        Frames(150);
        Assert.False(trophy.enabled);
        Assert.NotNull(Named("Crosshair"));
    }

    [Fact]
    public void FinishingTheTutorialUnlocksByItsTimeRulesAndDyingThereUnlocksTutorialDeath()
    {
        withSteam();
        // Completing right after the load is quick enough for Tutorial and far under the time that
        // TutorialLost needs. The reload then gives a fresh level before the fatal damage.
        Find<LevelComplete>().CompleteLevel();
        Assert.True(achieved("Tutorial"));
        Assert.False(achieved("TutorialLost"));
        Load(Scenes.Tutorial);
        Find<Player>().GetComponent<Health>().TakeDamage(100f);
        Assert.True(achieved("TutorialDeath"));
    }

    [Fact]
    public void WithoutSteamNothingIsUnlocked()
    {
        Load(Scenes.Tutorial);
        Find<TurretRewrite>().SelfDestruct();
        Find<LevelComplete>().CompleteLevel();
        // Init comes only after the kill and the completion, so the check runs with Steam up while
        // nothing was unlocked during play.
        SteamAPI.Init();
        Assert.False(achieved("TutorialTurrets") || achieved("Tutorial"));
    }

    [Fact]
    public void TwoOrThreeKillsWithinTheComboWindowUnlockDoubleAndTripleKill()
    {
        Host.Reset();
        // The build list holds one scene with six bare turrets, and as in withSteam the
        // SteamManager is made before Load(0).
        Host.RegisterScenes(("Assets/Scenes/Combo.unity", () =>
        {
            new GameObject("Turret Manager").AddComponent<TurretManager>();
            new GameObject("Achievement Manager").AddComponent<AchievementManager>();
            for (int i = 0; i < 6; i++) new GameObject("Turret").AddComponent<TurretRewrite>();
        }));
        new GameObject("Steam Manager").AddComponent<SteamManager>();
        Load(0);
        TurretRewrite[] turrets = Object.FindObjectsOfType<TurretRewrite>();
        // DoubleKill must not come from one kill alone, but it must come from the kills made 10
        // frames apart. TripleKill is expected only after three turrets go down in the same frame.
        turrets[0].SelfDestruct();
        Frames(10);
        Assert.False(achieved("DoubleKill"));
        Frames(20);
        turrets[1].SelfDestruct();
        Frames(10);
        turrets[2].SelfDestruct();
        Frames(20);
        Assert.True(achieved("DoubleKill"));
        Assert.False(achieved("TripleKill"));
        foreach (TurretRewrite turret in turrets.Skip(3)) turret.SelfDestruct();
        Frames(20);
        Assert.True(achieved("TripleKill"));
    }

    [Fact]
    public void TheSteamOverlayPausesAndResumes()
    {
        withSteam();
        // m_bActive 1 reports the overlay opening and 0 its closing. Each report is acted on
        // within a frame, and closing must bring the time scale back to 1.
        SteamAPI.PostCallback(new GameOverlayActivated_t { m_bActive = 1 });
        Frames();
        Assert.True(Find<PauseManager>().IsPaused);
        SteamAPI.PostCallback(new GameOverlayActivated_t { m_bActive = 0 });
        Frames();
        Assert.False(Find<PauseManager>().IsPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(3, false, 181, "TutorialLost", true)]
    [InlineData(3, false, 175, "TutorialLost", false)]
    [InlineData(6, true, 60, "SpeedRun", true)]
    public void LevelAchievementsFollowTheirTimeLimits(int buildIndex, bool countDown, int seconds, string achievement, bool unlocked)
    {
        Host.Reset();
        // Builds buildIndex + 2 identical levels, so the played level is never the last in the
        // list. With the timer counting up, TutorialLost at index 3 unlocks at 181 seconds but not
        // at 175, and with a countdown, SpeedRun at index 6 unlocks at 60.
        for (int i = 0; i <= buildIndex + 1; i++)
            Host.RegisterScenes(("Assets/Scenes/Levels/L" + i + ".unity", (System.Action)(() =>
            {
                new GameObject("Scene Switcher").AddComponent<SceneSwitcher>();
                new GameObject("Achievement Manager").AddComponent<AchievementManager>();
                new GameObject("Level Complete").AddComponent<LevelComplete>();
                var text = new GameObject("Timer");
                text.transform.SetParent(new GameObject("Panel").transform);
                // Host.Set fills GameTimer fields by name: timerDisplay with the Text on an object
                // under a Panel, and countDown with the case's value.
                Host.Set(new GameObject("Game Timer").AddComponent<GameTimer>(), "timerDisplay", text.AddComponent<Text>());
                Host.Set(Find<GameTimer>(), "countDown", countDown);
            })));
        new GameObject("Steam Manager").AddComponent<SteamManager>();
        Load(buildIndex);
        Frames(seconds * 60);
        Find<LevelComplete>().CompleteLevel();
        Assert.Equal(unlocked, achieved(achievement));
    }
}
