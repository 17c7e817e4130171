/*
 * Linear nearest-item searches that compare squared distances to a position, with an option to
 * skip disabled components or inactive transforms. Each returns null when the collection is empty
 * or every item is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class Closest {
	public static T GetClosest<T>(T[] components, Vector3 position, bool mustBeEnabled = false) 
		where T : MonoBehaviour
	{
		T closest = null;
		float bestDist = Mathf.Infinity;
		foreach(T t in components)
		{
			if(!mustBeEnabled || t.isActiveAndEnabled)
			{
				float distSqr = (t.transform.position - position).sqrMagnitude;
				// Strict less-than keeps the first of several equally near items.
				if(distSqr < bestDist)
				{
					closest = t;
					bestDist = distSqr;
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// Delegates to the overload with the out distance and discards that distance.
	/// </summary>
	public static T GetClosest<T>(List<T> components, Vector3 position, bool mustBeEnabled = false) 
		where T : MonoBehaviour
	{
		float _;
		return GetClosest<T>(components, position, out _, mustBeEnabled);
	}

	/// Same as other version, but gives distance squared
	public static T GetClosest<T>(List<T> components, Vector3 position, out float distanceSqr, bool mustBeEnabled = false) 
		where T : MonoBehaviour
	{
		T closest = null;
		float bestDist = Mathf.Infinity;
		foreach(T t in components)
		{
			if(!mustBeEnabled || t.isActiveAndEnabled)
			{
				float distSqr = (t.transform.position - position).sqrMagnitude;
				if(distSqr < bestDist)
				{
					closest = t;
					bestDist = distSqr;
				}
			}
		}
		// Squared distance, left at Infinity when nothing qualified; for example, an item 3 units
		// away gives 9.
		distanceSqr  = bestDist;
		return closest;
	}

	public static Transform GetClosest(Transform[] transforms, Vector3 position, bool mustBeEnabled = false)
	{
		Transform closest = null;
		float bestDist = Mathf.Infinity;
		foreach(Transform t in transforms)
		{
			// Transforms have no enabled flag, so activeInHierarchy is checked instead.
			if(!mustBeEnabled || t.gameObject.activeInHierarchy)
			{
				float dist = (t.transform.position - position).sqrMagnitude;
				if(dist < bestDist)
				{
					closest = t;
					bestDist = dist;
				}
			}
		}
		return closest;
	}
}
