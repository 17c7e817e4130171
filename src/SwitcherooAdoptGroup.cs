using UnityEngine;

/// <summary>
/// Lets the owning character adopt props dropped into a zone when they match one of the child
/// homes, by group or by exact prop.
/// </summary>
public class SwitcherooAdoptGroup : MonoBehaviour

{
	public Folk Owner;
	Brain brain = null;

	public PropZone propZone;

	public PropHomeReference fallbackHome;

	[HideInInspector]public PropHome[] homesOfGroup;

	public bool logVerbose;

	void Start()
	{
		brain = GameCollections.GetFolk(Owner);
		propZone.onAddProp += AddHoldable;
		propZone.onRemoveProp += RemoveHoldable;

		fallbackHome.Initialize();
		homesOfGroup = GetComponentsInChildren<PropHome>();
	}

	/// <summary>
	/// A home matches by group only when its group is not none, so ungrouped props never match
	/// every ungrouped home.
	/// </summary>
	static bool IsRelevant(Prop prop, PropHome propHome)
	{
		return (propHome.homeGroup != PropGroup.none && propHome.homeGroup == prop.propGroup) || (propHome.propReference.prop != null && prop == propHome.propReference.prop);
	}

	//add to knows holdable list whatever is relevant

	void AddHoldable(Prop prop)
	{

		if (logVerbose) Debug.Log($"{this} checking for relevancy of prop: {prop}");

		// A prop matching several homes is marked once per home, and the last match wins.
		foreach (PropHome propHome in homesOfGroup)
		{

			if (IsRelevant(prop, propHome))
			{
				if (logVerbose) Debug.Log($"{this} has a new relevant prop: {prop}");

				// A prop the brain does not yet know is adopted first, so knowsProp is non-null
				// before it is marked.
				KnowsProp knowsProp = brain.knows.GetKnowsProp(prop);
				if (knowsProp == null)
				{

					knowsProp = brain.knows.knowsManager.AdoptPropIfNeeded(prop);
				}

				knowsProp.tidyDecisions.SetAsSwitcherooZoneProp(this, propHome);
			}
		}
	}

	void RemoveHoldable(Prop prop)
	{
	}

}
