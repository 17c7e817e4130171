/*
 * After IK, casts a ray down from above a foot, tilts the foot to the ground normal and lifts it
 * onto the ground. This is skipped while the goose's poser is active.
 */
using UnityEngine;

public class SimpleGrounder : MonoBehaviour, IPostIKUpdatable
{
	public LayerMask layerMask;
	public float rayCastOffset;
	public float rayCastLength;
	RaycastHit hit;
	public float maxRotation;
	public float maxTranslation;
	public bool rotateFoot;
	public bool translateFoot;
	[HideInInspector]
	Goose goose;

	void Awake()
	{
		goose = GetComponentInParent<Goose>();
	}

	public void PostIKUpdate()
	{
		if(goose.goosePoser.poserActive)
			return;

		Vector3 position = transform.position;
		Vector3 origin = position;
		origin.y += rayCastOffset;
		if(Physics.Raycast(origin, Vector3.down, out hit, rayCastLength, layerMask, QueryTriggerInteraction.Ignore))
		{
			Vector3 normal = hit.normal;

			if(rotateFoot)
			{
				Quaternion normalToTransform = Quaternion.FromToRotation(Vector3.up, normal);
				float angle = Quaternion.Angle(Quaternion.identity, normalToTransform);
				// The foot is tilted only when the slope is under maxRotation degrees; steeper
				// hits leave its rotation alone.
				if(angle < maxRotation)
				{
					transform.rotation = normalToTransform * transform.rotation;
				}
			}

			if(translateFoot)
			{
				// The foot only moves upward, by at most maxTranslation; for example, y 0 with a
				// hit at 0.3 and a max of 0.2 gives 0.2, and a hit below the foot leaves it at 0.
				position.y = Mathf.Clamp(hit.point.y, position.y, position.y + maxTranslation);
				transform.position = position;
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Vector3 origin = transform.position;
		origin.y += rayCastOffset;
		Gizmos.DrawWireSphere(origin, 0.02f);
		Gizmos.DrawLine(origin, origin + Vector3.down * rayCastLength);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(hit.point, 0.02f);
	}
}
