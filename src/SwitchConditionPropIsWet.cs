/*
 * Passes when the ticked kindsOfWet have no positive match with the kinds currently on the prop's
 * wettable, matching the single TickedMustNotMatch rule.
 */
using UnityEngine;

public class SwitchConditionPropIsWet : MonoBehaviour, ISwitchCondition
{
	public enum ConditionType { TickedMustNotMatch }

	public PropReference propReference;

	public Wettable.KindsOfWet kindsOfWet;

	public ConditionType conditionType;


	// Start is called before the first frame update
	void Start()
	{
		propReference.Initialize();
	}

	public bool IsConditionMet( SwitchUser switchUser )
	{
		return ! kindsOfWet.HasAnyPositiveMatchesWith( propReference.prop.wettable.kindsOfWet );



	}
}
