/*
 * Checks who holds a prop, taken from the parent hierarchy or from a reference: anyone, a goose, a
 * human brain, or no one.
 */
using UnityEngine;

public class SwitchConditionIsHeld : MonoBehaviour, ISwitchCondition
{
	public enum HeldType { Anyone, Goose, Human, NoOne }

	public HeldType heldType;

	Prop prop;

	public PropReference propReference;

	public bool useParentProp = true; // use on the props that the switch is attached to


	public bool mustBeHeldBySwitchUser;


	void Start()
	{
		if ( useParentProp )
		{
			prop = GetComponentInParent<Prop>();
		}
		else
		{
			propReference.Initialize();
			prop = propReference.prop;
		}
	}

	public bool IsConditionMet( SwitchUser switchUser )
	{
		// Every type but NoOne fails at once when nothing holds the prop.
		if ( heldType != HeldType.NoOne && prop.heldBy == null )
			return false;

		if ( heldType == HeldType.Goose )
		{
			if ( !prop.heldBy.goose )
				return false;

		}

		if ( heldType == HeldType.Human )
		{
			if ( !prop.heldBy.brain )
				return false;

		}

		if ( heldType == HeldType.NoOne && prop.heldBy != null )
			return false;


		// Matching the switch user applies only to Goose and Human; for example Goose with this
		// flag fails when another goose holds the prop.
		if ( mustBeHeldBySwitchUser && heldType == HeldType.Goose && prop.heldBy.goose != switchUser.goose )
		{
			return false;
		}

		if ( mustBeHeldBySwitchUser && heldType == HeldType.Human && prop.heldBy.brain != switchUser.brain )
		{
			return false;
		}

		return true;
	}
}
