using UnityEngine;

/// <summary>
/// Counts hits and raises OnHit with the new health; OnHealthEmpty is raised once, on reaching 0.
/// </summary>
public class Health : MonoBehaviour
{
    public delegate void EventHandler();
    public event EventHandler OnHealthEmpty;
    public delegate void HitHandler(float newHealth);
    public event HitHandler OnHit;

    [SerializeField] private float maxHealth = 100f;
    private float health;
    private int hitsTaken;

    void Awake()
    {
        health = maxHealth;
    }

    public void TakeDamage(float damage)
    {
        // Nothing left to lose, so OnHealthEmpty can't be raised twice.
        if (health <= 0f)
            return;

        health = Mathf.Max(health - damage, 0f);
        hitsTaken++;

        if (OnHit != null)
            OnHit(health);

        if (health <= 0f && OnHealthEmpty != null)
            OnHealthEmpty();
    }

    public void SendOnHitEvent()
    {
        if (OnHit != null)
            OnHit(health);
    }

    public int GetHitsTaken()
    {
        return hitsTaken;
    }
}
