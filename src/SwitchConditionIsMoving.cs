/*
 * Tracks how fast a transform, or the holder of a prop, is moving; each frame Update smooths the
 * measured speed and stores whether it exceeds minSpeed, and IsConditionMet only returns that
 * stored flag.
 */
using UnityEngine;

public class SwitchConditionIsMoving : MonoBehaviour, ISwitchCondition
{
	[Header( "Objects" )]
	public Transform transform;
	public bool useHolder;
	public PropReference holderProp;

	[Header( "Tunings" )]
	public float minSpeed;
	public float smoothTime;

	[Header( "Debug" )]
	public bool logVerbose;

	bool isFastEnough;

	Vector3 previousPosition;

	float velocity;
	float dampVelocity;
	public bool IsConditionMet( SwitchUser switchUser )
	{
		return isFastEnough;
	}

	// Start is called before the first frame update
	void Start()
	{
		holderProp.Initialize();
		previousPosition = GetTransform().position;
	}

	Transform GetTransform()
	{
		if ( useHolder )
		{
			var prop = holderProp.prop;
			if ( prop.heldBy )
				return prop.heldBy.transform;
			else
				return prop.transform;
		}
		else
		{
			return transform;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Paused frames are skipped, which also avoids dividing by zero.
		if ( Time.deltaTime > 0f )
		{
			var newPosition = GetTransform().position;
			// Moving 0.5 units in 0.02 seconds gives a speed of 25.
			var speed = ( ( newPosition - previousPosition ) / Time.deltaTime ).magnitude;


			// smoothTime sets how quickly the smoothed value follows sudden changes.
			velocity = Mathf.SmoothDamp( velocity, speed, ref dampVelocity, smoothTime );
			isFastEnough = velocity > minSpeed;

			if ( logVerbose )
			{
				Debug.Log( "" + this + " velocity: " + velocity + " fast enough?: " + isFastEnough.ToString() );
			}

			previousPosition = newPosition;
		}
	}
}
