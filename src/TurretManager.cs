/*
 * Counts destroyed turrets and raises events. Awake collects every TurretRewrite present at that
 * moment and subscribes to each one's OnSelfDestruct. Each destruction raises the count and fires
 * OnTurretDeath. When the count equals the collected total it also fires OnAllTurretsKilled.
 */
using UnityEngine;

public class TurretManager : MonoBehaviour
{
    public delegate void EventHandler();
    /// <summary>
    /// called when a number of turrets dies.
    /// </summary>
    public event EventHandler OnTurretDeath;
    /// <summary>
    /// called when all the turrets are dead.
    /// </summary>
    public event EventHandler OnAllTurretsKilled;
    private TurretRewrite[] turrets;
    private int turretsDestroyed;

    void Awake()
    {
        // Turrets created after Awake are neither counted nor subscribed.
        turrets = FindObjectsOfType<TurretRewrite>();
        foreach(TurretRewrite t in turrets)
        {
            t.OnSelfDestruct += onTurretDestruction;
        }
        turretsDestroyed = 0;
    }

    private void onTurretDestruction()
    {
        ++turretsDestroyed;
        if (OnTurretDeath != null) { OnTurretDeath(); }
        // Example: with 4 turrets, only the fourth destruction fires OnAllTurretsKilled.
        if(turretsDestroyed == GetTurretCount() && OnAllTurretsKilled != null)
        {
            OnAllTurretsKilled();
        }
    }

    public int GetTurretCount()
    {
        return turrets.Length;    
    }

    public int GetTurretKillCount()
    {
        return turretsDestroyed;
    }
}
