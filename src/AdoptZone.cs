/*
 * Ties one referenced prop to its owner's brain while the prop is inside the sibling PropZone.
 * When the prop enters, the owner's knowledge of it is marked as belonging to this adopt zone.
 * When it leaves, that knowledge is set not to be tidied.
 */
using UnityEngine;

[RequireComponent(typeof(PropZone))]
public class AdoptZone : MonoBehaviour {
	public Folk Owner;
	private Brain brain;
	public PropHomeReference propHomeReference;
	[HideInInspector]
	public PropZone propZone;
	public PropReference propReference;
	
	public KnowsProp knowsProp;

	/// <summary>
	/// Owner is resolved to a brain here, so AddProp and RemoveProp depend on Start having run
	/// first.
	/// </summary>
	void Start() {
		this.brain = GameCollections.GetFolk(Owner);
		propZone = GetComponent<PropZone>();

		propZone.onAddProp += AddProp;
		propZone.onRemoveProp += RemoveProp;

		propReference.Initialize();
		propHomeReference.Initialize();
	}

	void AddProp(Prop prop) {
		if (prop != propReference.prop) 
			return;
		// If the brain has no knowledge entry for the prop yet, the knows manager is asked to
		// adopt it.
		knowsProp = brain.knows.GetKnowsProp(prop);
		if (knowsProp == null)
			knowsProp = brain.knows.knowsManager.AdoptPropIfNeeded(prop);
		knowsProp.tidyDecisions.SetAsAdoptZoneProp(this);
	}

	void RemoveProp(Prop prop) {
		// Uses the knowsProp stored by an earlier AddProp for the same prop.
		if (prop == propReference.prop) {
			knowsProp.tidyDecisions.tidyRules = KnowsPropTidyRules.dontTidy;
		}
	}
}
