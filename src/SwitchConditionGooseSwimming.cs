/*
 * Passes or fails on whether the goose holding a given prop is swimming; MustNotBeSwimming inverts
 * it.
 */
using UnityEngine;

public class SwitchConditionGooseSwimming : MonoBehaviour, ISwitchCondition
{
	public enum ConditionType { MustBeSwimming, MustNotBeSwimming }
	public ConditionType conditionType;

	public PropReference holderProp;

	[Header( "debug" )]
	public bool logVerbose;

	public void Start()
	{
		holderProp.Initialize();
	}

	public bool IsConditionMet( SwitchUser switchUser )
	{
		bool isSwimming = false;
		// An unheld prop, or one held by something that is not a goose, counts as not swimming.
		if ( !holderProp.prop.heldBy || !holderProp.prop.heldBy.goose )
			isSwimming = false;
		else
		{
			isSwimming = holderProp.prop.heldBy.goose.isSwimming;
		}

		if ( logVerbose )
		{
			Debug.Log( "" + this + " goose is swimming?: " + isSwimming.ToString() );
		}

		if ( conditionType == ConditionType.MustBeSwimming )
			return isSwimming;
		else
			return !isSwimming;

	}
}
