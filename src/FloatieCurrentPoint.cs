/*
 * Holds one point of a water current, caching its position snapped to the zone's water level and
 * its push along its forward direction for FloatieZoneCurrents.
 */
using UnityEngine;

public class FloatieCurrentPoint : MonoBehaviour {
	public float force;
	[HideInInspector]public Vector3 cachedPosition;
	[HideInInspector]public Vector3 cachedForce;

	public void UpdateCache(FloatieZone floatieZone) {
		cachedPosition = transform.position;
		cachedPosition.y = floatieZone.GetWaterLevel(cachedPosition);
		cachedForce = transform.forward * force;
		// Dropping the vertical part leaves only sideways push, which is weaker the more the point
		// is tilted.
		cachedForce.y = 0;
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, 0.05f);
		var force = transform.forward * 2;
		force.y = 0;
		Gizmos.DrawRay(transform.position, force);
	}
}
