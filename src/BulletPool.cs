using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fixed set of bullets spawned in Start and handed out in rotation. No bullets are created
/// afterwards.
/// </summary>
public class BulletPool : MonoBehaviour
{
    #region Editor
    [SerializeField]
    private Bullet bulletPrefab;
    [SerializeField]
    private int poolSize = 100;
    #endregion

    List<Bullet> bullets;
    Dictionary<Bullet, Coroutine> rentals = new Dictionary<Bullet, Coroutine>();

    private void Start()
    {
        // No memory allocation for pool size (test O(n))
        bullets = new List<Bullet>();

        // Spawm Bullets
        for (int i = 0; i < poolSize; i++)
        {
            Bullet b = Instantiate(bulletPrefab);
            b.transform.SetParent(transform);
            b.gameObject.SetActive(false);

            // Subscribe to hit
            b.OnHitSomething += onBulletHitSomething;

            bullets.Add(b);
        }
    }

    public Bullet GetBullet()
    {
        // Moves the oldest bullet to the back. Renting more than poolSize at once reuses a bullet
        // still in flight.
        Bullet bullet = bullets[0];
        bullets.RemoveAt(0);
        bullets.Add(bullet);

        // Disable after X sec. The timer of the bullet's previous rental is stopped first.
        if (rentals.ContainsKey(bullet))
            StopCoroutine(rentals[bullet]);
        rentals[bullet] = StartCoroutine(rentBullet(bullet));

        return bullet;
    }

    public float GetBulletMass()
    {
        // All pooled bullets come from one prefab, so the first one's mass stands for all.
        Bullet bullet = bullets[0];
        return bullet.GetComponent<Rigidbody>().mass;
    }

    IEnumerator rentBullet(Bullet bullet)
    {
        // Setup the bullet
        bullet.gameObject.SetActive(true);
        // Detached so the bullet moves independently of the pool.
        bullet.transform.SetParent(null);

        // Release bullet
        yield return new WaitForSeconds(bullet.GetLifetime());
        returnBullet(bullet);
    }

    void onBulletHitSomething(Bullet bullet)
    {
        returnBullet(bullet);
    }

    void returnBullet(Bullet bullet)
    {
        // Clear velocity
        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        // Clears motion so a reused bullet does not carry over the previous shot.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        // Deactivate bullet and return to the pool
        bullet.transform.SetParent(transform);
        bullet.transform.rotation = Quaternion.identity;
        bullet.gameObject.SetActive(false);
    }
}
