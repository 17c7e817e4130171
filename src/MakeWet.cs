/*
 * Marks a trigger volume as water with a set of effect flags and registers it with each Wettable
 * whose colliders enter or leave, skipping colliders tagged NoFootstep.
 */
using UnityEngine;

public class MakeWet : MonoBehaviour {
	static string ignoreTag = "NoFootstep";

	public bool causeDrips;
	public bool causeSplashes;
	public bool hurtElectronics;
	public bool distressHumans;
	public bool distressHumansFullBody;
	
	public bool isCanal;

	void OnTriggerEnter(Collider col) {
		if (col.CompareTag(ignoreTag)) {
			return;
		}
		// Looks upward from the collider, so any child collider of a wettable object counts.
		var wettable = col.GetComponentInParent<Wettable>();
		if (wettable) {
			wettable.AddVolume(this, col.gameObject);
		}
	}

	void OnTriggerExit(Collider col) {
		if (col.CompareTag(ignoreTag)) {
			return;
		}
		var wettable = col.GetComponentInParent<Wettable>();
		if (wettable) {
			wettable.RemoveVolume(this, col.gameObject);
		}
	}

	/// <summary>
	/// Raises the static event so each subscribed Wettable drops volumes that are no longer active
	/// and enabled.
	/// </summary>
	void OnDisable() {
		if (Wettable.OnMakeWetBecomeInactive != null) {
			Wettable.OnMakeWetBecomeInactive();
		}
	}
}
