/*
 * Ability that slows game time while active. Activation sets Time.timeScale, scales fixedDeltaTime
 * to match and changes audio pitch, and deactivation restores all three. Start subscribes it to
 * its own events, so it deactivates itself when energy runs out. Each turret death gives back 30%
 * of its maximum energy.
 */
using UnityEngine;

public class TimeSlowAbility : Ability
{
    [SerializeField]
    private float timeScale = 0.1f;

    AudioSource[] sources;

    TurretManager turretManager;

    float originalFixedDeltaTime;

    void Awake()
    {
        // Audio sources are collected only once here, so sources created later keep their pitch.
        sources = FindObjectsOfType<AudioSource>();
        turretManager = FindObjectOfType<TurretManager>();
    }

    protected override void Start()
    {
        base.Start();
        OnActivated += onActivate;
        OnDeactivated += onDeactivate;
        OnEnergyEmpty += onEnergyEmpty;

        originalFixedDeltaTime = Time.fixedDeltaTime;
    }

    void OnEnable()
    {
        if(turretManager != null)
        {
            turretManager.OnTurretDeath += OnTurretDeath;
        }
    }

    void OnDisable()
    {
        if (turretManager != null)
        {
            turretManager.OnTurretDeath -= OnTurretDeath;
        }
    }

    void OnTurretDeath()
    {
        IncreaseEnergyPercentage(0.30f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        OnActivated -= onActivate;
        OnDeactivated -= onDeactivate;
        OnEnergyEmpty -= onEnergyEmpty;
    }

    void onActivate(Ability a)
    {
        Time.timeScale = timeScale;
        // Scaling the physics step with time keeps physics updates as frequent in real time, e.g.
        // 0.02 becomes 0.002 at scale 0.1.
        Time.fixedDeltaTime *= timeScale;
        // Pitch is set to twice the time scale, e.g. 0.2 for a scale of 0.1.
        adjustSoundPitches(timeScale * 2);
    }

    void onDeactivate(Ability a)
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = originalFixedDeltaTime;
        adjustSoundPitches(1f);
    }

    void onEnergyEmpty(Ability a)
    {
        Deactivate();
    }

    void adjustSoundPitches(float pitch)
    {
        foreach (AudioSource src in sources)
        {
            // Ignore sounds that should not be affected by timeslow
            if (src != null && !src.GetComponent<IgnorePitchChange>())
            {
                src.pitch = pitch;
            }
        }
    }
}
