/*
 * Passes when a prop is in a prop zone's list; a registered name, when given, replaces the
 * inspector-assigned zone at Start.
 */
using UnityEngine;

public class SwitchConditionPropIsInZone : MonoBehaviour, ISwitchCondition
{
	public PropReference propReference;
	public PropZone propZone;
	[ManagedReferenceName]
	public string propZoneReferenceName; 
	void Start()
	{
		propReference.Initialize();
		if ( ! string.IsNullOrEmpty( propZoneReferenceName ) )
			propZone = GameCollections.GetRegisteredObject<PropZone>( propZoneReferenceName );
	}

	public bool IsConditionMet( SwitchUser switchUser )
	{
		return propZone.props.Contains( propReference.prop );
	}
}
