using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// High-priority task that runs whenever none of the known glasses are pinned to the head home.
/// </summary>
public class GlassesTask : MonoBehaviour, ICustomTask
{
	public FolkReference person;
	private PropGroup glassesPropGroup;
	bool initialized;
	public PropHomeReference glassesHomeOnHead;
	public PropReference defaultGlassesProp;
	List<KnowsProp> allGlassesKnowsProps;
	public JobReference feelOnGroundJob;
	public float distanceIwillWalkForGlasses;
	const string paramBlindWalking = "BlindWalking";
	public KnowsProp lastGlasses;
	public FollowThroughState lastFollowthroughState;
	[HideInInspector]
	public int priority { get; set; }

	public bool AreGlassesOnHead()
	{
		foreach (KnowsProp kp in allGlassesKnowsProps)
		{
			if (kp.prop.isPinnedTo == glassesHomeOnHead.propHome)
			{
				return true;
			}
		}
		return false;
	}
	void Start()
	{
		person.Initialize();
		glassesPropGroup = PropGroup.glasses;
		feelOnGroundJob.Initialize();
		defaultGlassesProp.Initialize();
		allGlassesKnowsProps = new List<KnowsProp>();
		glassesHomeOnHead.Initialize();
	}
	/// <summary>
	/// Adopts every glasses prop; newly adopted ones are told their home is the head, and all are
	/// kept out of ordinary tidying.
	/// </summary>
	void Initialize()
	{
		//get glasses prop group
		foreach (Prop prop in GameCollections.Instance.allProps)
		{
			if (prop.propGroup == PropGroup.glasses)
			{
				bool tf;
				KnowsProp kp = person.brain.knows.knowsManager.AdoptPropIfNeeded(prop, out tf);
				// Every pair shares the default glasses ideal so any of them satisfies the person.
				kp.customIdeal = defaultGlassesProp.prop.ideal;
				if (tf)
				{
					kp.ChangeHome(glassesHomeOnHead.propHome);
				}
				kp.tidyDecisions.tidyRules = KnowsPropTidyRules.dontTidy;
				allGlassesKnowsProps.Add(kp);
			}
		}
		TaskState.AddTask(person.brain, this, TaskState.TaskPriority.High);
		initialized = true;
	}
	public void Update()
	{
		if (!initialized)
		{
			Initialize();
		}
	}
	public bool IsDesired(Brain brain)
	{
		return !AreGlassesOnHead();
	}
	public void Exit(Brain brain)
	{
		brain.myAnimator.SetBool(paramBlindWalking, false);
	}
	public void DoTask(Brain brain, out FollowThroughState followThroughState)
	{
		brain.myAnimator.SetBool(paramBlindWalking, true);
		followThroughState = FollowThroughState.NotStarted;
		bool found = false;
		KnowsProp kp = null;
		// Squared so it compares directly with AssumedDistanceSqr; walking 3 units gives 9.
		float distCalc = distanceIwillWalkForGlasses * distanceIwillWalkForGlasses;
		bool itsOnHead = false;
		//find the closest one
		foreach (KnowsProp glassesKP in allGlassesKnowsProps)
		{
			//noting that given the problem of ties, what order you go through the list matters
			if (glassesKP.prop.isPinnedTo == glassesHomeOnHead.propHome)
			{
				//the goose somehow put the glasses back on you
				distCalc = 0;
				found = true;
				kp = glassesKP;
				itsOnHead = true;
			}
			else
			{
				if (brain.holder.holding == glassesKP.prop)
				{ //you picked some up while blindwalk was happening
					distCalc = 0;
					found = true;
					kp = glassesKP;
				}
				else
				{
					// Unavailable glasses are skipped, so if every pair is unavailable the person
					// feels on the ground.
					if (glassesKP.unavailable)
					{
						continue;
					}
					float temp = glassesKP.AssumedDistanceSqr();
					if (temp < distCalc)
					{
						distCalc = temp;
						found = true;
						kp = glassesKP;
						itsOnHead = false;
					}
				}
			}
		}
		//if you have any glasses knowsProp kicking around, put them away
		if (found)
		{
			// 0.25 is 0.5 units squared; beyond that, head IK is suppressed while walking blind.
			if (kp.AssumedDistanceSqr() > 0.25f)
			{
				brain.body.looker.dontIKRightNow.request(true);
			}

			// The head put-away is used only when the previous frame was still in progress and the
			// glasses are already on the head.
			if (lastFollowthroughState == FollowThroughState.InProgress && itsOnHead == true)
			{
				//they're putting on its head
				brain.does.PutAway(kp, out followThroughState, true);
			}
			else
			{
				//they're finding its glasses
				brain.does.PutAway(kp, out followThroughState, false);
				//if your still on the way, you may have forgotten about them!
				brain.imagines.SetIdeal(defaultGlassesProp.prop.ideal);
			}
			lastFollowthroughState = followThroughState;
		}
		else
		{
			//feel around for them
			brain.does.DoPropJob(feelOnGroundJob.job, out followThroughState);
			if (brain.knows.closestKnowsGoose.justHonked)
			{ //you failed your responsibilities to the goose
				brain.brainStates.reactionStartled.isDesired = true;
			}
			// Reset so the next found pair starts with the finding branch.
			lastFollowthroughState = FollowThroughState.NotStarted;
		}
	}
}
