using UnityEngine;

/// <summary>
/// Held at its hand pose until thrown. It flies until it hits something or its flight time is up: a
/// turret it hits self-destructs and an ExplodingObject explodes. Then it flies back to the hand.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Wrench : MonoBehaviour
{
    public delegate void EventHandler();
    public event EventHandler OnComingBack;
    public event EventHandler OnReposition;

    [SerializeField] private float throwSpeed = 30f;
    [SerializeField] private float returnSpeed = 30f;
    [SerializeField] private float maxFlightTime = 1f;

    private Rigidbody rb;
    private Collider wrenchCollider;
    private Transform hand;
    private Vector3 handPosition;
    private Quaternion handRotation;
    private bool held = true;
    private bool comingBack;
    private float flightTime;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        wrenchCollider = GetComponent<Collider>();
        // The hand and hand pose are taken from where the wrench sits at Awake, so it must start
        // as the hand's child.
        hand = transform.parent;
        handPosition = transform.localPosition;
        handRotation = transform.localRotation;
        hold();
    }

    public bool IsHeld()
    {
        return held;
    }

    public void Throw(Vector3 direction)
    {
        held = false;
        comingBack = false;
        flightTime = 0f;
        // Unparented while keeping its world position, so the throw starts from the hand.
        transform.SetParent(null);
        // Only the flying wrench collides; in the hand and on the way back it passes through.
        rb.isKinematic = false;
        wrenchCollider.enabled = true;
        rb.velocity = direction.normalized * throwSpeed;
    }

    void Update()
    {
        if (held)
            return;

        if (!comingBack)
        {
            // Flight time uses scaled time: with timeScale 0.5, the 1 s flight lasts 2 s of real
            // time.
            flightTime += Time.deltaTime;
            if (flightTime >= maxFlightTime)
                comeBack();
            return;
        }

        // The target is recomputed each frame, so the returning wrench follows the hand as it
        // moves.
        Vector3 target = hand.TransformPoint(handPosition);
        transform.position = Vector3.MoveTowards(transform.position, target, returnSpeed * Time.deltaTime);
        // MoveTowards returns the target itself once it is within one step, so exact equality is
        // reached.
        if (transform.position == target)
        {
            hold();
            if (OnReposition != null)
                OnReposition();
        }
    }

    void OnCollisionEnter(Collision c)
    {
        if (held || comingBack)
            return;

        TurretRewrite turret = c.gameObject.GetComponent<TurretRewrite>();
        ExplodingObject explodingObject = c.gameObject.GetComponent<ExplodingObject>();
        if (turret)
            turret.SelfDestruct();
        else if (explodingObject)
            explodingObject.Explode();

        // Any hit ends the flight, whatever it struck.
        comeBack();
    }

    private void comeBack()
    {
        comingBack = true;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        wrenchCollider.enabled = false;
        if (OnComingBack != null)
            OnComingBack();
    }

    private void hold()
    {
        held = true;
        comingBack = false;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        wrenchCollider.enabled = false;
        transform.SetParent(hand);
        transform.localPosition = handPosition;
        transform.localRotation = handRotation;
    }
}
