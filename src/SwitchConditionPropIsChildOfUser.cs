/*
 * Passes when a prop is pinned to a home whose parent goose or parent brain is the switch user; a
 * null user logs a warning and fails.
 */
using UnityEngine;

public class SwitchConditionPropIsChildOfUser : MonoBehaviour, ISwitchCondition
{
	public PropReference propReference;
	void Start()
	{
		propReference.Initialize();
	}

	public bool IsConditionMet( SwitchUser switchUser )
	{
		if ( switchUser == null )
		{
			Debug.LogWarning( "" + this + " switch user is null, can't check if attached" );
			return false;
		}

		if ( propReference.prop.isPinnedTo != null )
		{
			if ( ( switchUser.goose != null && switchUser.goose == propReference.prop.isPinnedTo.parentGoose ) || ( switchUser.brain != null && switchUser.brain == propReference.prop.isPinnedTo.parentBrain ) )
			{
				return true;
			}
		}

		return false;
	}


}
