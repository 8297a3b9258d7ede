/*
 * Drives a physics-based player character. Update polls ground contact and speed, FixedUpdate
 * applies input forces and jumps and derives acceleration, and the collision callbacks handle
 * stepping over low ledges and sticking to platforms. State changes are raised only on
 * transitions, through the walking, landing, jump, momentum and death events that other components
 * such as the sound script subscribe to. Start must run before the update loops, because it caches
 * the Rigidbody, collider half height, time-slow ability and hand objects those loops use.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody)), RequireComponent(typeof(Health))]
public class Player : MonoBehaviour {

	public delegate void EventHandler();
	public event EventHandler OnDeath;
	public event EventHandler OnStartWalking;
	public event EventHandler OnStopWalking;
	public event EventHandler OnJump;
	public event EventHandler OnLand;
	public event EventHandler OnHighMomentumReach;
	public event EventHandler OnMomentumLost;

    private Health health;
    private Rigidbody rb;
    /// <summary>
    /// Half the collider's vertical extent, or 1 without a collider; it sets how far below the
    /// centre the ground probe reaches.
    /// </summary>
    private float halfHeight;
    /// <summary>
    /// Speed captured when time slow starts, restored when it ends.
    /// </summary>
    private float prevSpeed;
    private bool walking;
	private bool grounded;
	private bool highMomentum;
	private bool isDying;
	private TimeSlowAbility timeSlowAbility;
	private Platform onPlatform;
	private SceneSwitcher sceneSwitcher;
    private Vector3 previousVelocity;
    private Vector3 acceleration;
    private MovingHand[] cachedHands;
    [SerializeField] private float movementForce = 10;
	[SerializeField] private ForceMode forceMode = ForceMode.Acceleration;
	[SerializeField] private float jumpSpeed = 7;
    [SerializeField] private float movementScaleInSlowMotion = 2;
	[SerializeField] private float highMomentumThreshold = 12;
	[SerializeField] private bool canDie = true;
	[SerializeField] private float slidingFactor = 0.3f;
	[SerializeField] private float stepHeight = 0.1f;

    private bool canMove = true;

	// Use this for initialization
	void Start ()
	{
		sceneSwitcher = FindObjectOfType<SceneSwitcher>();

	    rb = GetComponent<Rigidbody>();

	    Collider collider = GetComponent<Collider>();
        // Bounds are in world space, so this uses the size at Start and does not follow later
        // scaling.
        halfHeight = collider != null ? collider.bounds.extents.y : 1;
        health = GetComponent<Health>();
		health.OnHealthEmpty += Kill;

		timeSlowAbility = GetComponent<AbilityManager>().GetAbility<TimeSlowAbility>();
	    timeSlowAbility.OnActivated += onTimeSlowActivated;
	    timeSlowAbility.OnDeactivated += onTimeSlowDeactivated;

	    var pauseManager = FindObjectOfType<PauseManager>();
	    pauseManager.OnGamePaused += onGamePaused;

        cachedHands = FindObjectsOfType<MovingHand>();
	}

    private void onTimeSlowActivated(Ability a)
    {
        // Only the magnitude is stored; the direction is taken from the velocity at deactivation.
        prevSpeed = rb.velocity.magnitude;
    }

    private void onTimeSlowDeactivated(Ability a)
    {
        // Restores the old speed along the current direction and adds 5% of the current velocity,
        // e.g. prevSpeed 10 and velocity (0,0,2) give (0,0,10) + (0,0,0.1) = (0,0,10.1); a zero
        // velocity stays zero because its normalized form is zero.
        rb.velocity = prevSpeed * rb.velocity.normalized + 0.05f * rb.velocity;
    }

    private void onGamePaused(bool paused)
    {
        // Disables every script on this object, this one included, so Update and FixedUpdate stop
        // while the event subscription still lets unpausing re-enable them.
        foreach (var comp in GetComponents<MonoBehaviour>())
            comp.enabled = !paused;

        if(paused)
			stopWalk();
    }

	void Update ()
	{
		checkGrounded();
		checkMomentum();

		if (Input.GetButtonDown("Restart"))
			Kill();
	}

	private void checkMomentum ()
	{
		float speed = rb.velocity.magnitude;

		// Each event fires once per crossing of the threshold, not every frame the speed stays
		// above or below it.
		if (highMomentum && speed < highMomentumThreshold)
		{
			highMomentum = false;
			if (OnMomentumLost != null)
				OnMomentumLost();
		}
		else if (!highMomentum && speed >= highMomentumThreshold)
		{
			highMomentum = true;
			if(OnHighMomentumReach != null)
				OnHighMomentumReach();
		}
	}

	#region Movements

	private void checkGrounded()
	{
		Ray groundRay = new Ray(transform.position, -transform.up);
		// With radius 0.75 the sphere's bottom travels halfHeight + 0.14 below the centre, e.g.
		// halfHeight 1 gives a cast distance of 0.39, reaching 0.14 past the collider's bottom.
		bool isGrounded = Physics.SphereCast(groundRay, 0.75f, halfHeight - 0.75f + 0.14f);

        // Raised So There is a little bit of gap To help jumping

        if (isGrounded)
        {
            if (!grounded)
            {
                grounded = true;
                if (OnLand != null)
                    OnLand();
            }
        }
        else
        {
            if (grounded)
            {
                grounded = false;
                // Leaving the ground always ends walking, so footstep sounds stop in the air.
                stopWalk();
            }
        }
	}

	void FixedUpdate()
	{
		move();
		jump();
        calcAcceleration();
    }

	#region Move
	private void move()
	{
        if (!canMove)
            return;

	    float moveHorizontal = Input.GetAxisRaw("Horizontal");
		float moveVertical = Input.GetAxisRaw("Vertical");

		// Normalizing keeps diagonal input as strong as straight input, e.g. (1,0,1) becomes about
		// (0.71,0,0.71) times movementForce; the force is applied along the player's local axes.
		var moveVector = new Vector3(moveHorizontal, 0, moveVertical).normalized * movementForce;

        if (timeSlowAbility.IsActivated())
            moveVector = new Vector3(moveVector.x * movementScaleInSlowMotion, moveVector.y, moveVector.z * movementScaleInSlowMotion);

		rb.AddRelativeForce(moveVector, forceMode);

	    // Hands stop whenever there is no input or the player is airborne, and resume only when
	    // grounded with input.
	    if (moveVector.magnitude == 0 || !grounded)
	    {
	        for (int i = 0; i < cachedHands.Length; i++)
	            if(cachedHands[i] != null)
                    cachedHands[i].Stop();
        }

        if (grounded)
		{
		    if (moveVector.magnitude > 0)
		        for (int i = 0; i < cachedHands.Length; i++)
                    if (cachedHands[i] != null)
                        cachedHands[i].Resume();

            if (moveVector.magnitude > 0 && !walking)
                startWalk();
            else if (moveVector.magnitude == 0 && walking)
            {
                // Apply Slowdown
                rb.velocity = rb.velocity * slidingFactor;

                stopWalk();
            }
		}
	}

	private void stopWalk()
	{
		walking = false;
		if(OnStopWalking != null)
			OnStopWalking();
	}

	private void startWalk()
	{
		walking = true;
		if(OnStartWalking != null)
			OnStartWalking();
	}

	private void jump()
	{
		// GetButton fires while held, and grounded is cleared at once so the jump velocity is not
		// set again until the ground probe reports landing.
		if (Input.GetButton("Jump") && grounded)
		{
			var velocity = rb.velocity;

			rb.velocity = new Vector3(velocity.x, jumpSpeed, velocity.z);
			grounded = false;
			stopWalk();

			if (OnJump != null)
				OnJump();
		}
	}
    #endregion


	#region Public Methods
	public void Kill()
	{
		if(!canDie || isDying)
			return;

	    // Raises the health hit event so hit feedback also plays on death and on a manual restart.
	    health.SendOnHitEvent();


        if (OnDeath != null)
			OnDeath();

		StartCoroutine(die());
	}

	private IEnumerator die()
	{
		// Coroutines run synchronously up to the first yield, so this flag is set before Kill
		// returns and blocks a second call.
		isDying = true;

		sceneSwitcher.ReloadCurrentScene(0f);

		//Detach the camera so that we can see us dying.
		Camera cam = GetComponentInChildren<Camera>();
		// Unparented first so the camera survives the Destroy below.
		cam.transform.SetParent(null);
		cam.GetComponent<MouseLook>().enabled = false;

		//Destroy Player
		Destroy(gameObject);
		yield return 0;
	}

	public bool IsWalking()
	{
		return walking;
	}

	public bool IsGrounded()
	{
		return grounded;
	}

	public bool IsOnPlatform()
	{
		return onPlatform != null;
	}

	public void SetPlatform(Platform platform)
	{
		this.onPlatform = platform;
	}

	public Platform GetPlatform()
	{
		return onPlatform;
	}

    public Vector3 GetAcceleration()
    {
        return acceleration;
    }

    public Vector3 GetPreviousVelocity()
    {
        return previousVelocity;
    }

    void calcAcceleration()
    {
        // Velocity change over one physics step, e.g. going from 0 to 0.1 up with a fixed step of
        // 0.02 gives an acceleration of 5 up.
        acceleration = (rb.velocity - previousVelocity) / Time.fixedDeltaTime;
        previousVelocity = rb.velocity;
    }
	#endregion
	#endregion

    void OnCollisionEnter(Collision col)
    {
        //The first impact normal
        ContactPoint contact = col.contacts[0];
        Vector3 point = contact.point;

        //Calculate the step up vector
        Vector3 stepVectorStart = point + transform.up * stepHeight;
        Ray stepVector = new Ray(stepVectorStart, transform.forward); 
        Debug.DrawRay(stepVector.origin, stepVector.direction * 5, Color.red, 1);

        RaycastHit hit;

        //And now comes the hard part
        //1. We have to determine the wall normals to check whether we can step over them
        float upDotNormal = Vector3.Dot(transform.up, contact.normal.normalized);
        // The dot is the cosine of the angle between up and the contact normal, so only surfaces
        // between 60 and 120 degrees from up, i.e. wall-like ones, qualify for stepping.
        bool canStep =  upDotNormal >= -0.5f && upDotNormal <= 0.5f;
        
        //2. We have to check whether the ray cast has hit something that we don't want to step over
        bool didHit = contact.otherCollider.Raycast(stepVector, out hit, 1);

        if (canStep && !didHit)
        {
            // MovePosition lifts the body by stepHeight during the next physics step rather than
            // teleporting it.
            rb.MovePosition(rb.position + transform.up * stepHeight);
        }
    }

    void OnCollisionStay(Collision col)
    {
        if (!IsGrounded() && col.gameObject.layer == LayerMask.NameToLayer("Platform"))
        {
            // Re-applies the contact impulse while airborne against a Platform layer object and
            // freezes input movement so the player stays attached.
            rb.AddForce(col.impulse, ForceMode.Impulse);
            canMove = false;
        }
    }

    void OnCollisionExit(Collision col)
    {
        // if player exits any collider then he's no more attached, therefore he can move again
        if (!IsGrounded())
            canMove = true;
    }

	private void OnDestroy()
	{
		// The lookups and checks allow for the other objects already being destroyed, as happens
		// during a scene reload.
		var pauseManager = FindObjectOfType<PauseManager>();
		if (pauseManager)
			pauseManager.OnGamePaused -= onGamePaused;

	    if (timeSlowAbility)
	    {
	        timeSlowAbility.OnActivated -= onTimeSlowActivated;
	        timeSlowAbility.OnDeactivated -= onTimeSlowDeactivated;
	    }

	    if (health)
	        health.OnHealthEmpty -= Kill;
	}
}
