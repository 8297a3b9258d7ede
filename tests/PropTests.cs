/*
 * Builds props or loads the Tutorial and checks behaviour components on their own: a building
 * stacked from block prefabs, renderers fading out, per-second rotation, movement and texture
 * scroll, the wheel controller, tutorial tips, the Info text and the material cache. Fields are
 * set through Scenes.Add and Host.Set name/value pairs before the first step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class PropTests : Play
{
    [Fact]
    public void ABuildingIsStackedFromItsBlocksWithARoof()
    {
        var block = new GameObject("Block");
        block.AddComponent<BoxCollider>().size = new Vector3(2, 3, 2);
        Host.MakePrefab(block);
        var roof = new GameObject("Roof");
        Host.MakePrefab(roof);
        var bottom = new GameObject("Bottom");
        bottom.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        // The bottom is 1 high and each block 3, so pieces sit at y 0, 1, 4 and 7: 0 + 1 = 1, 1 +
        // 3 = 4, 4 + 3 = 7, with the roof as the fourth child.
        Scenes.Add<Buildingcreation>(bottom, "topBlock", roof, "numberOfMiddleBlocks", 2, "middleBlocks", new[] { block });
        Frames();
        Transform building = bottom.transform.parent;
        Assert.Equal("Building", building.name);
        Assert.Equal(new[] { 0f, 1f, 4f, 7f }, building.Cast<Transform>().Select(t => t.position.y));
        Assert.Equal("Roof(Clone)", building.GetChild(3).name);
    }

    [Fact]
    public void RenderersFadeToZeroAfterTheDelayThenResetOrSelfDestruct()
    {
        var faded = new GameObject("Faded");
        faded.AddComponent<MeshRenderer>();
        var kept = new GameObject("Kept");
        kept.transform.SetParent(faded.transform);
        Renderer keptRenderer = kept.AddComponent<MeshRenderer>();
        FadeOutObject fade = Scenes.Add<FadeOutObject>(faded, "fadeDelay", 1f, "fadeTime", 1f, "autoReset", false, "excludeList", new List<Renderer> { keptRenderer });
        int completed = 0;
        fade.OnFadeComplete += () => completed++;
        // One second of delay and one of fading: after 90 steps, 1.5 s, alpha is halfway at 0.5,
        // and by 130 steps it is 0.
        Frames(90);
        Assert.Equal(0.5f, faded.GetComponent<Renderer>().material.color.a, 1);
        Frames(40);
        // The excluded child renderer keeps its full alpha.
        Assert.Equal((1, 1f), (completed, keptRenderer.material.color.a));
        Assert.Equal(0f, faded.GetComponent<Renderer>().material.color.a, 3);
        fade.Reset();
        Assert.Equal(1f, faded.GetComponent<Renderer>().material.color.a);
        Host.Set(fade, "selfDestruct", true);
        fade.StartFade();
        Frames(130);
        // Unity's overloaded == reports a destroyed object as null while the C# reference still
        // exists.
        Assert.True(faded == null);
    }

    [Fact]
    public void RotationMotionAndTextureScrollGoPerSecond()
    {
        var prop = new GameObject("Prop");
        Scenes.Add<Rotator>(prop, "rotationSpeed", 90f);
        prop.AddComponent<Move>();
        prop.AddComponent<MeshRenderer>();
        prop.AddComponent<PNP>();
        Frames(60);
        // At 90° per second, 60 steps give a 90° yaw; the move and scroll values likewise amount
        // to one second.
        Assert.Equal(90f, 2f * Mathf.Rad2Deg * Mathf.Atan(prop.transform.rotation.y / prop.transform.rotation.w), 0);
        Assert.True(prop.transform.position.magnitude > 0.9f && prop.transform.position.magnitude < 1.1f);
        Vector2 offset = prop.GetComponent<Renderer>().material.mainTextureOffset;
        Assert.Equal(0.3f, offset.x, 2);
        Assert.Equal(0.15f, offset.y, 2);
    }

    [Fact]
    public void ArrowKeysSpinTheWheelAndSetItsMotionAmount()
    {
        var wheel = new GameObject("Wheel");
        Rigidbody body = wheel.AddComponent<Rigidbody>();
        body.useGravity = false;
        Renderer motion = new GameObject("Motion").AddComponent<MeshRenderer>();
        ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 500f;
        controller.motionVectorRenderer = motion;
        Host.SetKey(KeyCode.UpArrow, true);
        Frames(20);
        // The up arrow spins the wheel about -x, the speed levels off at 100, and the motion
        // amount reads 0.25.
        Assert.True(body.angularVelocity.x < -20f);
        Assert.Equal(100f, body.angularVelocity.magnitude, 1);
        Assert.Equal(0.25f, motion.material.GetFloat("_MotionAmount"));
        Host.SetKey(KeyCode.UpArrow, false);
        Host.SetKey(KeyCode.DownArrow, true);
        Frames(60);
        Assert.Equal(-0.25f, motion.material.GetFloat("_MotionAmount"));
    }

    [Fact]
    public void ATutorialTriggerShowsItsTextForAWhileAndHidesItOnExit()
    {
        Load(Scenes.Tutorial);
        Player player = Find<Player>();
        player.transform.position = new Vector3(0, 1, 4);
        // Entering the trigger at z = 4 shows the tip.
        Frames(3);
        Text tip = Named("Tutorial Text").GetComponent<Text>();
        Assert.Equal("Fire1 throws the wrench, Fire2 slows time", tip.text);
        player.transform.position = new Vector3(0, 1, 10);
        Frames(30);
        Assert.True(tip.gameObject.activeSelf);
        // Outside the trigger the tip stays for 30 steps and is gone by 65.
        Frames(35);
        Assert.False(tip.gameObject.activeSelf);
        player.transform.position = new Vector3(0, 1, 4);
        Frames(125);
        Assert.Equal("", tip.text);
    }

    [Fact]
    public void InfoJoinsItsLinesAndMaterialFactoryKeepsOneMaterialPerShader()
    {
        Info info = Scenes.Add<Info>(new GameObject("Sign"), "info", new[] { "Health = health", "Speed" });
        // Each line gets a trailing newline, including the last.
        Assert.Equal("Health = health\nSpeed\n", info.GetInfoText());

        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        // A second request for the same shader returns the cached material.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        factory.Dispose();
        // Dispose destroys the cached materials, so the next request builds a new one.
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
