/*
 * Unlocks Steam achievements when all turrets are killed, a level is completed, the player dies,
 * or turrets die close together. OnEnable finds the TurretManager, LevelComplete and the player's
 * Health and subscribes to their events. OnDisable removes the same handlers from whichever of
 * these were found. Each handler picks achievement names by scene build index or level number. The
 * static UnlockSteamAchievement sends a name only when SteamManager is initialized. Turret deaths
 * are counted into a combo, which one coroutine checks after 0.3 real seconds.
 */
using Steamworks;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// Steam API: https://partner.steamgames.com/doc/features/achievements
public class AchievementManager : MonoBehaviour
{
    #region SteamAchievements
    public delegate void EventHandler();
    /// <summary>
    /// Raised before the per-level unlock and with no Steam check, so listeners such as a popup
    /// react even without Steam.
    /// </summary>
    public event EventHandler OnTurretsKillAchievement;
    #endregion

    // Steam Achievements
    TurretManager turretManager;
    LevelComplete levelComplete;
    Health playerHealth;
    
    /// <summary>
    /// Turret deaths since the current combo window opened; reset when the window closes.
    /// </summary>
    int turretKillCount;
    /// <summary>
    /// Non-null while a combo window is open, so further kills only add to the count.
    /// </summary>
    Coroutine comboCoroutine;

    void OnEnable()
    {
        // Steam Achievements
        turretManager = FindObjectOfType<TurretManager>();
        if (turretManager)
        {
            turretManager.OnAllTurretsKilled += onAllTurretsKilled;
            turretManager.OnTurretDeath += OnTurretDeath;
        }

        levelComplete = FindObjectOfType<LevelComplete>();
        if (levelComplete)
        {
            levelComplete.OnLevelComplete += onLevelComplete;
        }

        Player player = FindObjectOfType<Player>();
        if (player)
        {
            playerHealth = player.GetComponent<Health>();
        }

        if (playerHealth)
        {
            playerHealth.OnHealthEmpty += onPlayerDeath;
        }
    }

    void onAllTurretsKilled()
    {
        if (OnTurretsKillAchievement != null)
        {
            OnTurretsKillAchievement();
        }

        // Levels are identified by build index; scenes outside 3 to 10 unlock nothing.
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 3: UnlockSteamAchievement("TutorialTurrets"); break;
            case 4: UnlockSteamAchievement("GoingUpTurrets"); break;
            case 5: UnlockSteamAchievement("NoParkingTurrets"); break;
            case 6: UnlockSteamAchievement("SpeedRunTurrets"); break;
            case 7: UnlockSteamAchievement("RoundAboutTimeTurrets"); break;
            case 8: UnlockSteamAchievement("FastAndChillTurrets"); break;
            case 9: UnlockSteamAchievement("BulletRainTurrets"); break;
            case 10: UnlockSteamAchievement("FrogLikeExperienceTurrets"); break;
        }
    }

    void onLevelComplete(int level)
    {
        // Returns early without Steam, since every branch below only unlocks achievements.
        if (!SteamManager.Initialized)
        {
            return;
        }

        GameTimer timer = FindObjectOfType<GameTimer>();
        if (!timer)
        {
            return;
        }

        // Steam Achievements
        switch (level)
        {
            case 3:
                UnlockSteamAchievement("Tutorial");
                // Taking 180 seconds or more on the tutorial earns this extra achievement on top
                // of the completion one.
                if(timer.ToSeconds() >= 180)
                {
                    UnlockSteamAchievement("TutorialLost");
                }
                break;
            case 4:
                if (timer.ToSeconds() <= 55)
                {
                    UnlockSteamAchievement("GoingUp");
                }
                break;
            case 5:
                if (timer.ToSeconds() <= 50)
                {
                    UnlockSteamAchievement("NoParking");
                }
                break;
            case 6:
                // This level and level 8 pass true to ToSeconds, unlike the other levels.
                if (timer.ToSeconds(true) <= 92) // 1m 32s
                {
                    UnlockSteamAchievement("SpeedRun");
                }
                break;
            case 7:
                if (timer.ToSeconds() <= 50)
                {
                    UnlockSteamAchievement("RoundAboutTime");
                }
                break;
            case 8:
                if (timer.ToSeconds(true) <= 70)
                {
                    UnlockSteamAchievement("FastAndChill");
                }
                break;
            case 9:
                if (timer.ToSeconds() <= 55)
                {
                    UnlockSteamAchievement("BulletRain");
                }

                Player player = FindObjectOfType<Player>();
                // Requires that the player's Health recorded zero hits over the level.
                if(player && player.GetComponent<Health>().GetHitsTaken() == 0)
                {
                    UnlockSteamAchievement("BulletRainMaster");
                }
                break;
            case 10:
                UnlockSteamAchievement("Complete");
                if (timer.ToSeconds() <= 75)
                {
                    UnlockSteamAchievement("FrogLikeExperience");
                }
                break;
        }
    }

    void onPlayerDeath()
    {
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 3:
                UnlockSteamAchievement("TutorialDeath");
                break;
        }
    }

    void OnTurretDeath()
    {
        turretKillCount++;
        if(comboCoroutine == null)
        {
            // Only the first kill of a window starts the timer; later kills within 0.3 s just
            // raise the count.
            comboCoroutine = StartCoroutine(StartTurretKillCombo());
        }
    }

    IEnumerator StartTurretKillCombo()
    {
        // Activate Combo Timer
        yield return new WaitForSecondsRealtime(0.3f);

        // Counts are checked once the window ends, e.g. three kills within it unlock both
        // DoubleKill and TripleKill.
        if(turretKillCount >= 2)
        {
            UnlockSteamAchievement("DoubleKill");
        }
        if(turretKillCount >= 3)
        {
            UnlockSteamAchievement("TripleKill");
        }

        // Clearing both fields closes the window, so the next kill starts a fresh combo.
        turretKillCount = 0;
        comboCoroutine = null;
    }

    /// <summary>
    /// Mirrors OnEnable so that a disabled manager no longer reacts to these events.
    /// </summary>
    void OnDisable()
    {
        if (turretManager)
        {
            turretManager.OnAllTurretsKilled -= onAllTurretsKilled;
            turretManager.OnTurretDeath -= OnTurretDeath;
        }

        if (levelComplete)
        {
            levelComplete.OnLevelComplete -= onLevelComplete;
        }

        if (playerHealth)
        {
            playerHealth.OnHealthEmpty -= onPlayerDeath;
        }
    }

    public static void UnlockSteamAchievement(string achievementName)
    {
        if (SteamManager.Initialized)
        {
            // Each unlock requests the user's stats, sets the achievement and stores the stats.
            SteamUserStats.RequestUserStats(SteamUser.GetSteamID());
            SteamUserStats.SetAchievement(achievementName);
            SteamUserStats.StoreStats();
        }
    }
}
