/*
 * Clamps a position to a set of fence colliders, chosen by fenceMode. The colliders are treated
 * either as one combined allowed area or as areas the point is pushed into one after another.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraFence
{
	public enum FenceMode
	{
		Intersection,
		Union
	}

	public Collider[] cameraFenceColliders;

	public FenceMode fenceMode;

	public Vector3 GetClosestAllowedPoint(Vector3 samplePosition)
	{
		if (fenceMode == FenceMode.Intersection)
		{
			return GetClosestPointIntersection(samplePosition);
		}
		return GetClosestPointUnion(samplePosition);
	}

	/// <summary>
	/// The nearest point on any enabled collider wins, and a point already inside one is returned
	/// as is. With none enabled, the origin comes back.
	/// </summary>
	private Vector3 GetClosestPointUnion(Vector3 samplePosition)
	{
		Vector3 result = default(Vector3);
		float closestSqrDistance = float.PositiveInfinity;
		foreach (Collider collider in cameraFenceColliders)
		{
			if (collider.enabled)
			{
				Vector3 closestPoint = collider.ClosestPoint(samplePosition);
				float sqrMagnitude = (closestPoint - samplePosition).sqrMagnitude;
				if (sqrMagnitude < closestSqrDistance)
				{
					result = closestPoint;
					closestSqrDistance = sqrMagnitude;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Clamps into each collider in array order, feeding each result to the next. The result lies
	/// on or in the last collider, and later clamps can move it out of earlier ones.
	/// </summary>
	private Vector3 GetClosestPointIntersection(Vector3 samplePosition)
	{
		Vector3 clampedPoint = samplePosition;
		foreach (Collider collider in cameraFenceColliders)
		{
			clampedPoint = collider.ClosestPoint(clampedPoint);
		}
		return clampedPoint;
	}

	public void DrawGizmos()
	{
	}
}
