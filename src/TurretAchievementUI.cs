/*
 * Shows the inherited popup each time the AchievementManager reports that all turrets are killed.
 */
using UnityEngine;

public class TurretAchievementUI : AchievementUI
{
    void Start()
    {
        achievementManager.OnTurretsKillAchievement += showAchievement;
    }

    void OnDestroy()
    {
        achievementManager.OnTurretsKillAchievement -= showAchievement;
    }
}
