/*
 * Ends the level when the player enters this trigger after enough turrets have died. It counts
 * TurretManager death events, then stops the timer and raises OnLevelComplete with the scene's
 * build index. It then saves game and settings and asks SceneSwitcher to load the next scene after
 * a delay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelComplete : MonoBehaviour
{
    public delegate void EventHandler(int level);
    public event EventHandler OnLevelComplete;

    [SerializeField] private int turretsToDestroy;
    private int turretsDestroyed;
    [SerializeField] private float delayUntilSceneSwitch = 1f;

	private void Start()
    {
        turretsDestroyed = 0;

        TurretManager turretManager = FindObjectOfType<TurretManager>();

        if (!turretManager)
        {
            print("No turret manager found");
            // With no manager, entering the trigger completes the level at once.
            turretsToDestroy = 0;
        }
        else
        {
            turretManager.OnTurretDeath += onTurretDestroyed;
            // Using the value as its own minimum makes Clamp only cap it: 5 required with 3
            // turrets gives 3.
            turretsToDestroy = Mathf.Clamp(turretsToDestroy, turretsToDestroy, turretManager.GetTurretCount());
        }
    }

    private void onTurretDestroyed()
    {
        turretsDestroyed++;
    }

    private void OnTriggerEnter(Collider player)
    {
		if (player.gameObject.GetComponent<Player>() && turretsDestroyed >= turretsToDestroy)
        {
            CompleteLevel();
        }
	}

    public void CompleteLevel()
    {
        GameTimer gameTimer = FindObjectOfType<GameTimer>();

        if (gameTimer)
        {
            gameTimer.Stop();
        }

        if (OnLevelComplete != null)
        {
            OnLevelComplete(SceneManager.GetActiveScene().buildIndex);
        }

        SaveSystem.Instance.SaveGame();
        SaveSystem.Instance.SaveSettings();
        FindObjectOfType<SceneSwitcher>().NextScene(delayUntilSceneSwitch);
    }
}
