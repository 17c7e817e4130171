/*
 * Keeps the camera's view inside a shared set of bound colliders. PutFullViewInBounds casts rays
 * through the midpoints of the screen's four edges onto the plane y = 0. It measures how far each
 * hit lies from the nearest enabled collider and shifts the camera by that offset, for a set
 * number of passes. Start registers this instance with the camera manager and builds the plane.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraBounds : MonoBehaviour
{
	public int iterations;

	private bool hasMovedDueToBounds;

	private Vector3 preBoundsPosition;

	private Vector3 postBoundsPosition;

	public static List<Collider> _colliders;

	private Plane horizontalZero;

	/// <summary>
	/// Created on first access, so any component can add colliders before a CameraBounds exists.
	/// </summary>
	public static List<Collider> colliders
	{
		get
		{
			if (_colliders == null)
			{
				_colliders = new List<Collider>();
			}
			return _colliders;
		}
	}

	public void Start()
	{
		GameManager.instance.cameraManager.cameraBounds = this;
		horizontalZero = new Plane(Vector3.up, Vector3.zero);
	}

	/// <summary>
	/// Returns the nearest point on any enabled collider. A point inside a collider comes back as
	/// itself, giving a zero offset. With no enabled colliders, it returns the world origin.
	/// </summary>
	public Vector3 Sample(Vector3 point)
	{
		Vector3 result = default(Vector3);
		float closestSqrDistance = float.PositiveInfinity;
		foreach (Collider collider in colliders)
		{
			if (collider.enabled)
			{
				Vector3 closestPoint = collider.ClosestPoint(point);
				float sqrMagnitude = (closestPoint - point).sqrMagnitude;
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
	/// The ray origin is shifted by the correction gathered so far, as if the camera had already
	/// moved. Raycast gives enter as the distance along the ray.
	/// </summary>
	private Vector3 GetPointOnHorizontalZero(float x, float y, Camera camera, Vector3 rayOffset)
	{
		Ray ray = camera.ScreenPointToRay(new Vector3(x, y, 0f));
		ray.origin += rayOffset;
		horizontalZero.Raycast(ray, out var enter);
		return ray.GetPoint(enter);
	}

	/// <summary>
	/// Example: a hit at (12, 0, 4) whose nearest bound point is (10, 0, 4) gives offset (2, 0, 0),
	/// so the target and later rays move by (-2, 0, 0).
	/// </summary>
	private Vector3 PutOneCornerInBounds(Vector3 cornerPosition, Vector3 targetPosition, ref Vector3 rayOffset)
	{
		Vector3 offsetFromBounds = cornerPosition - Sample(cornerPosition);
		rayOffset -= offsetFromBounds;
		return targetPosition - offsetFromBounds;
	}

	public Vector3 PutFullViewInBounds(CameraManager cameraManager)
	{
		Vector3 rayOffset = Vector3.zero;
		Camera myCamera = cameraManager.myCamera;
		Vector3 position = cameraManager.transform.position;
		Vector3 boundedPosition = position;
		// Each pass corrects the left, right, bottom and top edge midpoints in turn, each using
		// rays already shifted by earlier corrections. A later edge can undo part of an earlier
		// one, which the next pass revisits. Zero iterations return the position unchanged.
		for (int i = 0; i < iterations; i++)
		{
			boundedPosition = PutOneCornerInBounds(GetPointOnHorizontalZero(0f, myCamera.pixelHeight / 2, myCamera, rayOffset), boundedPosition, ref rayOffset);
			boundedPosition = PutOneCornerInBounds(GetPointOnHorizontalZero(myCamera.pixelWidth, myCamera.pixelHeight / 2, myCamera, rayOffset), boundedPosition, ref rayOffset);
			boundedPosition = PutOneCornerInBounds(GetPointOnHorizontalZero(myCamera.pixelWidth / 2, 0f, myCamera, rayOffset), boundedPosition, ref rayOffset);
			boundedPosition = PutOneCornerInBounds(GetPointOnHorizontalZero(myCamera.pixelWidth / 2, myCamera.pixelHeight, myCamera, rayOffset), boundedPosition, ref rayOffset);
		}
		// Stored only for the magenta line drawn by DrawGizmosSelected.
		if (boundedPosition != position)
		{
			hasMovedDueToBounds = true;
			preBoundsPosition = position;
			postBoundsPosition = boundedPosition;
		}
		else
		{
			hasMovedDueToBounds = false;
		}
		return boundedPosition;
	}

	public void DrawGizmosSelected()
	{
		if (hasMovedDueToBounds)
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(preBoundsPosition, postBoundsPosition);
		}
	}
}
