/*
 * Launches a prop with a force toward a target, once per matching switch state, in LateUpdate. The
 * prop is taken, in order of precedence, from the hand of whoever last did a job, then from a
 * fixed prop, then as the first prop under a home. Before the throw the prop is released from any
 * holder or pin and can be snapped here first. Afterwards the throw listeners run, and a linked
 * switch may be pecked.
 */
using UnityEngine;

public class PropLaunchEffect : MonoBehaviour , ISwitchEffect{
	public JobReference useHeldItemOfPersonDoingThisJob;
	public PropReference specificProp;
	public PropHomeReference usePropInThisHome;
	
	[Header("Throw Parameters")]
	public Transform launchDirectionTarget;
	public bool overrideDirectionWithBrainForwards;
	public Vector3 torque;
	public bool torqueIsRelative;
    public float launchStrengthScalar = 1f;
	public float randomOffsetDistance;
	public bool snapHereFirst;
	public bool snapWithThisRotation;
	
	bool requested;
	
	[Header("Switch Trigger")] 
	public SwitchReference switchTriggerSwitch;
	public PropReference switchTriggerProp;
	public bool triggerSwitchForAnyProp;
	SwitchUser switchUser;
	
	public System.Action<Prop> onThrow;
	
	[Header("Goose Pose")]
	public bool dislodgesPoses;
	
	[Header("debug")]
	public bool logVerbose;
	void Start()
	{
		specificProp.Initialize();
		useHeldItemOfPersonDoingThisJob.Initialize();
		usePropInThisHome.Initialize();
		switchTriggerSwitch.Initialize();
		switchTriggerProp.Initialize();
	}

	private void LateUpdate() {
		// SetState only sets a flag, and firing in LateUpdate means several requests in one frame
		// give a single launch.
		if (requested) {
			Fire();
			requested = false;
		}
	}

	public void Fire() {
		Prop prop = null;
		if(logVerbose) {Debug.Log(this + " attempting to fire!");}
		
		//defaults
		if (useHeldItemOfPersonDoingThisJob.job && useHeldItemOfPersonDoingThisJob.job.lastPerformedBy) {
			if(logVerbose) {Debug.Log(this + "trying to set using job:  " + useHeldItemOfPersonDoingThisJob.job);}
			
			Brain brain = useHeldItemOfPersonDoingThisJob.job.lastPerformedBy;
			prop = brain.holder.holding;
			
			if (prop == null) {
				Debug.LogWarning(this +" "+ brain.folk + " i'm offscreen but missing a prop because i'm not holding anything!");
				return;
			}
			
			// When the holder's mesh is not visible, the prop is first moved to that holder's
			// fallback throw position.
			if (!brain.specificPerson.skinnedMeshRenderer.isVisible) {
				prop.MoveBodiesTogether(prop.rb, brain.fallbackThrowPosition.position);
			}
		} else if (specificProp.prop != null) {
			prop = specificProp.prop;
		}
		else if (usePropInThisHome.propHome) {
			// GetComponentInChildren returns the first Prop found on the home or beneath it.
			prop = usePropInThisHome.propHome.GetComponentInChildren<Prop>();
		}

		//checks
		if (prop == null) {
			Debug.LogWarning("no prop ready for the launcher: " + gameObject.name);
			return;
		}
		
		//dislodges pose of goose that might be holding it
		if (prop.heldBy) {
			prop.heldBy.Drop();
		}
		
		//unpins prop if pinned
		if (prop.isPinnedTo) {
			prop.PutDown();
		}
		
		//snap for better accuracy, also helps if the prop is in a home that isn't logically placed (ie jumped height)
		if (snapHereFirst) {
			if (snapWithThisRotation) {
				prop.MoveBodiesTogether(prop.rb, transform.position, transform.rotation);
			} else {
				prop.MoveBodiesTogether(prop.rb, transform.position);
			}
		}

		Vector3 throwDirection;

		if (overrideDirectionWithBrainForwards) { 
			// This needs a switch user with a brain; that user comes from the most recent
			// SetState.
			throwDirection = switchUser.brain.transform.forward;
		}else {
			Vector3 target = launchDirectionTarget.position; 
			// The target is jittered up to randomOffsetDistance in any direction before
			// normalizing, so the direction is a unit vector and launchStrengthScalar alone sets
			// the force.
			if(randomOffsetDistance > 0) {target += Random.insideUnitSphere * randomOffsetDistance;}
			throwDirection = (target - transform.position).normalized;
		}
		
		// Both velocities are cleared so that the force acts from rest.
		prop.rb.velocity = Vector3.zero;
		prop.rb.angularVelocity = Vector3.zero;
		prop.rb.AddForce(throwDirection * launchStrengthScalar);
		prop.propEvents.OnThrow(throwDirection, this);
		onThrow?.Invoke(prop);
		if(torque.sqrMagnitude > 0) {
			if (torqueIsRelative) {prop.rb.AddRelativeTorque(torque);
			}else{prop.rb.AddTorque(torque);}
		}

		if (triggerSwitchForAnyProp || prop == switchTriggerProp.prop) {
			// The linked switch is pecked with no user.
			switchTriggerSwitch.peckSwitch.Peck(null);
		}
	}

	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int state, SwitchUser switchUser){
		if (PeckSwitch.DoesSpecificStateMatch(specificState, state)) {
			this.switchUser = switchUser;
			requested = true;
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		if(launchDirectionTarget != null)
			Gizmos.DrawWireSphere(launchDirectionTarget.position, 0.05f);
	}
}
