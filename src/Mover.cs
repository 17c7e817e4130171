/*
 * Moves the goose through its rigidbody. Update turns stick input into a target heading and a
 * speed limited by the acceleration of the active GooseTuning; FixedUpdate applies that speed
 * along the goose's forward and turns toward the heading. The tuning starts as walking and is
 * replaced by the movement states through ApplyGooseTuningState. An optional tether limit cuts
 * acceleration when the goose faces toward the tether direction.
 */
using UnityEngine;

[System.Serializable]
public class Mover
{
	[HideInInspector]
	public Goose goose;

	Rigidbody rb;


	public float currentSpeed;

	/// <summary>
	/// Last heading from a stick above 0.1; FixedUpdate only turns toward it while the stick is
	/// still held.
	/// </summary>
	Quaternion rotationTarget;

	[Header("tether")]
	public bool useTetherLimiter = true;

	GooseTuning gooseTuning;

	[HideInInspector]
	public bool hasTetherLimit;

	[HideInInspector]
	public Vector3 tetherDirection;
	
	
	[Header("debug")]
	public bool logVerbose;
	
	public void Initialize(Goose goose)
	{
		this.goose = goose;
		rb = goose.GetComponent<Rigidbody>();
		gooseTuning = goose.tuningData.tuningSet.walking;
	}

    public void ApplyGooseTuningState(GooseTuning gooseTuning)
    {
        this.gooseTuning = gooseTuning;
    }
    
	public void Update()
	{
		Vector3 aim = goose.stickAim; float aimAmount = aim.magnitude; Vector3 facingForward = goose.transform.forward; float dotForwardAim = Vector3.Dot(aim.normalized, facingForward);

        // Only forward-facing aim accelerates: aiming sideways or behind gives 0 and no gain until
        // the goose turns. With no aim it is set to 1.
        float directionFactor = Mathf.Clamp(dotForwardAim, 0f, 1f);

        if (aimAmount > 0.1f)
		{
			rotationTarget = Quaternion.LookRotation(aim);
		}
		else
		{
			directionFactor = 1f;
		}

        float MoveScalar;

        if (useTetherLimiter && hasTetherLimit)
        {
            float angleBetweenDirection = Vector3.Angle(Lateral.LateralVector(tetherDirection), Lateral.LateralVector(facingForward));

            // InverseLerp from 95 to 85 degrees: an angle of 85 or less to the tether gives scalar
            // 0, 95 or more gives 1, and 90 gives 0.5.
            float continousAngle = Mathf.InverseLerp(95, 85, angleBetweenDirection);

            MoveScalar = 1f - Mathf.Clamp(continousAngle, 0f, 1f);
            if (logVerbose)
            {
                Debug.Log(goose + " has tether limit. angle: " + angleBetweenDirection + " Direction match amount: " + continousAngle + " tehter scalar: " + MoveScalar);
            }
        }
        else
        {
            MoveScalar = 1f;
        }

        // Speed heads toward stick amount times max speed, but may fall at most accelerationDown
        // times maxSpeed per second and rise at most accelerationUp times maxSpeed per second,
        // scaled by facing and tether. Example: maxSpeed 4, accelerationUp 2, dt 0.02 and full
        // forward stick raise speed by 0.16 per frame.
        this.currentSpeed = Mathf.Clamp(
            aimAmount * gooseTuning.maxSpeed,
            this.currentSpeed - gooseTuning.accelerationDown * gooseTuning.maxSpeed * Time.deltaTime,
            this.currentSpeed + gooseTuning.accelerationUp * gooseTuning.maxSpeed * Time.deltaTime * directionFactor * MoveScalar
            );

        goose.gooseEvents.CheckBadCorner(aimAmount, dotForwardAim);
		FlapIfFalling();
	}


	public void FixedUpdate()
	{
        

        /// carries on at the same rate of speed
        Vector3 moveVector; Vector3 mainVelocity; Vector3 aim;

		// Horizontal velocity is overwritten with forward times speed while vertical velocity is
		// kept, so gravity and falls still act.
		moveVector = goose.transform.forward * currentSpeed;
        mainVelocity = rb.velocity;
        moveVector.y = rb.velocity.y;

        rb.velocity = moveVector;

        aim = goose.stickAim;
		if (aim.magnitude > 0.1f)
		{
			// The turn rate blends from the stationary to the max-speed rate by SmoothStep on
			// speed over maxSpeed, which clamps above 1.
			float amountInMaxSpeedRelation = currentSpeed / gooseTuning.maxSpeed;

			float turnSpeed = Mathf.SmoothStep(
				gooseTuning.turnSpeedAtStationary,
				gooseTuning.turnSpeedAtMaxSpeed,
				amountInMaxSpeedRelation);

            rb.rotation = Quaternion.RotateTowards(
                goose.transform.rotation, 
                rotationTarget, (turnSpeed * Time.deltaTime));

        }
		else
		{
            Vector3 lateralForward = Lateral.LateralVector(goose.transform.forward);

            // With no stick, a pushed goose can turn toward its lateral velocity; the lerp factor
            // grows with push speed and is clamped at 1.
            if (goose.tuningData.turnWhenPushed)
            {
				Vector3 lateralVelocity = Lateral.LateralVector(mainVelocity);
                float factor = goose.tuningData.multiplayerPushedTurningFactor;
                lateralForward = Vector3.Lerp(lateralForward, lateralVelocity, factor * lateralVelocity.magnitude);
            }

			// Otherwise this levels the goose, turning to its flattened forward at up to 360
			// degrees per second.
			rb.rotation = Quaternion.RotateTowards(
                goose.transform.rotation, 
                Quaternion.LookRotation(lateralForward), 360f *Time.deltaTime
                );
        }
	}

    public bool IsFalling()
    {
        // Falling means moving down faster than 2 units per second.
        return rb.velocity.y < -2f;
    }

    public void FlapIfFalling()
    {
        if (IsFalling())
        {
            // Falling reuses the shooed trigger.
            goose.gooseEngine.SetTrigger(GooseAnimationParameters.justShooed);
        }
    }
}
