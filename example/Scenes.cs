/*
 * Builds every scene of the build list in code. Register gives Host each scene path paired with a
 * builder. Each builder creates GameObjects, adds components, fills their serialized fields
 * through Add, and wires buttons, sliders and toggles to the components they call. Small helpers
 * keep the builders short. One level builder serves all three levels and varies only by the
 * displayed name. Components a builder later wires to are kept in locals so the UI lambdas can
 * reach them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The editor's part: the build list, each scene composed from the project's components with the
/// serialized values and UI wiring that a scene would give them. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Build indices, listed in the same order as the paths passed to Register. Tutorial, GoingUp
    /// and NoParking are consecutive, and the level grid in mainMenu depends on that.
    /// </summary>
    public const int Logos = 0, MainMenu = 1, Intro = 2, Tutorial = 3, GoingUp = 4, NoParking = 5, Credits = 6;
    /// <summary>
    /// The three level scenes. In logos they all get the same music entry.
    /// </summary>
    static readonly int[] levelIndices = { Tutorial, GoingUp, NoParking };

    /// <summary>
    /// The builders are passed as delegates, so nothing is created here. The three level paths
    /// share the folder Assets/Scenes/Levels, which mainMenu hands to SceneFetcher.GetSceneNames to
    /// list them.
    /// </summary>
    public static void Register() => Host.RegisterScenes(
        ("Assets/Scenes/Logos.unity", logos),
        ("Assets/Scenes/MainMenu.unity", mainMenu),
        ("Assets/Scenes/Intro.unity", intro),
        ("Assets/Scenes/Levels/Tutorial.unity", () => level("Welcome To The Tutorial")),
        ("Assets/Scenes/Levels/GoingUp.unity", () => level("Going Up")),
        ("Assets/Scenes/Levels/NoParking.unity", () => level("No Parking")),
        ("Assets/Scenes/Credits.unity", credits));

    /// <summary>
    /// The parent is set with worldPositionStays false, so x, y, z are local to the parent, or
    /// world coordinates for a root object. The object is deactivated only after it has been
    /// placed.
    /// </summary>
    static GameObject obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var g = new GameObject(name);
        if (parent) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>Adds a component and sets its serialized fields by name, as the inspector does.</summary>
    public static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        // Fields come as name-value pairs, so the list must hold an even number of items. For
        // example, Add<X>(g, "a", 1, "b", 2) sets a to 1, then b to 2.
        T c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Host.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    /// <summary>
    /// A UI object is a plain GameObject at the parent's origin with a RectTransform added.
    /// </summary>
    static GameObject ui(string name, Transform parent, bool active = true)
    {
        GameObject g = obj(name, parent, active: active);
        g.AddComponent<RectTransform>();
        return g;
    }

    /// <summary>
    /// The text defaults to empty. Program's screen command skips empty texts, so such labels stay
    /// out of its listing until something fills them.
    /// </summary>
    static Text label(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The child Label carries the button's name as its text, so Program's click command can match
    /// either the object name or the label. A null onClick leaves the button without a listener,
    /// for buttons that are wired elsewhere or used as prefabs.
    /// </summary>
    static Button button(string name, Transform parent, UnityAction onClick)
    {
        GameObject g = ui(name, parent);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        label("Label", g.transform, name);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// isOn is set before the listener is added, so the starting value never reaches onChange.
    /// </summary>
    static Toggle toggle(string name, Transform parent, bool isOn, UnityAction<bool> onChange)
    {
        Toggle t = ui(name, parent).AddComponent<Toggle>();
        t.isOn = isOn;
        t.onValueChanged.AddListener(onChange);
        return t;
    }

    /// <summary>
    /// The range is set first and the value starts at min. The listener is added last, so setting
    /// the initial value does not call onChange.
    /// </summary>
    static Slider slider(string name, Transform parent, float min, float max, UnityAction<float> onChange)
    {
        Slider s = ui(name, parent).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.value = min;
        s.onValueChanged.AddListener(onChange);
        return s;
    }

    static Menu menu(string name, Transform parent) => ui(name, parent).AddComponent<Menu>();
    /// <summary>
    /// A root canvas with no parent.
    /// </summary>
    static GameObject canvas(string name) { GameObject g = ui(name, null); g.AddComponent<Canvas>(); return g; }
    /// <summary>
    /// Blank named clip and sprite that stand in for art and sound.
    /// </summary>
    static AudioClip clip(string name) => new AudioClip { name = name };
    static Sprite art(string name) => new Sprite { name = name };

    /// <summary>
    /// trigger is true for zones the player passes through, such as the energy refill, the exit and
    /// the tip zone.
    /// </summary>
    static BoxCollider box(GameObject g, float x, float y, float z, bool trigger = false)
    {
        BoxCollider c = g.AddComponent<BoxCollider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// Returns the same object so the call can be nested inside a builder expression.
    /// </summary>
    static GameObject prefab(GameObject g)
    {
        Host.MakePrefab(g);
        return g;
    }

    /// <summary>
    /// Built once at startup: Steam, persistent music, then the logo sequence.
    /// </summary>
    static void logos()
    {
        obj("Steam Manager").AddComponent<SteamManager>();
        GameObject music = obj("Music");
        music.AddComponent<IgnorePitchChange>();
        AudioClip levelTheme = clip("Level Theme");
        // The three level entries share one clip at volume 0.6. The main menu and credits get
        // their own clips and volumes.
        Add<SoundManager>(music, "scenesBGM", levelIndices
            .Select(index => new SoundManager.SceneBGM { SceneIndex = index, BackgroundMusic = levelTheme, volume = 0.6f })
            .Append(new SoundManager.SceneBGM { SceneIndex = MainMenu, BackgroundMusic = clip("Menu Theme"), volume = 0.8f })
            .Append(new SoundManager.SceneBGM { SceneIndex = Credits, BackgroundMusic = clip("Credits Theme"), volume = -1f }).ToArray());
        // DontDestroyOnLoad keeps the music object, with its SoundManager, alive through later
        // scene loads.
        music.AddComponent<DontDestroyOnLoad>();
        obj("Scene Switcher").AddComponent<SceneSwitcher>();
        GameObject logo = ui("Logo", canvas("Canvas").transform);
        logo.AddComponent<Image>();
        // Cover is a sibling of Logo under the same canvas. It starts opaque black and is handed
        // to the UIFader on Logo.
        Image cover = ui("Cover", logo.transform.parent).AddComponent<Image>();
        cover.color = new Color(0, 0, 0, 1);
        Add<UIFader>(logo, "cover", cover);
        Add<Logos>(logo, "logos", new[] { art("Studio Logo"), art("Engine Logo") });
    }

    /// <summary>
    /// The main menu: four menus under one canvas, with the managers their buttons call.
    /// </summary>
    static void mainMenu()
    {
        SceneSwitcher switcher = obj("Scene Switcher").AddComponent<SceneSwitcher>();
        SaveSystem save = Add<SaveSystem>(obj("Save System"), "loadOnAwake", true);
        obj("Event System").AddComponent<EventSystem>();
        obj("Main Camera").AddComponent<Camera>();
        FpsDisplayer fps = obj("FPS Displayer").AddComponent<FpsDisplayer>();
        GameManager gm = obj("Game Manager").AddComponent<GameManager>();
        MenuManager manager = obj("Menu Manager").AddComponent<MenuManager>();
        // The trailer object starts inactive. IdleManager receives its TrailerPlayer.
        GameObject trailer = obj("Trailer", active: false);
        Add<IdleManager>(obj("Idle Manager"), "trailer", trailer.AddComponent<TrailerPlayer>());

        Transform menus = canvas("Menus").transform;
        // Confirm is kept out of the manager's menus array at the end of this method. That way
        // menus[0] is main, which MenuManager.Start opens first.
        Menu main = menu("Main", menus), levels = menu("Levels", menus), options = menu("Options", menus), confirm = menu("Confirm", menus);
        Add<ProgressUI>(ui("Progress", main.transform));
        button("Play", main.transform, () => manager.OpenMenu(levels));
        button("Options", main.transform, () => manager.OpenMenu(options));
        button("Intro", main.transform, () => switcher.SwitchScene(Intro));
        button("Credits", main.transform, () => switcher.SwitchScene(Credits));

        // A prefab button with no parent and no listener, shared by the grid and the list.
        Button levelButton = prefab(button("Level Button", null, null).gameObject).GetComponent<Button>();
        // Each level name, in build order, gets build index Tutorial + i. For example, GoingUp at
        // i = 1 gets 3 + 1 = 4, which equals the GoingUp constant.
        MenuLevel[] grid = SceneFetcher.GetSceneNames("Assets/Scenes/Levels").Select((name, i) =>
        {
            MenuLevel level = ScriptableObject.CreateInstance<MenuLevel>();
            Host.Set(level, "sceneName", name);
            Host.Set(level, "sceneBuildIndex", Tutorial + i);
            Host.Set(level, "previewImage", art(name + " Preview"));
            return level;
        }).ToArray();
        // The grid lays the MenuLevel entries out in 3 columns, using the shared button prefab.
        Add<MenuLevelUI>(ui("Grid", levels.transform), "menu", levels, "columns", 3, "levels", grid,
            "levelButtonPrefab", levelButton, "completeLevelSpriteOverlay", art("Complete Overlay"));
        GameObject list = ui("List", levels.transform);
        LevelSelect levelSelect = Add<LevelSelect>(list, "buttonsParent", list.transform, "buttonPrefab", levelButton, "onButtonClickSound", clip("Click"));
        button("Back", levels.transform, () => manager.OpenMenu(main));

        // No onClick listener is passed here. MenuManager.Start attaches AskConfirmation to every
        // ConfirmationRequiredButton, so the two events below run only after Yes: the save is
        // deleted first, then the level buttons are refreshed.
        ConfirmationRequiredButton delete = button("Delete Save", main.transform, null).gameObject.AddComponent<ConfirmationRequiredButton>();
        delete.GetEvents().AddListener(save.DeleteSave);
        delete.GetEvents().AddListener(levelSelect.RefreshButtons);
        label("Question", confirm.transform, "Delete your progress?");
        // Confirm and Cancel both reopen the menu that was open before the confirmation menu.
        button("Yes", confirm.transform, manager.Confirm);
        button("No", confirm.transform, manager.Cancel);

        // The volume slider runs from 0 to 100 and calls GameManager.SetVolume.
        slider("Volume", options.transform, 0, 100, gm.SetVolume).gameObject.AddComponent<VolumeSlider>();
        toggle("Fullscreen", options.transform, Screen.fullScreen, gm.SetFullscreen);
        // The caption label shows the selected option. The changed value itself is dropped;
        // OptionsResolution.OnValueChange is only told that it changed.
        Dropdown dropdown = ui("Resolution", options.transform).AddComponent<Dropdown>();
        dropdown.captionText = label("Caption", dropdown.transform);
        OptionsResolution resolution = dropdown.gameObject.AddComponent<OptionsResolution>();
        dropdown.onValueChanged.AddListener(value => resolution.OnValueChange());
        // The field of view slider runs from 60 to 110.
        slider("FOV", options.transform, 60, 110, gm.SetFOV);
        // Built without the toggle helper. Its listener is SetInvert on an InvertMouseOption
        // placed on the same object.
        Toggle invert = ui("Invert Mouse", options.transform).AddComponent<Toggle>();
        invert.onValueChanged.AddListener(invert.gameObject.AddComponent<InvertMouseOption>().SetInvert);
        // Show FPS starts on and calls FpsDisplayer.SetDisplayFps.
        toggle("Show FPS", options.transform, true, fps.SetDisplayFps).gameObject.AddComponent<FpsDisplayerOption>();
        button("Back", options.transform, () => manager.OpenMenu(main));
        // These fields are set after all menus exist. Confirm goes only into confirmationMenu.
        Host.Set(manager, "menus", new[] { main, levels, options });
        Host.Set(manager, "confirmationMenu", confirm);
    }

    /// <summary>
    /// The voice starts playing while the scene is built. CutscenePauseMenu gets the pause graphic
    /// and that audio source.
    /// </summary>
    static void intro()
    {
        obj("Scene Switcher").AddComponent<SceneSwitcher>();
        // This LevelComplete gets no collider in this scene.
        obj("Level Complete").AddComponent<LevelComplete>();
        AudioSource voice = obj("Cutscene Audio").AddComponent<AudioSource>();
        voice.clip = clip("Intro Voice");
        voice.Play();
        Image paused = ui("Paused", canvas("Canvas").transform).AddComponent<Image>();
        label("Hint", paused.transform, "Paused - Space skips the intro");
        Add<CutscenePauseMenu>(obj("Cutscene Pause Menu"), "pauseGraphic", paused, "cutsceneAudio", voice);
    }

    static void credits()
    {
        obj("Scene Switcher").AddComponent<SceneSwitcher>();
        // The credits text is a label under its own canvas, with creditsTime set to 10.
        Add<CreditsScroll>(label("Credits", canvas("Canvas").transform, "Thanks for playing!").gameObject, "creditsTime", 10f);
    }

    /// <summary>
    /// Shared by every level. Managers come first, then geometry, the player, the turret, the
    /// pooled bullets, the HUD and the pause menu.
    /// </summary>
    static void level(string levelName)
    {
        SceneSwitcher switcher = obj("Scene Switcher").AddComponent<SceneSwitcher>();
        Add<SaveSystem>(obj("Save System"), "loadOnAwake", true);
        obj("Physics Manager").AddComponent<PhysicsManager>();
        GameManager gm = obj("Game Manager").AddComponent<GameManager>();
        obj("Sound Effects").AddComponent<AudioSource>().gameObject.AddComponent<SoundEffects>();
        obj("Event System").AddComponent<EventSystem>();
        obj("Turret Manager").AddComponent<TurretManager>();
        obj("Achievement Manager").AddComponent<AchievementManager>();
        PauseManager pauseManager = obj("Pause Manager").AddComponent<PauseManager>();
        Add<AbilitySounds>(obj("Ability Sounds"), "timeSlowActivateSound", clip("Slow In"), "timeSlowDeactivateSound", clip("Slow Out"));

        // The ground's top is at y = 0 (centre -0.5, height 1). It spans z from -20 to 40 (centre
        // 10, depth 60), which covers the exit at z = 36.
        box(obj("Ground", null, 0, -0.5f, 10), 40, 1, 60);
        box(obj("Back Wall", null, 0, 2, -6), 20, 4, 1);
        box(obj("Ledge", null, -4, 0.05f, 4), 4, 0.1f, 4);
        GameObject platform = obj("Platform", null, 6, 0.25f, 8);
        box(platform, 3, 0.5f, 3);
        // The platform goes on the layer named Platform, next to the Platform component that
        // carries the player.
        platform.layer = LayerMask.NameToLayer("Platform");
        platform.AddComponent<Platform>();
        // A 2-unit trigger cube that holds ReplenishEnergyOnTrigger.
        box(obj("Energy Refill", null, -6, 1, 12), 2, 2, 2, true).gameObject.AddComponent<ReplenishEnergyOnTrigger>();
        // The death zone sits 20 units below the ground, scaled 200 by 200. No collider is added
        // to it here.
        GameObject deathZone = obj("Death Zone", null, 0, -20, 0);
        deathZone.transform.localScale = new Vector3(200, 1, 200);
        deathZone.AddComponent<DeathZone>();
        // The exit is a trigger at z = 36 whose LevelComplete has turretsToDestroy set to 1.
        Add<LevelComplete>(box(obj("Exit", null, 0, 1, 36), 4, 2, 2, true).gameObject, "turretsToDestroy", 1);

        // The player's centre is at y = 1 and its box is 2 high, so its bottom rests on the
        // ground's top at y = 0.
        GameObject player = obj("Player", null, 0, 1, 0);
        player.AddComponent<Rigidbody>().drag = 1f;
        box(player, 1, 2, 1);
        Add<Health>(player, "maxHealth", 100f);
        Player thePlayer = player.AddComponent<Player>();
        TimeSlowAbility timeSlow = player.AddComponent<TimeSlowAbility>();
        player.AddComponent<AbilityManager>();
        Add<PlayerSounds>(player, "wrenchThrowSound", clip("Wrench Throw"), "footStepsSound", clip("Footsteps"),
            "jumpSound", clip("Jump"), "landSound", clip("Land"), "hitSound", clip("Hit"));
        // The camera is a child 0.8 above the player's centre, at world y = 1.8 at the start.
        // MouseLook receives the player's transform as its character.
        GameObject cam = obj("Main Camera", player.transform, 0, 0.8f, 0);
        cam.AddComponent<Camera>();
        Add<MouseLook>(cam, "character", player.transform);
        Add<Headbob>(cam, "player", thePlayer);
        // The hand, wrench and magnets are children of the camera, so they follow the view.
        GameObject hand = obj("Hand", cam.transform, 0.35f, -0.3f, 0.6f);
        Add<MovingHand>(hand, "amplitude", new Vector3(0.002f, 0.002f, 0), "period", 0.8f, "useSin", true);
        GameObject wrench = obj("Wrench", hand.transform, 0, 0, 0.4f);
        // The wrench's Rigidbody has gravity off. ThrowWrench on the player is given its Wrench.
        wrench.AddComponent<Rigidbody>().useGravity = false;
        box(wrench, 0.2f, 0.2f, 0.6f);
        Add<ThrowWrench>(player, "wrench", wrench.AddComponent<Wrench>());
        Add<RotatingMagnets>(obj("Magnets", hand.transform), "pivot", hand.transform);

        GameObject explosion = prefab(obj("Explosion"));
        explosion.AddComponent<MeshRenderer>();
        Add<FadeOutObject>(explosion, "fadeDelay", 0.5f, "fadeTime", 0.5f, "autoReset", false, "selfDestruct", true);
        GameObject turret = obj("Turret", null, 0, 1, 24);
        box(turret, 2, 2, 2);
        GameObject barrels = obj("Barrels", turret.transform, 0, 0.5f, 0);
        // The muzzle sits 1.5 units in front of the turret's centre.
        Add<TurretRewrite>(turret, "range", 20f, "fireInterval", 1.5f, "muzzle", obj("Muzzle", turret.transform, 0, 0.5f, 1.5f).transform);
        Add<TurretEffects>(turret, "turnOnSound", clip("Turret On"), "turnOffSound", clip("Turret Off"), "shootSound", clip("Turret Shot"), "turretBarrels", barrels.transform);
        Add<ExplodingObject>(turret, "explodingPrefab", explosion);
        // RequireComponent on Laser adds a LineRenderer along with it, so GetComponent finds one
        // and switches it off. One laser is placed at x = -0.3 and one at x = 0.3.
        foreach (float x in new[] { -0.3f, 0.3f })
            obj("Laser", barrels.transform, x, 0, 0.5f).AddComponent<Laser>().GetComponent<LineRenderer>().enabled = false;

        GameObject hole = prefab(obj("Bullet Hole"));
        hole.AddComponent<MeshRenderer>();
        // The bullet prefab has no gravity and a mass of 0.1. BulletPool gets its Bullet component
        // and a pool size of 20.
        GameObject bullet = prefab(obj("Bullet"));
        Rigidbody bulletBody = bullet.AddComponent<Rigidbody>();
        bulletBody.useGravity = false;
        bulletBody.mass = 0.1f;
        box(bullet, 0.2f, 0.2f, 0.2f);
        Add<BulletHole>(bullet, "bulletHolesPrefabs", new[] { hole });
        Add<BulletPool>(obj("Bullet Pool"), "bulletPrefab", bullet.AddComponent<Bullet>(), "poolSize", 20);

        GameObject hud = canvas("HUD");
        // GameManager gets the HUD canvas. The Show HUD toggle in the pause menu calls
        // GameManager.ToggleHud.
        Host.Set(gm, "HUD", hud.GetComponent<Canvas>());
        ui("Crosshair", hud.transform).AddComponent<Crosshair>();
        // The timer label and its panel both start inactive.
        Text timer = label("Timer", ui("Timer Panel", hud.transform, false).transform, active: false);
        Add<GameTimer>(obj("Game Timer"), "timerDisplay", timer);
        Add<LevelNameView>(obj("Level Name View"), "levelName", levelName, "soundBetweenWords", clip("Word"),
            "textBox", label("Level Name", hud.transform, active: false));
        Image energy = ui("Energy", hud.transform).AddComponent<Image>();
        Add<TimeSlowUI>(energy.gameObject, "timeSlowAbility", timeSlow, "energyImage", energy);
        Image overlay = ui("Slow Overlay", hud.transform, false).AddComponent<Image>();
        overlay.color = new Color(0.2f, 0.4f, 1f, 0.4f);
        Add<TimeSlowView>(obj("Time Slow View", hud.transform), "timeSlowAbility", timeSlow, "overlayImage", overlay);
        GameObject blood = ui("Blood", hud.transform);
        // The blood images come from one prefab UI image. The Blood object carries its own canvas
        // and watches the player's Health.
        Add<BloodSplash>(blood, "bloodImages", new[] { prefab(ui("Blood Splash", null)).AddComponent<Image>() },
            "health", player.GetComponent<Health>(), "bloodCanvas", blood.AddComponent<Canvas>());
        // The kill count label sits under an inactive panel, and the total label sits directly on
        // the HUD.
        Add<TurretManagerUI>(obj("Turret Manager UI", hud.transform), "killText", label("Kills", ui("Kills Panel", hud.transform, false).transform),
            "totalText", label("Total", hud.transform));
        Add<LevelCompleteUI>(obj("Level Complete UI", hud.transform), "winText", label("Win", hud.transform, active: false));
        Add<TurretAchievementUI>(obj("Turret Achievement UI", hud.transform), "image", ui("Trophy", hud.transform).AddComponent<Image>(),
            "icon", art("Turret Trophy"), "textfield", label("Achievement", hud.transform), "text", "All turrets down!");
        // The tip text hangs under an inactive root object. It is given as sourceText, and a
        // hidden HUD label is given as destinationText.
        Text tip = label("Tip", obj("Tips", active: false).transform, "Fire1 throws the wrench, Fire2 slows time");
        Add<TutorialUITrigger>(box(obj("Tip Zone", null, 0, 1, 4), 4, 2, 2, true).gameObject, "sourceText", tip,
            "destinationText", label("Tutorial Text", hud.transform, active: false));

        // The pause menu sits on its own canvas, apart from the HUD.
        GameObject pause = ui("Pause Menu", canvas("Pause Canvas").transform);
        Host.Set(pauseManager, "pauseMenu", pause.AddComponent<PauseMenu>());
        label("Title", pause.transform, "Paused");
        button("Resume", pause.transform, () => pauseManager.TogglePause(false));
        // Restart reloads the current scene with no delay.
        button("Restart", pause.transform, () => switcher.ReloadCurrentScene(0f));
        button("Main Menu", pause.transform, () => switcher.SwitchScene(MainMenu));
        toggle("Show HUD", pause.transform, true, gm.ToggleHud);
    }
}
