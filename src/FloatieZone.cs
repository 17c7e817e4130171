/*
 * Defines water for floating objects. A trigger tells Floaties whether they are in this zone.
 * Water height comes from a flat level or from a plane through three transforms. Optional current
 * points push rigidbodies sideways. FloatieZoneCurrents caches each point against GetWaterLevel,
 * so the plane is set up in Awake, before the caching in Start.
 */
using System;
using UnityEngine;

[Serializable] public class FloatieZoneCurrents {
	[HideInInspector]public FloatieCurrentPoint[] points;
	public bool liveUpdateCache;
	public bool logVerbose;
	
	[HideInInspector]FloatieZone floatieZone;

	Vector3 gizmoForce;
	Vector3 gizmoOrigin;
	FloatieCurrentPoint gizmoCurrentPoint;

	public void Initialize(FloatieZone floatieZone) {
		this.floatieZone = floatieZone;
		points = floatieZone.GetComponentsInChildren<FloatieCurrentPoint>();
		foreach (var f in points) {
			f.UpdateCache(floatieZone);
		}
	}

	public void ApplyForce(Rigidbody rb, Vector3 point, float waterLevel) {
		if (points.Length == 0) 
			return;
		// With liveUpdateCache on, every point is recached on each call so moved points take
		// effect; otherwise the positions cached in Start are used.
		if (liveUpdateCache) {
			foreach (var f in points) {
				f.UpdateCache(floatieZone);
			}	
		} 
		FloatieCurrentPoint closestPoint = null;
		bool validPoint = false;
		// Chooses the lowest point at or above waterLevel; for example, points at heights 0, 1 and
		// 2 with waterLevel 0.5 choose the point at 1. If no point qualifies, no force is applied.
		foreach (var f in points) {
			if (f.cachedPosition.y >= waterLevel) {
				if(!validPoint || f.cachedPosition.y < closestPoint.cachedPosition.y) {
					validPoint = true;
					closestPoint = f;
				}
			}
		}
		if(logVerbose)
			Debug.Log("closest point is: " + closestPoint);
		if (validPoint) {
			// Adding waterLevel times 128 shifts the phase between bodies at different heights;
			// the 0.4 rate gives a period of about 15.7 seconds (2π / 0.4).
			var waveInput = Time.time * 0.4f + waterLevel*128;
			var waveMagnitude = 20f; // degrees
			// Swings the cached force about the vertical axis by up to 20 degrees either way.
			var newForce = Quaternion.AngleAxis(Mathf.Sin(waveInput) * waveMagnitude, Vector3.up) * closestPoint.cachedForce;
			rb.AddForceAtPosition(newForce, point);
			// Kept only so DrawGizmo can show the last push that was applied.
			gizmoOrigin = point;
			gizmoForce = closestPoint.cachedForce;
			gizmoCurrentPoint = closestPoint;
		}
	}

	public void DrawGizmo() {
		if (gizmoCurrentPoint) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(gizmoOrigin, gizmoOrigin + (gizmoForce*5f));
			Gizmos.DrawWireCube(gizmoCurrentPoint.transform.position, Vector3.one);
		}
	}
}

public class FloatieZone : MonoBehaviour {
	[Header("Flat Water Level")]
	public float waterLevel;
	public bool relativeToMe;

	[Header("Plane Water Level")]
	public Transform planePointA;
	public Transform planePointB;
	public Transform planePointC;
	bool waterLevelUsesPlane;
	Plane waterLevelPlane;

	public bool showWaterPlane;
	FloatieZoneGooseTracker floatieZoneGooseTracker;

	public FloatieZoneCurrents floatieZoneCurrents;

	public TriggerTracker<Floaties> triggerTracker;

	/// <summary>
	/// Casts straight down and subtracts the hit distance. Plane.Raycast reports a negative
	/// distance when the plane is above, so position y 1 with the plane at height 3 gives dist -2,
	/// and the method returns 3.
	/// </summary>
	public float GetWaterLevel(Vector3 position) {
		if (waterLevelUsesPlane) {
			var ray = new Ray(position, Vector3.down);
			float dist;
			waterLevelPlane.Raycast(ray, out dist);
			return position.y - dist;
		}
		// Without a plane, waterLevel is either an absolute height or an offset from this object's
		// height.
		if (relativeToMe) {
			return transform.position.y + waterLevel;
		} else {
			return waterLevel;
		}
	}

	public Plane PlaneFromPlanePoints() {
		Plane p = new Plane();
		p.Set3Points(planePointA.transform.position, planePointB.transform.position, planePointC.transform.position);
		return p;
	}

	void Awake() {
		triggerTracker = new TriggerTracker<Floaties>();
		triggerTracker.onAdd += OnAdd;
		triggerTracker.onRemove += OnRemove;
		// The plane is used only when all three points are set, and it is computed once here, so
		// moving them later does not change GetWaterLevel.
		if (planePointA && planePointB && planePointC) {
			waterLevelUsesPlane = true;
			waterLevelPlane = PlaneFromPlanePoints();
		}
		floatieZoneGooseTracker.Intialize(this);
	}

	void Start() {
		floatieZoneCurrents.Initialize(this);
	}

	void OnTriggerEnter(Collider col) {
		triggerTracker.OnTriggerEnter(col);
		floatieZoneGooseTracker.OnTriggerEnter(col);
	}

	void OnTriggerExit(Collider col) {
		triggerTracker.OnTriggerExit(col);
		floatieZoneGooseTracker.OnTriggerExit(col);
	}

	void OnAdd(Floaties floaties) {
		floaties.SetInFloatieZone(true, this);
	}

	void OnRemove(Floaties floaties) {
		floaties.SetInFloatieZone(false, this);
	}

	/// <summary>
	/// Clears the in-zone flag on each tracked Floaties when the zone is disabled, skipping any
	/// that were destroyed.
	/// </summary>
	void OnDisable() {
		foreach (var floaties in triggerTracker.components) {
			if (floaties != null) {
				floaties.SetInFloatieZone(false, this);
			}
		}
	}

	/// <summary>
	/// Draws a thin 100 by 100 box on the plane at alpha 0.5, centred on the point of the plane
	/// nearest center. The matrix is then reset so later gizmos draw in world space.
	/// </summary>
	static void DrawGizmoPlane(Plane plane, Vector3 center) {
		Gizmos.color = new Color(Gizmos.color.r, Gizmos.color.g, Gizmos.color.b, 0.5f);
		var q = Quaternion.LookRotation(plane.normal);
		Gizmos.matrix = Matrix4x4.TRS(plane.ClosestPointOnPlane(center), q, Vector3.one);
		Gizmos.DrawCube(Vector3.zero, new Vector3(100f, 100f, 0.0001f));
		Gizmos.matrix = Matrix4x4.identity;
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = new Color(0.5f,0f,1f,0.2f);
		Plane plane = new Plane();
		// Works out the plane from the current transforms each time; Plane(up, -h) is the
		// horizontal plane at height h.
		if (planePointA && planePointB && planePointC) {
			plane = PlaneFromPlanePoints();
		} else if (relativeToMe) {
			var h = transform.position.y + waterLevel;
			plane = new Plane(Vector3.up, -h);
		} else {
			plane = new Plane(Vector3.up, -waterLevel);
		}
		if (showWaterPlane)
			DrawGizmoPlane(plane, transform.position);
		if(floatieZoneCurrents != null) {
			floatieZoneCurrents.DrawGizmo();
		}
	}
}
