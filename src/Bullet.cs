using UnityEngine;

/// <summary>
/// Damages the Health it hits, if any, and tells the pool through OnHitSomething.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Bullet : MonoBehaviour
{
    public delegate void EventHandler(Bullet bullet);
    public event EventHandler OnHitSomething;

    [SerializeField] private float damage = 10f;
    [SerializeField] private float lifetime = 3f;

    public float GetLifetime()
    {
        return lifetime;
    }

    void OnCollisionEnter(Collision c)
    {
        Health health = c.gameObject.GetComponent<Health>();
        if (health)
            health.TakeDamage(damage);

        if (OnHitSomething != null)
            OnHitSomething(this);
    }
}
