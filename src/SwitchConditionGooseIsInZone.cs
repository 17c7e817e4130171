/*
 * Checks a goose zone: MustBeIn and MustNotBeIn test whether any goose is there, while
 * SwitchUserGooseMustBeIn tests whether the user's own goose is.
 */
using UnityEngine;

public class SwitchConditionGooseIsInZone : MonoBehaviour, ISwitchCondition
{
	public GooseZone gooseZone;
	public enum ConditionType { MustBeIn, MustNotBeIn, SwitchUserGooseMustBeIn }
	public ConditionType conditionType;

	[Header( "debug" )]
	public bool logVerbose;
	public bool IsConditionMet( SwitchUser switchUser )
	{
		if ( logVerbose )
		{
			Debug.Log( "" + this + " goose is in zone?: " + gooseZone.hasGoose.ToString() );
		}

		if ( conditionType == ConditionType.SwitchUserGooseMustBeIn )
		{
			// Without a user goose this logs a warning and falls through to the any-goose checks
			// below.
			if ( switchUser == null || switchUser.goose == null )
			{
				Debug.LogWarning( "" + this + " cannot work without a switch user goose", this );
			}
			else
			{
				return gooseZone.geese.Contains( switchUser.goose );
			}
		}


		if ( conditionType == ConditionType.MustBeIn )
			return gooseZone.hasGoose;
		else
			return !gooseZone.hasGoose;

	}
}
