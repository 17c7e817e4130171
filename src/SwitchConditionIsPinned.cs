/*
 * Passes when a prop is pinned to the given home, or to any home when no specific home is set.
 */
using UnityEngine;

public class SwitchConditionIsPinned : MonoBehaviour, ISwitchCondition
{
	public PropReference prop;

	[Header("leave blank for any home")]
	public PropHomeReference specificHome;
	void Start()
	{
		prop.Initialize();
		specificHome.Initialize();
	}

	public bool IsConditionMet( SwitchUser switchUser )
	{
		if ( specificHome.propHome ) 
			return prop.prop.isPinnedTo == specificHome.propHome;
		else
			return prop.prop.isPinnedTo != null;
	}
}
