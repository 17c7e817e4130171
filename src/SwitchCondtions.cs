/*
 * Combines every ISwitchCondition component on a switch's object under All or Any rules.
 * Initialize must run first to collect them; disabled components are ignored in both modes.
 */
using UnityEngine;


[System.Serializable]
public class SwitchCondtions
{
	public enum TestRules { All, Any }
	ISwitchCondition[] conditions;
	public TestRules testRules;

	[Header("debug")]
	public bool logVerbose;
	public bool initialized
	{
		get
		{
			return conditions != null;
		}
	}

	public void Initialize( PeckSwitch peckSwitch )
	{
		conditions = peckSwitch.GetComponents<ISwitchCondition>();
	}

	public bool MeetsAllCondtions( SwitchUser switchUser )
	{
		if ( this.conditions == null )
			Debug.LogWarning( "" + this + "has no conditions. It should have them by now" );

		if ( logVerbose )
		{
			Debug.Log( "" + this + " starting tests with rules " + this.testRules );
		}

		// Any returns true at the first enabled condition that passes and false if none does,
		// including when every condition is disabled.
		if ( this.testRules == TestRules.Any )
		{
			foreach ( ISwitchCondition condition in conditions )
			{
				if ( ( condition as MonoBehaviour ).isActiveAndEnabled && condition.IsConditionMet( switchUser ) )
				{
					if ( logVerbose )
					{
						Debug.Log( "" + this + " " + condition + " has passed, so whole test has passed" );
					}
					// we found one condition met, thats all we need for an any ti match
					return true;
				}
			}
			if ( logVerbose )
			{
				Debug.Log( "" + this + " all conditions failed" );
			}
			return false;
		}
		else
		{
			// All fails at the first enabled condition that fails, so with every condition
			// disabled it passes.
			foreach ( ISwitchCondition condition in conditions )
			{
				if ( ( condition as MonoBehaviour ).isActiveAndEnabled )
				{
					if ( !condition.IsConditionMet( switchUser ) )
						return false;
				}
			}


			return true;
		}
	}
}
