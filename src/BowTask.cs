/*
 * Keeps a folk's belief about where each bow belongs in step with the duck statue and any goose
 * posing on it. Start resolves references, and Initialize runs on the first Update to fetch the
 * folk's KnowsProp for each bow and for the statue. Each Update then rehomes any bow that is out
 * of place or homed on the ground. If the statue is believed at home but remembered as a mirage, a
 * bow goes to the posing goose's ribbon home when that home is free, else to the ground. If the
 * statue is plainly at home, the bow goes to the statue home when free; otherwise to the ground.
 */
using UnityEngine;

public class BowTask : MonoBehaviour
{
	public PropReference[] bowProps;
	public KnowsProp[] bowKnowsProps;
	public bool[] isAssumedToBeOnDuckBools;
	public PropReference duckStatueProp;
	public PropHomeReference homeOnDuckStatue;
	public PropHomeReference homeOnGround;
	public FolkReference person;
	public GoosePose goosePose;
	bool initialized;
	PropHome homeOnGoose;
	KnowsProp duckStatueKnowsProp;

	[HideInInspector]
	public int priority { get; set; }

	void Start()
	{
		foreach (PropReference bow in bowProps)
		{
			bow.Initialize();
		}
		duckStatueProp.Initialize();
		homeOnDuckStatue.Initialize();
		homeOnGround.Initialize();
		person.Initialize();
		isAssumedToBeOnDuckBools = new bool[2];
	}
	void Initialize()
	{
		bowKnowsProps = new KnowsProp[bowProps.Length];
		for (int i = 0; i < bowProps.Length; i++)
		{
			bowKnowsProps[i] = person.brain.knows.GetKnowsProp(bowProps[i].prop);
		}
		duckStatueKnowsProp = person.brain.knows.GetKnowsProp(duckStatueProp.prop);
		this.initialized = true;
	}
	/// <summary>
	/// A home is full if any bow is assumed pinned to it and not Lost; the bow being placed counts
	/// as well when it is already assumed there.
	/// </summary>
	bool IsAssumedFull(PropHome propHome)
	{
		foreach (KnowsProp knowsProp in bowKnowsProps)
		{
			if (knowsProp.assumedToBeOnPin == propHome && knowsProp.positionState != KnowsProp.PositionState.Lost)
			{
				return true;
			}
		}
		return false;
	}
	bool GooseIsHereAndRememberedHere()
	{
		if (duckStatueKnowsProp.currentHome.disguisedGoose)
		{
			KnowsGoose kg = person.brain.knows.GetKnowsGoose(duckStatueKnowsProp.currentHome.disguisedGoose);
			if (kg.rememberedInThisPose != null && kg.rememberedInThisPose.disguiseLooksLikeThis.propHome == duckStatueKnowsProp.currentHome)
			{
				return true;
			}
		}
		return false;
	}
	void Update()
	{
		if (!this.initialized)
		{
			Initialize();
		}
		foreach (KnowsProp bowKP in bowKnowsProps)
		{
			// A bow already homed on the ground is reconsidered every frame, so it moves to a
			// statue or goose home as soon as one frees up.
			if (bowKP.positionState == KnowsProp.PositionState.OutOfPlace ||
				bowKP.currentHome == homeOnGround.propHome)
			{
				//it has been hoist from its home
				if (duckStatueKnowsProp.positionState == KnowsProp.PositionState.AtHome && duckStatueKnowsProp.isRememberedAsAMirage)
				{
					if (goosePose.currentOccupant && !IsAssumedFull(goosePose.currentOccupant.ribbonHome))
					{
						homeOnGoose = goosePose.currentOccupant.ribbonHome;
						bowKP.ChangeHome(homeOnGoose);
					}
					else
					{
						bowKP.ChangeHome(homeOnGround.propHome);
					}
				}
				else if (duckStatueKnowsProp.positionState == KnowsProp.PositionState.AtHome)
				{
					if (!IsAssumedFull(homeOnDuckStatue.propHome))
					{
						bowKP.ChangeHome(homeOnDuckStatue.propHome);
					}
					else
					{
						bowKP.ChangeHome(homeOnGround.propHome);
					}
				}
				else
				{
					bowKP.ChangeHome(homeOnGround.propHome);
				}
			}
		}
	}
}
