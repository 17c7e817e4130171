using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

//Controls whether we are enabling and disabling NMO components on a prop
//because we disable nmos while hel dand when it is being unobstacled, we have to manage and support a number of events
public class PropNMOController {
	public bool hasNMO;

	NavMeshObstacle nmo;
	Prop prop;

	bool held;
	List<Brain> unobstaclers;

	/// <summary>
	/// The getter checks hasNMO first, so a prop without an obstacle reports false and never
	/// touches the null nmo.
	/// </summary>
	public bool NMOenabled {
		get {
			return hasNMO && nmo.enabled;
		}
	}

	public void SetHeld(bool held) {
		this.held = held;
		if (hasNMO && held) {
            nmo.enabled = false;
        }
	}

	public PropNMOController(Prop prop) {
		this.prop = prop;
		nmo = prop.GetComponent<NavMeshObstacle>();
		if (nmo == null) {
			hasNMO = false;
		} else {
			hasNMO = true;
			if (!nmo.carving) {
				Debug.LogWarning("the prop " + prop.gameObject + " has a navMeshObstacle, but it isn't carving");
			}
        }

		unobstaclers = new List<Brain>();
	}

	public bool ShouldEnable() {
		return !held && unobstaclers.Count == 0;
	}

	/// <summary>
	/// The old obstacle is disabled before the swap. The new one keeps whatever enabled state it
	/// already had until Update turns it on.
	/// </summary>
	public void SwapNMO(NavMeshObstacle newNMO) {
		nmo.enabled = false;
		nmo = newNMO;
	}

	/// <summary>
	/// Each call adds one entry, and Remove takes out one entry. Adds and removes must pair up, or
	/// the obstacle stays off. With neverUnobstacle the obstacle stays on, but the brain is still
	/// counted.
	/// </summary>
	public void AddUnobstacler(Brain brain) {
		if (!hasNMO) {
			return;
		}
		unobstaclers.Add(brain);
		if (!prop.neverUnobstacle) {
			nmo.enabled = false;
		}
    }

	public void RemoveUnobstacler(Brain brain) {
		if (!hasNMO) {
			return;
		}
		unobstaclers.Remove(brain);
	}

	public void AddCloseby(Brain closeByBrain) {
	}

	public void RemoveCloseby(Brain closeByBrain) {
	}

	/// <summary>
	/// The check is lateral only, so height is ignored. Within 1.5 units (2.25 squared) of any
	/// brain, the obstacle stays off so it does not carve the navmesh under someone.
	/// </summary>
	bool IsSafeFrom(Brain brain) {
		const float distanceConsideredSafe = 1.5f;
		return Lateral.LateralVector(nmo.transform.TransformPoint(nmo.center) - brain.transform.position).sqrMagnitude > distanceConsideredSafe * distanceConsideredSafe;
	}

	//check the prop's world pos against all brains for their last-known pos
	bool IsSafeToTurnOn() {
		foreach (Brain brain in GameCollections.Instance.allBrains) {
			if (!IsSafeFrom(brain)) {
				return false;
			}
		}

		return true;
	}

	public void Update() {
		// The obstacle is re-enabled only when the prop is not held, no brain is unobstacling it,
		// and every brain is far enough away.
		if (hasNMO && !nmo.enabled && ShouldEnable() && IsSafeToTurnOn()) {
			// Check brain nextOffmeshLink validity
			foreach (Brain brain in GameCollections.Instance.allBrains) {
                // Paths that are about to cross an off-mesh link are reset before carving resumes.
                if (brain.agent.nextOffMeshLinkData.valid) {
					if (brain.logVerbose) {  Debug.Log(brain + " has to have their path reset due to unity nmo bugs"); }

                    //brain must have their path reset FIRST to remove the inexplicable and as-yet unhandled obstacle collision
                    brain.agent.ResetPath();
                }
            }

            //turn the nmo on
			nmo.enabled = true;
		}
	}
}
