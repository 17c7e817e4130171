/*
 * Assembles a character's body helpers around one Brain and drives them every frame. Initialize
 * must run first: it stores the brain, initializes grease, builds the jukebox from the brain's
 * animator and hands it to the job, reaction and sitter helpers, then lets an optional personality
 * override set replace jukebox clips. Update ticks the helpers in a fixed order. LateUpdate works
 * out look and left-hand goals through three SmoothFollower objects and copies their eased
 * positions and weights into the brain's aim and limb IK solvers, switching each solver off when
 * its weight is zero and switching aim IK off whenever the mesh is off-screen.
 */
using System;
using UnityEngine;

[Serializable]
public class Body
{
	Brain brain;

	public Grease grease;
	public Jukebox jukebox;
	public JobDoer jobDoer;
	public ReactionDoer reactionDoer;
	public Pony pony;
	public Sleeves sleeves;
	public Looker looker;
	public Brandisher brandisher;
	public RotationDirection rotationDirection;
	public SwitchUser switchUser;
	public Sitter sitter;
	public Footstepper footstepper;

	/// <summary>
	/// Eased goal trackers: lookFollower feeds the aim solver and leftHandFollower feeds the
	/// left-hand effector, while rightHandFollower is only cleared and ticked in this class.
	/// </summary>
	SmoothFollower lookFollower;
	SmoothFollower leftHandFollower;
	SmoothFollower rightHandFollower;

	public ShooReadiness shooReadiness;


	public void Initialize(Brain useThisBrain)
	{
		brain = useThisBrain;
		grease.Initialize(brain);
		jukebox = new Jukebox();
		jukebox.Initialize(brain.myAnimator);
		jobDoer = new JobDoer(brain, jukebox);
		reactionDoer = new ReactionDoer(brain, jukebox);
		pony = new Pony(brain);
		sleeves = new Sleeves(brain);
		looker = new Looker(brain);
		brandisher = new Brandisher(brain);
		rotationDirection = new RotationDirection(brain);
		footstepper = new Footstepper(brain);
		switchUser = new SwitchUser(brain, brain.transform);
		sitter = new Sitter(brain, jukebox);
		// The override set edits the jukebox after it has been initialized, so this step has to
		// come after jukebox.Initialize.
		if(brain.specificPerson.personalityDifferences.animationOverRideSet != null)
		{
			AnimationOverrideSet overSet = brain.specificPerson.personalityDifferences.animationOverRideSet;
			overSet.OverrideJukebox(jukebox);
		}

		lookFollower = new SmoothFollower();
		leftHandFollower = new SmoothFollower();
		rightHandFollower = new SmoothFollower();

		// The look eases in half the hands' ease time (0.2 against 0.4).
		lookFollower.easeTime = 0.2f;
		leftHandFollower.easeTime = 0.4f;
		rightHandFollower.easeTime = 0.4f;

		lookFollower.parent = brain.gameObject;
		leftHandFollower.parent = brain.gameObject;
		rightHandFollower.parent = brain.gameObject;
	}

	/// <summary>
	/// Clamps value into [min, max] and maps it to 0..1; for example (1.0, 0.9, 1.25) gives 0.1 /
	/// 0.35, about 0.286.
	/// </summary>
	float fractionBetween(float value, float min, float max)
	{
		return (Mathf.Clamp(value, min, max) - min) / (max - min);
	}

	/// <summary>
	/// Aims a hand follower at the target with the given weight, but drops the weight to zero when
	/// the target lies more than 100 degrees from normal as seen from the body's cached position.
	/// </summary>
	void UpdateOneIKHand(SmoothFollower follower, float defaultWeight, GameObject target, Vector3 normal)
	{
		follower.weightAim = defaultWeight;
		follower.target = target;

		float angle = Vector3.Angle(normal, target.transform.position - brain.cachedPosition);

		float maxAngles = 100f;
		if(angle > maxAngles)
		{
			follower.weightAim = 0;
		}
	}

	void UpdateIKGoals()
	{
		// Stays at Infinity when there is no target, so every distance test below fails unless a
		// target exists.
		float sqrDistFromTarget = Mathf.Infinity;
		if(brain.target)
		{
			Vector3 delta = brain.target.transform.position - brain.cachedPosition;
			// Height is dropped so the distance is measured on the ground plane only.
			delta.y = 0;
			sqrDistFromTarget = delta.sqrMagnitude;
		}
		
		// Target on self: the left hand reaches at full weight toward the body's left side
		// (negative right), and the look goes to the nearest watchable.
		if(pony.targetOnSelf)
		{
			float defaultWeight = 1;
			UpdateOneIKHand(leftHandFollower, defaultWeight, brain.target, brain.transform.right * -1);
			looker.SetUsingNearestWatchable(lookFollower);
		}
		else if(brain.target != null && brain.target != brain.holder.holding && brain.reaching && (brain.knows.targetIsInFrontOfMe || sqrDistFromTarget < 0.1f * 0.1f) && (brain.knows.canSeeTarget || sqrDistFromTarget < 0.25f))
		{
			// This branch needs a target that isn't already held, the brain reaching, the target
			// in front or within 0.1 horizontally, and the target visible or within 0.5 (0.25 is a
			// squared value); the look follows the target unless IK is suppressed.
			if(looker.dontIKRightNow.value)
			{
				lookFollower.weightAim = 0;
				lookFollower.target = null;
			}
			else
			{
				lookFollower.weightAim = 1;
				lookFollower.target = brain.target;
			}

			float dist = Mathf.Sqrt(sqrDistFromTarget);
			float defaultWeight;
			// The hand weight is 1 when movement is locked, auto-rotation isn't, and the target is
			// within 0.9. When urgent, it fades from 1 at 0.9 to 0 at 1.25 (at 1.0 it is about
			// 0.71). Otherwise it is 0.
			if(pony.movementLocked && !pony.autoRotationLocked && sqrDistFromTarget < 0.9f * 0.9f)
				defaultWeight = 1;
			else if(brain.does.isUrgent)
				defaultWeight = 1f - fractionBetween(dist, 0.9f, 1.25f);
			else
				defaultWeight = 0;
			UpdateOneIKHand(leftHandFollower, defaultWeight, brain.target, brain.transform.right * -1);
		}
		else
		{
			// No reach: the look goes to the nearest watchable and both hand targets are cleared.
			looker.SetUsingNearestWatchable(lookFollower);
			leftHandFollower.target = null;
			rightHandFollower.target = null;
		}

		if(lookFollower.target == brain.knows.closestKnowsGoose.goose.gameObject) // if this is really a goose, use their special look point
		{
			lookFollower.target = brain.knows.closestKnowsGoose.goose.lookTarget;
		}

		// The followers are ticked after every target and weight change above, so the solver
		// writes in LateUpdate use this frame's values.
		lookFollower.Update();
		leftHandFollower.Update();
		rightHandFollower.Update();
	}

	public void Update()
	{
		pony.Update();
		sleeves.Update();
		looker.Update();
		grease.Update();
		rotationDirection.Update();
		jobDoer.Update();
		brandisher.Update();
		reactionDoer.Update();
		sitter.Update();
	}

	public void LateUpdate()
	{
		UpdateIKGoals();

		// Aim IK takes the look follower's eased position and weight.
		brain.aimIK.solver.IKPosition = lookFollower.pos;
		brain.aimIK.solver.IKPositionWeight = lookFollower.weight;
		// Off-screen, the aim solver is disabled and the head is turned with LookAt only when the
		// look weight is above 0.5. On-screen, the solver runs only while the weight is non-zero.
		if(!brain.specificPerson.skinnedMeshRenderer.isVisible)
		{
			brain.aimIK.enabled = false;
			if(lookFollower.weight > 0.5)
				brain.head.LookAt(lookFollower.pos);
		}
		else if(lookFollower.weight == 0)
			brain.aimIK.enabled = false;
		else
			brain.aimIK.enabled = true;

		brain.ik.solver.leftHandEffector.position = leftHandFollower.pos;
		brain.ik.solver.leftHandEffector.positionWeight = leftHandFollower.weight;

		if(sleeves.reachRotation.hasValue)
		{
			// Multiplying by the inverse of the first grasper's local rotation makes that grasper
			// face reachRotation rather than the effector itself, so graspers[0] must exist; the
			// rotation weight follows the hand follower.
			brain.ik.solver.leftHandEffector.rotation = sleeves.reachRotation.value * Quaternion.Inverse(brain.holder.graspers[0].transform.localRotation);
			brain.ik.solver.leftHandEffector.rotationWeight = leftHandFollower.weight;
		}
		else
		{
			brain.ik.solver.leftHandEffector.rotationWeight = 0f;
		}

		// The limb solver is off whenever the left hand has no weight.
		if(leftHandFollower.weight == 0)
			brain.ik.enabled = false;
		else
			brain.ik.enabled = true;
	}
}
