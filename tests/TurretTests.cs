/*
 * Checks turrets, bullets, the wrench and deaths in the Tutorial scene by moving the player,
 * pressing buttons and counting events and logged lines. Log() is called before each checked
 * stretch so assertions see only output produced after it. Bullets in flight are told apart from
 * pooled ones by having no parent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TurretTests : LevelPlay
{
    /// <summary>
    /// A bullet returned to its pool is parented under it, so parentless ones are flying.
    /// </summary>
    static Bullet[] flying() => Object.FindObjectsOfType<Bullet>().Where(b => b.transform.parent == null).ToArray();

    [Fact]
    public void ATurretWakesForThePlayerInRangeAndItsPooledBulletsHurtThePlayer()
    {
        TurretRewrite turret = Find<TurretRewrite>();
        Health health = player.GetComponent<Health>();
        float newHealth = 0f;
        int shots = 0;
        health.OnHit += h => newHealth = h;
        turret.OnShoot += () => shots++;
        Log();
        // z = 6 is inside the turret's range, so it wakes within two steps.
        player.transform.position = new Vector3(0, 1, 6);
        Frames(2);
        Assert.All(turret.GetComponentsInChildren<LineRenderer>(), l => Assert.True(l.enabled));
        Assert.True(turret.GetComponent<Animator>().enabled);
        Assert.Contains("[animator] Turret: TurretActivate", Log());
        Frames(120);
        Assert.Contains("plays Turret Shot", Log());
        Assert.Single(flying());
        // The single bullet flies along -z at over 19 units per second.
        Assert.True(flying()[0].GetComponent<Rigidbody>().velocity.z < -19f);
        Assert.False(turret.GetComponent<Animator>().enabled);
        Frames(45);
        Assert.Equal(1, health.GetHitsTaken());
        // One hit takes 10 from 100, leaving 90, and spends the bullet.
        Assert.Equal(90f, newHealth);
        Assert.Contains("plays Hit", Log());
        Assert.NotNull(Named("Blood Splash(Clone)"));
        Assert.Empty(flying());
        Frames(40);
        // A second shot must follow by the end of these 207 steps.
        Assert.Equal(2, shots);
        player.transform.position = new Vector3(0, 1, -3);
        Frames(2);
        // At z = -3 the player is out of range and the lines switch off.
        Assert.All(turret.GetComponentsInChildren<LineRenderer>(), l => Assert.False(l.enabled));
        Assert.Contains("plays Turret Off", Log());
    }

    [Fact]
    public void ABulletThatHitsAWallLeavesAHoleAndOneThatHitsNothingReturnsAfterItsLifetime()
    {
        Bullet bullet = Find<BulletPool>().GetBullet();
        bullet.transform.position = new Vector3(0, 2, -4);
        bullet.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -20);
        Frames(10);
        // A bullet hitting the back wall leaves a hole parented to the wall, which is gone 30
        // steps later.
        Assert.Same(Named("Back Wall").transform, Named("Bullet Hole(Clone)").transform.parent);
        Assert.False(bullet.gameObject.activeSelf);
        Frames(30);
        Assert.Null(Named("Bullet Hole(Clone)"));
        bullet = Find<BulletPool>().GetBullet();
        bullet.transform.position = new Vector3(0, 10, 0);
        bullet.GetComponent<Rigidbody>().velocity = new Vector3(0, 20, 0);
        Frames(170);
        // The upward bullet hits nothing; still active after 170 steps and returned by 185, its
        // lifetime lies between about 2.8 and 3.1 seconds.
        Assert.True(bullet.gameObject.activeSelf);
        Frames(15);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Same(Find<BulletPool>().transform, bullet.transform.parent);
    }

    [Fact]
    public void TheThrownWrenchDestroysTheTurretItHitsAndComesBackToTheHand()
    {
        Wrench wrench = Find<Wrench>();
        RotatingMagnets magnets = Find<RotatingMagnets>();
        TurretManager turrets = Find<TurretManager>();
        int deaths = 0, allKilled = 0;
        turrets.OnTurretDeath += () => deaths++;
        turrets.OnAllTurretsKilled += () => allKilled++;
        Log();
        Hold("Fire1");
        Assert.False(wrench.IsHeld());
        Assert.Contains("plays Wrench Throw", Log());
        Frames(20);
        // A second press while the wrench is in flight must not throw again.
        Hold("Fire1");
        Assert.DoesNotContain("Wrench Throw", Log());
        Frames(30);
        // The only turret is destroyed, raising both the death and the all-killed events.
        Assert.Equal((1, 1), (deaths, allKilled));
        Assert.Null(Find<TurretRewrite>());
        Assert.NotNull(Named("Explosion(Clone)"));
        Assert.NotNull(Find<Player>());
        Assert.Equal("01", Named("Kills").GetComponent<Text>().text);
        // The magnets spin at a minimum of 1500 while the wrench is away and 500 once it is held.
        Assert.Equal(1500f, Field<float>(magnets, "minSpeed"));
        Frames(60);
        Assert.True(wrench.IsHeld());
        Assert.Equal(500f, Field<float>(magnets, "minSpeed"));
        Assert.Same(Named("Hand").transform, wrench.transform.parent);
        Assert.Equal(new Vector3(0, 0, 0.4f), wrench.transform.localPosition);
    }

    [Fact]
    public void TheWrenchExplodesAnExplodingObjectAndComesBackAfterAMiss()
    {
        Wrench wrench = Find<Wrench>();
        var effect = new GameObject("Crate Debris");
        Host.MakePrefab(effect);
        Platform platform = Find<Platform>();
        player.transform.position = new Vector3(6f, 2f, 8f);
        Frames(40);
        var crate = new GameObject("Crate");
        crate.transform.SetParent(platform.transform);
        crate.transform.position = new Vector3(6.35f, 2f, 11f);
        crate.AddComponent<BoxCollider>();
        Scenes.Add<ExplodingObject>(crate, "explodingPrefab", effect, "destroySelf", false, "objectToDestroy", platform.gameObject);
        Frames();
        Hold("Fire1");
        Frames(10);
        // The crate is a child of the platform it destroys, so it vanishes too although
        // destroySelf is false, while the player riding the platform survives.
        Assert.Null(Named("Crate"));
        Assert.Null(Named("Platform"));
        Assert.NotNull(Find<Player>());
        Assert.NotNull(Named("Crate Debris(Clone)"));
        Frames(30);
        Assert.True(wrench.IsHeld());

        // Mouse Y 45 pitches the camera straight up, so the throw hits nothing.
        Host.SetAxis("Mouse Y", 45f);
        Frames();
        Host.SetAxis("Mouse Y", 0f);
        int comingBack = 0;
        wrench.OnComingBack += () => comingBack++;
        Hold("Fire1");
        Frames(55);
        Assert.Equal(0, comingBack);
        Frames(10);
        // The miss turns the wrench back between 55 and 65 steps after the throw.
        Assert.Equal(1, comingBack);
        Frames(90);
        Assert.True(wrench.IsHeld());
    }

    [Fact]
    public void HealthRunningOutKillsThePlayerOnceAndTheSceneIsReloaded()
    {
        Health health = player.GetComponent<Health>();
        Transform cam = Named("Main Camera").transform;
        int deaths = 0, empty = 0;
        player.OnDeath += () => deaths++;
        health.OnHealthEmpty += () => empty++;
        // Eleven hits of 10 empty 100 health after ten; the eleventh hit and the explicit Kill add
        // nothing, so death and empty fire once and hits stay at 10.
        for (int i = 0; i < 11; i++) health.TakeDamage(10f);
        player.Kill();
        Assert.Equal((1, 1, 10), (deaths, empty, health.GetHitsTaken()));
        // The camera is detached from the dying player.
        Assert.Null(cam.parent);
        Log();
        Frames();
        Assert.True(player == null);
        // One step later the Tutorial scene is reloaded.
        Assert.Contains("[scene] loaded Assets/Scenes/Levels/Tutorial.unity", Log());
        Assert.NotNull(Find<Player>());
    }

    [Theory]
    [InlineData("death zone")]
    [InlineData("countdown")]
    [InlineData("restart")]
    public void ADeathZoneAnExpiredCountdownAndRestartKill(string cause)
    {
        int deaths = 0;
        player.OnDeath += () => deaths++;
        if (cause == "death zone") player.transform.position = new Vector3(0, -19, 0);
        if (cause == "countdown")
        {
            // A countdown starting at 1 s must not kill within 30 steps but must within the 60
            // that follow.
            Host.Set(Find<GameTimer>(), "countDown", true);
            Host.Set(Find<GameTimer>(), "countDownStartTime", 1f);
        }
        if (cause == "restart") Host.SetButton("Restart", true);
        Frames(cause == "countdown" ? 30 : 3);
        // Only the countdown case checks this; the others compare 0 with 0.
        Assert.Equal(0, cause == "countdown" ? deaths : 0);
        Frames(60);
        Assert.Equal(1, deaths);
    }
}
