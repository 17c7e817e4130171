/*
 * Tests whether a named person's brain, or any brain when anyone is set, is inside a brain zone,
 * with MustNotBeIn inverting the result.
 */
using UnityEngine;

public class SwitchConditionBrainIsInZone : MonoBehaviour, ISwitchCondition
{
	public bool anyone = false;
	public FolkReference who;
	public BrainZone brainZone;
	[ManagedReferenceName]
	public string zoneManagedReferenceName;

	public enum ConditionType { MustBeIn, MustNotBeIn }
	public ConditionType conditionType;

	[Header( "debug" )]
	public bool logVerbose;

	void Start()
	{
		who.Initialize();

		// A registered name, when given, replaces the zone assigned in the inspector.
		if ( !string.IsNullOrEmpty( zoneManagedReferenceName ) )
			brainZone = GameCollections.GetRegisteredObject<BrainZone>( zoneManagedReferenceName );
	}

	public bool IsConditionMet( SwitchUser switchUser )
	{
		bool isIn;

		// With anyone set, who is not consulted.
		if ( anyone )
			isIn = brainZone.hasAnyBrain;
		else
			isIn = brainZone.brains.Contains( who.brain );

		if ( logVerbose )
		{
			Debug.Log( "" + this + " person is in zone?: " + isIn.ToString() );
		}
		if ( conditionType == ConditionType.MustBeIn )
			return isIn;
		else
			return !isIn;
	}
}
