/*
 * Tracks which Brain components are inside this trigger by passing trigger enter and exit events
 * to a TriggerTracker, which holds the list and raises add and remove callbacks. The tracker is
 * created lazily by the callback getters or in Start, so other components can subscribe from their
 * own Start before this one has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrainZone : MonoBehaviour {
	[Header("read only")]
	public List<Brain> readOnlyBrains;
	TriggerTracker<Brain> triggerTracker;

	public TriggerTracker<Brain>.TriggerChange onAddBrain { get {
			if (triggerTracker == null) {
				triggerTracker = new TriggerTracker<Brain>();
			}
			return triggerTracker.onAdd;
		} set {
			triggerTracker.onAdd = value; 
		}
	}
	public TriggerTracker<Brain>.TriggerChange onRemoveBrain { get {
			if (triggerTracker == null) {
				triggerTracker = new TriggerTracker<Brain>();
			}
			return triggerTracker.onRemove;
		} set {
			triggerTracker.onRemove = value; 
		}
	}

	public List<Brain> brains { get {
			return triggerTracker.components;
		}
	}

	void Start() {
		if (triggerTracker == null) {
			triggerTracker = new TriggerTracker<Brain>();
		}
		readOnlyBrains = brains;
	}

	public bool hasAnyBrain { 
		get {
			return brains.Count > 0;
		}
	}

	void OnTriggerEnter(Collider col) {
		triggerTracker.OnTriggerEnter(col);
	}

	void OnTriggerExit(Collider col) {
		triggerTracker.OnTriggerExit(col);
	}
}
