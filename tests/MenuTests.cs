/*
 * Drives the menus and options through the Play base class: pausing in a level and in the
 * cutscene, the main menu's one open submenu and save deletion, choosing and unlocking levels, the
 * option controls and their saved settings, the resolution dropdown, the HUD toggle, the logo and
 * credits sequence, and the music with the idle trailer. Controls are used either as a player
 * would, through Click, Hold and Host.SetKey, or by setting a control's value so that its event
 * fires. Results are read from Time, Cursor, Screen, PlayerPrefs, files in the saves folder and
 * the log.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MenuTests : Play
{
    static Menu menu(string name) => Named(name).GetComponent<Menu>();
    string file(string name) => Path.Combine(saves, name);

    /// <summary>
    /// Completing the tutorial right after loading it leaves it recorded as done. The tests that
    /// call this then expect the main menu to show that progress and keep a save.dat on disk.
    /// </summary>
    static void finishTheLevel()
    {
        Load(Scenes.Tutorial);
        Find<LevelComplete>().CompleteLevel();
    }

    [Fact]
    public void PauseStopsTimeReleasesTheCursorShowsTheMenuAndHoldsThePlayer()
    {
        Load(Scenes.Tutorial);
        Frames(2);
        PauseManager pause = Find<PauseManager>();
        GameObject pauseMenu = Field<PauseMenu>(pause, "pauseMenu").gameObject;
        TimeSlowAbility ability = Find<TimeSlowAbility>();
        // Energy is set to 5 before pausing and must still be 5 after 60 paused frames, so the
        // ability neither drains nor refills while time is stopped.
        ability.SetEnergy(5);
        Hold("Pause");
        Assert.Equal(0f, Time.timeScale);
        // Pausing frees and shows the cursor, and resuming locks it again.
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        Assert.True(pauseMenu.activeSelf);
        Assert.Null(Named("Crosshair"));
        Assert.False(Find<Player>().enabled);
        Frames(60);
        Assert.Equal(5f, ability.GetCurrentEnergy());
        Hold("Pause");
        Assert.Equal((1f, CursorLockMode.Locked), (Time.timeScale, Cursor.lockState));
        Assert.False(pauseMenu.activeSelf);
        Assert.True(Find<Player>().enabled);
        // Losing focus pauses the game. Getting focus back leaves it paused, so play resumes only
        // through the pause control.
        Host.SetFocus(false);
        Frames();
        Assert.True(pause.IsPaused);
        Host.SetFocus(true);
        Frames();
        Assert.True(pause.IsPaused);
    }

    [Fact]
    public void InTheCutsceneEscapePausesTimeAndAudioAndSpaceCompletesIt()
    {
        Load(Scenes.Intro);
        Frames(2);
        AudioSource voice = Named("Cutscene Audio").GetComponent<AudioSource>();
        // Escape is held for a single frame, and that is enough to stop time, stop the voice track
        // and show the Paused label.
        Host.SetKey(KeyCode.Escape, true);
        Frames();
        Host.SetKey(KeyCode.Escape, false);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(voice.isPlaying);
        Assert.NotNull(Named("Paused"));
        // Space stays held for all 70 frames, after which the cutscene is over and the tutorial is
        // the active scene.
        Host.SetKey(KeyCode.Space, true);
        Frames(70);
        Assert.Equal(Scenes.Tutorial, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OneMenuIsOpenAtATimeAndOnlyConfirmingDeletesTheSave()
    {
        finishTheLevel();
        Load(Scenes.MainMenu);
        Frames(2);
        Assert.Equal((true, false, false), (menu("Main").IsOpen, menu("Options").IsOpen, menu("Confirm").IsOpen));
        Click("Options");
        Assert.Equal((false, true), (menu("Main").IsOpen, menu("Options").IsOpen));
        Assert.True(menu("Options").GetComponent<CanvasGroup>().interactable);
        // Back is looked up under the Options object rather than across the whole scene.
        Click("Back", Named("Options").transform);
        Assert.True(menu("Main").IsOpen);
        Click("Delete Save");
        Assert.Equal((false, true), (menu("Main").IsOpen, menu("Confirm").IsOpen));
        Click("No");
        Assert.True(menu("Main").IsOpen);
        // No keeps save.dat, while Yes deletes it and empties the completed-level list in
        // PlayerPrefs. Both answers return to Main.
        Assert.True(File.Exists(file("save.dat")));
        Click("Delete Save");
        Click("Yes");
        Assert.True(menu("Main").IsOpen);
        Assert.False(File.Exists(file("save.dat")));
        Assert.Equal("", PlayerPrefs.GetString(SaveSystem.PLAYER_PREFS_LEVEL_COMPLETED));
    }

    [Fact]
    public void TheLevelChoiceShowsProgressAndLoadsTheChosenLevel()
    {
        finishTheLevel();
        Load(Scenes.MainMenu);
        Frames(2);
        Assert.Equal("33% complete", Named("Progress").GetComponent<Text>().text);
        // The level buttons are clones of a prefab named Level Button. The first is labelled
        // Tutorial, shows its preview sprite, and has a Complete Overlay child because the level
        // is done.
        Button grid = Named("Level Button(Clone)").GetComponent<Button>();
        Assert.Equal("Tutorial", grid.GetComponentInChildren<Text>().text);
        Assert.Equal("Tutorial Preview", grid.GetComponent<Image>().sprite.name);
        Assert.NotNull(grid.transform.Cast<Transform>().FirstOrDefault(t => t.name == "Complete Overlay"));
        Click("Play");
        // Opening Play leaves the first level button as the EventSystem's selection.
        Assert.Same(grid.gameObject, EventSystem.current.currentSelectedGameObject);
        Log();
        Click("Level 01: Tutorial");
        Assert.Contains("[sound] Menu Manager: plays Click", Log());
        Frames();
        Assert.Equal(Scenes.Tutorial, SceneManager.GetActiveScene().buildIndex);
        Load(Scenes.MainMenu);
        // Calling onClick directly, without Click, must load the tutorial the same way.
        Named("Level Button(Clone)").GetComponent<Button>().onClick.Invoke();
        Frames();
        Assert.Equal(Scenes.Tutorial, SceneManager.GetActiveScene().buildIndex);
    }

    [Theory]
    [InlineData("", 2)]
    [InlineData("A,", 3)]
    [InlineData("A,B,", 4)]
    public void LevelSelectOpensTwoLevelsAndOneMorePerFinishedLevel(string completed, int open)
    {
        // Five levels, A to E, follow the menu scene, and the completed list uses comma-terminated
        // names. With none done two levels are open, and each finished name opens one more: "A,"
        // gives 3 and "A,B," gives 4, always the first ones in order.
        Host.Reset();
        Host.RegisterScenes(("Assets/Scenes/Menu.unity", (System.Action)(() =>
        {
            new GameObject("Scene Switcher").AddComponent<SceneSwitcher>();
            new GameObject("Menu Manager").AddComponent<MenuManager>();
            var prefab = new GameObject("Button");
            prefab.AddComponent<Button>();
            var label = new GameObject("Label");
            label.AddComponent<Text>();
            label.transform.SetParent(prefab.transform);
            // The button with its Label child becomes the prefab that LevelSelect receives in its
            // buttonPrefab field.
            Host.MakePrefab(prefab);
            Host.Set(new GameObject("Levels").AddComponent<LevelSelect>(), "buttonPrefab", prefab.GetComponent<Button>());
        })));
        Host.RegisterScenes("ABCDE".Select(c => ("Assets/Scenes/Levels/" + c + ".unity", (System.Action)(() => { }))).ToArray());
        PlayerPrefs.SetString("Level Completed", completed);
        Load(0);
        Frames();
        // The order here must follow the levels, since index 4 is expected to be E, named Level 05
        // with the number counted from one, and Take(open) checks the first buttons.
        Button[] buttons = Object.FindObjectsOfType<Button>();
        Assert.Equal("Level 05: E", buttons[4].name);
        Assert.Equal(open, buttons.Count(b => b.interactable));
        Assert.True(buttons.Take(open).All(b => b.interactable));
        Click("Level 02: B");
        Frames();
        Assert.Equal("B", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheOptionsShowAndSetVolumeScreenFieldOfViewInvertAndFps()
    {
        // The settings saved with volume 0.75 are read when the main menu starts, so the slider
        // shows 75 on a 0 to 100 scale. The listener gets the value divided by 100, so 40 gives
        // 0.4.
        AudioListener.volume = 0.75f;
        SaveSystem.Instance.SaveSettings();
        AudioListener.volume = 1f;
        Load(Scenes.MainMenu);
        Frames(30);
        Slider volume = Named("Volume").GetComponent<Slider>();
        Assert.Equal(75f, volume.value, 3);
        volume.value = 40f;
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Named("Fullscreen").GetComponent<Toggle>().isOn = false;
        Assert.False(Screen.fullScreen);
        Named("FOV").GetComponent<Slider>().value = 90f;
        Assert.Equal(90f, Camera.main.fieldOfView);
        // A string with no second number leaves the earlier 1280 x 720 in effect.
        Find<GameManager>().SetResolution("1280 x 720");
        Find<GameManager>().SetResolution("1280");
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Toggle invert = Named("Invert Mouse").GetComponent<Toggle>();
        invert.isOn = true;
        // Invert Mouse is stored as a multiplier: -1 when on and 1 when off.
        Assert.Equal(-1f, PlayerPrefs.GetFloat("Invert Mouse"));
        invert.isOn = false;
        Assert.Equal(1f, PlayerPrefs.GetFloat("Invert Mouse"));
        Assert.Equal(new[] { "FPS: 59" }, Host.GuiLabels);
        Named("Show FPS").GetComponent<Toggle>().isOn = false;
        Frames();
        Assert.Empty(Host.GuiLabels);

        // After Credits, and with the listener reset to 1, loading the menu again restores the
        // saved volume of 0.4 and Show FPS off, without any frame being run.
        Load(Scenes.Credits);
        AudioListener.volume = 1f;
        Load(Scenes.MainMenu);
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Assert.False(Named("Show FPS").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void TheResolutionDropdownListsTheModesOrTheWindowAndRevertsThePlaceholder()
    {
        Load(Scenes.MainMenu);
        Frames();
        Dropdown dropdown = Named("Resolution").GetComponent<Dropdown>();
        // The first option is a placeholder and the three fullscreen modes follow it, with value 3
        // pointing at 1920 x 1080. Picking the placeholder, value 0, falls back to option 1 and
        // applies that mode.
        Assert.Equal(new[] { "Choose Resolution", "1280 x 720 @ 60Hz", "1600 x 900 @ 60Hz", "1920 x 1080 @ 60Hz" }, dropdown.options.Select(o => o.text));
        Assert.Equal(3, dropdown.value);
        dropdown.value = 1;
        Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
        dropdown.value = 0;
        Assert.Equal(1, dropdown.value);
        // In a window, the list holds only the window's own size. The dropdown stays on that entry
        // and leaves the screen unchanged.
        Screen.SetResolution(1600, 900, false);
        dropdown.GetComponent<OptionsResolution>().RefreshResolutions();
        Assert.Equal(new[] { "Choose Resolution", "1600 x 900 @ 60Hz" }, dropdown.options.Select(o => o.text));
        Assert.Equal(1, dropdown.value);
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void TheHudCanBeHidden()
    {
        Load(Scenes.Tutorial);
        Hold("Pause");
        // Turning Show HUD off from the pause menu hides the HUD at once, with no frame run.
        Named("Show HUD").GetComponent<Toggle>().isOn = false;
        Assert.Null(Named("HUD"));
    }

    [Fact]
    public void TheLogosShowInTurnThenTheMenuAndTheCreditsGoBackToTheLogos()
    {
        Load(Scenes.Logos);
        Image logo = Named("Logo").GetComponent<Image>();
        Image cover = Named("Cover").GetComponent<Image>();
        // The checks fall at frames 150 for Studio Logo and 390 for Engine Logo, each time with
        // the cover's alpha at 0, and the main menu is active by frame 560.
        Frames(60 + 30 + 60);
        Assert.Equal(("Studio Logo", 0f), (logo.sprite.name, cover.color.a));
        Frames(60 + 30 + 60 + 30 + 60);
        Assert.Equal(("Engine Logo", 0f), (logo.sprite.name, cover.color.a));
        Frames(60 + 30 + 60 + 20);
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Load(Scenes.Credits);
        // The credits are still running after 600 frames, with the text scrolled above 200, and
        // return to Logos two frames later.
        Frames(600);
        Assert.Equal(Scenes.Credits, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Named("Credits").transform.localPosition.y > 200f);
        Frames(2);
        Assert.Equal(Scenes.Logos, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MusicFollowsTheScenesAndTheIdleTrailerPausesItUntilInputOrItsEnd()
    {
        Load(Scenes.Logos);
        Load(Scenes.MainMenu);
        AudioSource music = Named("Music").GetComponent<AudioSource>();
        Assert.Equal(("Menu Theme", 0.8f, true), (music.clip.name, music.volume, music.isPlaying));
        // After 1801 idle frames, just over 30 seconds, the trailer plays and the music stops. A
        // held key then hides the trailer and resumes the music within one frame.
        Frames(30 * 60 + 1);
        VideoPlayer trailer = Named("Trailer").GetComponent<VideoPlayer>();
        Assert.True(trailer.isPlaying);
        Assert.False(music.isPlaying);
        Host.SetKey(KeyCode.Space, true);
        Frames();
        Assert.False(trailer.gameObject.activeSelf);
        Assert.True(music.isPlaying);
        Host.SetKey(KeyCode.Space, false);
        // The wait covers another 30 idle seconds, plus the video player's 5-second length, plus 2
        // frames, and the dismissed trailer must still be hidden with the music playing.
        Frames(30 * 60 + 5 * 60 + 2);
        Assert.False(trailer.gameObject.activeSelf);
        Assert.True(music.isPlaying);

        Load(Scenes.Logos);
        // Loading the logos keeps a single SoundManager and the same music AudioSource, and in the
        // tutorial that source switches to Level Theme at 0.6.
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
        Assert.Same(music, Named("Music").GetComponent<AudioSource>());
        Load(Scenes.Tutorial);
        Assert.Equal(("Level Theme", 0.6f), (music.clip.name, music.volume));
    }
}
