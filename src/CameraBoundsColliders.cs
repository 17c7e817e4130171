/*
 * Runs in edit and play mode, adding every child collider, inactive ones included, to the shared
 * CameraBounds list while enabled. It removes them again when disabled.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CameraBoundsColliders : MonoBehaviour
{
	public void OnEnable()
	{
		Collider[] componentsInChildren = GetComponentsInChildren<Collider>(includeInactive: true);
		CameraBounds.colliders.AddRange(componentsInChildren);
	}

	public void OnDisable()
	{
		// Children are looked up again here, not remembered from OnEnable.
		Collider[] componentsInChildren = GetComponentsInChildren<Collider>(includeInactive: true);
		foreach (Collider item in componentsInChildren)
		{
			CameraBounds.colliders.Remove(item);
		}
	}
}
