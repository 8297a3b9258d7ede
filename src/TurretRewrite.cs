using UnityEngine;

/// <summary>
/// Activates while the player is within range, faces it and raises OnStartShoot every fire interval;
/// TurretEffects plays the recoil and then calls ShootBullet.
/// </summary>
public class TurretRewrite : MonoBehaviour
{
    public delegate void EventHandler();
    public event EventHandler OnShoot;
    public event EventHandler OnActivate;
    public event EventHandler OnDeactivate;
    public event EventHandler OnStartShoot;
    public event EventHandler OnSelfDestruct;

    [SerializeField] private float range = 20f;
    [SerializeField] private float fireInterval = 1f;
    [SerializeField] private float bulletSpeed = 20f;
    [SerializeField] private Transform muzzle;

    private Player player;
    private BulletPool bulletPool;
    private bool active;
    private bool dead;
    private float fireTimer;

    void Start()
    {
        // Looked up once. Without a Player the turret stays idle, since Update and ShootBullet
        // return while player is null.
        player = FindObjectOfType<Player>();
        bulletPool = FindObjectOfType<BulletPool>();
    }

    void Update()
    {
        if (dead || !player)
            return;

        // The check is inclusive, so a player exactly at range counts as in range.
        bool inRange = Vector3.Distance(transform.position, player.transform.position) <= range;
        if (inRange != active)
        {
            active = inRange;
            // The timer resets on every switch, so the first shot comes a full interval after
            // entering range: 1.5 s with this scene's fireInterval.
            fireTimer = 0f;
            EventHandler handler = active ? OnActivate : OnDeactivate;
            if (handler != null)
                handler();
        }

        if (!active)
            return;

        transform.rotation = Quaternion.LookRotation(player.transform.position - transform.position);

        fireTimer += Time.deltaTime;
        if (fireTimer >= fireInterval)
        {
            // Set to 0 rather than reduced by the interval, so any time past the interval is
            // dropped.
            fireTimer = 0f;
            if (OnStartShoot != null)
                OnStartShoot();
        }
    }

    public void ShootBullet()
    {
        // Checked again because ShootBullet is called from outside Update and may come after
        // SelfDestruct.
        if (dead || !player)
            return;

        Bullet bullet = bulletPool.GetBullet();
        Vector3 direction = (player.transform.position - muzzle.position).normalized;
        bullet.transform.position = muzzle.position;
        bullet.transform.rotation = Quaternion.LookRotation(direction);
        bullet.GetComponent<Rigidbody>().velocity = direction * bulletSpeed;

        if (OnShoot != null)
            OnShoot();
    }

    /// <summary>
    /// Once only: raises OnSelfDestruct, then explodes through the ExplodingObject, or is destroyed.
    /// </summary>
    public void SelfDestruct()
    {
        if (dead)
            return;
        // Set before OnSelfDestruct is raised, so a handler that calls SelfDestruct again returns
        // at once.
        dead = true;

        if (OnSelfDestruct != null)
            OnSelfDestruct();

        ExplodingObject explodingObject = GetComponent<ExplodingObject>();
        if (explodingObject)
            explodingObject.Explode();
        else
            Destroy(gameObject);
    }
}
