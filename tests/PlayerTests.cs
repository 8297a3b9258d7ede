/*
 * Checks the player controller in the Tutorial scene by driving axes and buttons step by step and
 * reading transforms, rigidbody velocity, events and private fields: walking, jumping and landing,
 * momentum events, ledges, riding platforms, mouse look and its invert setting, and the time-slow
 * ability with its energy. The numbers assume sixty steps to a second and two degrees of turn per
 * mouse axis unit, so an axis value of 45 turns the body 90°.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : LevelPlay
{
    [Fact]
    public void WalkingAlongItsOwnAxesStartsFootstepsHandsAndHeadbobAndStoppingKeepsTheSlidingShare()
    {
        // Gravity is expected at 1.5 times normal: -9.81 × 1.5 = -14.715.
        Assert.Equal(-9.81f * 1.5f, Physics.gravity.y, 3);
        float before = 0f, after = -1f;
        player.OnStopWalking += () => after = body.velocity.magnitude;
        // A value of 45 turns the body 90° in one step, so walking forward moves it along +x while
        // z stays near 0.
        Host.SetAxis("Mouse X", 45f);
        Frames();
        Host.SetAxis("Mouse X", 0f);
        Host.SetAxis("Vertical", 1f);
        Frames(30);
        Assert.True(player.IsWalking());
        Assert.True(Find<SoundEffects>().GetComponent<AudioSource>().isPlaying);
        Assert.NotEqual(new Vector3(0, 0.8f, 0), Named("Main Camera").transform.localPosition);
        Assert.True(player.transform.position.x > 0.5f);
        Assert.Equal(0f, player.transform.position.z, 2);
        before = body.velocity.magnitude;
        Host.SetAxis("Vertical", 0f);
        Frames(2);
        // OnStopWalking reads the speed left after stopping, which must be 30% of the walking
        // speed, so 6 would become 1.8.
        Assert.Equal(before * 0.3f, after, 3);
        Assert.False(Find<SoundEffects>().GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void JumpSetsTheUpwardSpeedOnlyWhenGroundedAndLandingIsRaised()
    {
        float jumpSpeed = 0f;
        int jumps = 0, landings = 0;
        player.OnJump += () => { jumps++; jumpSpeed = body.velocity.y; };
        player.OnLand += () => landings++;
        Hold("Jump", 6);
        Assert.True(jumps >= 1);
        // The vertical speed read inside OnJump must be exactly 7.
        Assert.Equal(7f, jumpSpeed);
        Assert.True(player.transform.position.y > 1.5f);
        Assert.False(player.IsGrounded());
        Frames(15);
        Assert.False(player.IsGrounded());
        int jumpsInTheAir = jumps;
        // A jump pressed while still airborne must raise no event.
        Hold("Jump", 2);
        Assert.Equal(jumpsInTheAir, jumps);
        landings = 0;
        Frames(90);
        Assert.Equal(1, landings);
        Assert.True(player.IsGrounded());
        Assert.Equal(1f, player.transform.position.y, 1);
    }

    [Fact]
    public void HighMomentumIsRaisedAtTheThresholdAndLostBelowIt()
    {
        int reached = 0, lost = 0;
        player.OnHighMomentumReach += () => reached++;
        player.OnMomentumLost += () => lost++;
        // A speed of 13 reaches the high-momentum threshold in one step; zero speed loses it in
        // the next.
        body.velocity = new Vector3(0, 0, 13f);
        Frames();
        Assert.Equal((1, 0), (reached, lost));
        body.velocity = Vector3.zero;
        Frames();
        Assert.Equal((1, 1), (reached, lost));
    }

    [Fact]
    public void ALowLedgeIsSteppedUp()
    {
        // Starting at x = -1 and turned 90° the other way, the player walks along -x over a low
        // ledge and ends above 1.09.
        player.transform.position = new Vector3(-1f, 1f, 4f);
        Host.SetAxis("Mouse X", -45f);
        Frames();
        Host.SetAxis("Mouse X", 0f);
        Host.SetAxis("Vertical", 1f);
        Frames(70);
        Assert.True(player.transform.position.x < -2.5f);
        Assert.True(player.transform.position.y > 1.09f);
    }

    [Fact]
    public void APlatformCarriesThePlayerThatLandsOnItUntilItLeaves()
    {
        Platform platform = Find<Platform>();
        player.transform.position = new Vector3(6f, 2f, 8f);
        Frames(40);
        Assert.Same(platform, player.GetPlatform());
        Assert.Same(platform.transform, player.transform.parent);
        platform.transform.position += new Vector3(0, 0, 1f);
        // Moving the parent 1 along z moves the child at once, from 8 to 9, with no step in
        // between.
        Assert.Equal(9f, player.transform.position.z, 2);
        Hold("Jump");
        Frames(5);
        Assert.False(player.IsOnPlatform());
        Assert.Null(player.transform.parent);
    }

    [Fact]
    public void MouseTurnsTheBodyAndPitchesTheCameraWithinNinetyDegrees()
    {
        Transform cam = Named("Main Camera").transform;
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Host.SetAxis("Mouse X", 10f);
        Host.SetAxis("Mouse Y", 10f);
        Frames();
        Host.SetAxis("Mouse X", 0f);
        // Mouse X 10 yaws the body 20° and Mouse Y 10 pitches the camera up by 20°.
        Assert.Equal(20f, 2f * Mathf.Rad2Deg * Mathf.Atan(player.transform.rotation.y / player.transform.rotation.w), 2);
        Assert.Equal(-20f, Pitch(cam.localRotation), 2);
        // Ten more steps at 20° each would pass 90°, so a forward of exactly (0, 1, 0) shows the
        // pitch stops at straight up.
        Frames(10);
        Assert.Equal(1f, cam.forward.y, 3);
        Assert.Equal(1f, cam.forward.magnitude, 3);
    }

    [Fact]
    public void TheInvertPrefFlipsThePitch()
    {
        // With -1 saved and the scene reloaded, the same Mouse Y gives +20° instead.
        PlayerPrefs.SetFloat("Invert Mouse", -1f);
        SaveSystem.Instance.SaveSettings();
        Load(Scenes.Tutorial);
        Frames();
        Host.SetAxis("Mouse Y", 10f);
        Frames();
        Assert.Equal(20f, Pitch(Named("Main Camera").transform.localRotation), 2);
    }

    [Fact]
    public void HoldingFire2SlowsTimeUntilReleasedAndRestoresEverything()
    {
        AudioSource effects = Find<SoundEffects>().GetComponent<AudioSource>();
        // The Music source carries IgnorePitchChange and must keep pitch 1 in slow motion; it
        // survives the reload, so the reloaded scene starts with it, and player, body and effects
        // are fetched again because the old references belonged to the unloaded scene.
        var music = new GameObject("Music").AddComponent<AudioSource>();
        music.gameObject.AddComponent<IgnorePitchChange>();
        Object.DontDestroyOnLoad(music.gameObject);
        Load(Scenes.Tutorial);
        Frames();
        player = Find<Player>();
        body = player.GetComponent<Rigidbody>();
        effects = Find<SoundEffects>().GetComponent<AudioSource>();
        TimeSlowAbility ability = player.GetComponent<TimeSlowAbility>();
        body.velocity = new Vector3(0, 0, 5f);
        Log();

        Host.SetButton("Fire2", true);
        Frames(60);
        Assert.True(ability.IsActivated());
        // Time runs at 0.1 and the physics step shrinks with it: 0.02 × 0.1 = 0.002.
        Assert.Equal((0.1f, 0.002f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.Equal((0.2f, 1f), (effects.pitch, music.pitch));
        GameObject overlay = Named("Slow Overlay");
        Assert.Equal(0.4f, overlay.GetComponent<Image>().color.a, 1);
        // Energy drops from 10 to 9 over 60 held steps, one unit per second, and the Energy bar
        // shows 9 / 10 = 0.9.
        Assert.Equal(9f, ability.GetCurrentEnergy(), 1);
        Assert.Equal(0.9f, Named("Energy").GetComponent<Image>().fillAmount, 2);
        Assert.Contains("plays Slow In", Log());

        body.velocity = new Vector3(0, 0, 1f);
        Host.SetButton("Fire2", false);
        Frames();
        // Within one step of release, the speed set during slow motion, 1, must be back above 4.5.
        Assert.True(body.velocity.z > 4.5f);
        Frames(40);
        Assert.False(ability.IsActivated());
        Assert.Equal((1f, 0.02f, 1f), (Time.timeScale, Time.fixedDeltaTime, effects.pitch));
        Assert.False(overlay.activeSelf);
        Assert.Contains("plays Slow Out", Log());

        // A two-step tap followed by a full hold must bring the overlay back to 0.4 alpha.
        Hold("Fire2", 2);
        Frames(5);
        Host.SetButton("Fire2", true);
        Frames(60);
        Assert.True(overlay.activeSelf);
        Assert.Equal(0.4f, overlay.GetComponent<Image>().color.a, 1);
    }

    [Fact]
    public void EnergyDrainsInRealTimeSwitchesOffAtZeroAndRechargesAfterTheDelay()
    {
        TimeSlowAbility ability = player.GetComponent<TimeSlowAbility>();
        int deactivations = 0;
        float emptyAt = 0f;
        ability.OnDeactivated += a => { deactivations++; emptyAt = Time.realtimeSinceStartup; };
        Host.SetButton("Fire2", true);
        // Ten units at one per second last 600 steps, so step 601 finds the ability off and time
        // back at 1.
        Frames(601);
        Assert.False(ability.IsActivated());
        Assert.Equal(1f, Time.timeScale);
        Frames(10);
        Assert.Equal(0f, ability.GetCurrentEnergy());
        Host.SetButton("Fire2", false);
        Frames(60);
        Assert.Equal(1, deactivations);
        // Recharge starts 0.2 s after emptying, at 2 per second: about 70 steps, 1.17 s, after
        // emptying this gives 2 × 0.97 ≈ 1.93, within 0.05.
        Assert.Equal(2f * (Time.realtimeSinceStartup - emptyAt - 0.2f), ability.GetCurrentEnergy(), 0.05f);
    }

    [Fact]
    public void EnergyStaysWithinItsBoundsAndTheRefillAndTurretKillsAddToIt()
    {
        TimeSlowAbility ability = player.GetComponent<TimeSlowAbility>();
        ability.SetEnergy(0);
        // Negative increases and percentage drains must not push energy below 0; a turret
        // self-destructing then adds 3, and overfilling caps at full.
        ability.IncreaseEnergy(-5);
        ability.DecreaseEnergyPercentage(0.05f);
        Assert.Equal(0f, ability.GetCurrentEnergy());
        Find<TurretRewrite>().SelfDestruct();
        Assert.Equal(3f, ability.GetCurrentEnergy());
        ability.IncreaseEnergy(20);
        Assert.True(ability.IsEnergyFull());
        ability.SetEnergy(0);
        player.transform.position = Pose("Energy Refill");
        Frames(3);
        Assert.True(ability.IsEnergyFull());
    }

    [Fact]
    public void AirborneAgainstAPlatformLayerColliderLocksInputUntilLeavingIt()
    {
        var wall = new GameObject("Wall");
        // The box on the Platform layer spans x 1 to 2 and y 30 to 34; the player starts in the
        // air beside it and pushes into it.
        wall.layer = LayerMask.NameToLayer("Platform");
        wall.transform.position = new Vector3(1.5f, 32f, 0f);
        wall.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 10f);
        player.transform.position = new Vector3(0.4f, 33f, 0f);
        Host.SetAxis("Horizontal", 1f);
        bool locked = false;
        for (int i = 0; i < 20; i++)
        {
            Frames();
            // canMove is sampled every step because the lock only has to appear once.
            locked |= !Field<bool>(player, "canMove");
        }
        Assert.True(locked);
        Frames(60);
        Assert.True(player.transform.position.y < 28f);
        Assert.True(Field<bool>(player, "canMove"));
    }

    [Fact]
    public void InSlowMotionTheWalkingForceIsScaled()
    {
        Host.SetAxis("Vertical", 1f);
        Frames(2);
        Assert.InRange(player.GetAcceleration().z, 9f, 10f);
        Host.SetButton("Fire2", true);
        Frames(30);
        // In slow motion the walking push must double, from about 9.5 to about 19.
        Assert.InRange(player.GetAcceleration().z, 18f, 20f);
    }
}
