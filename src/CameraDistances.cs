/*
 * Tracks how far the camera sits behind its target frame and moves the clip planes with it. The
 * constructor records the starting clip planes and distance. Update shifts both planes by however
 * much that distance has changed and sets the global shadow distance to the far plane.
 * SetFocalArea fills a focus range from the near plane to the farther of the ground distances at
 * the bottom-left corner and the screen center.
 */
using UnityEngine;

public class CameraDistances
{
	public CameraManager cameraManager;

	public float focusAreaMin;

	public float focusAreaMax;

	public float currentNearPlane;

	public float currentFarPlane;

	private float originalDistanceToTargetFrame;

	private float originalNearPlane;

	private float originalFarPlane;

	public CameraDistances(CameraManager cameraManager)
	{
		this.cameraManager = cameraManager;
		originalNearPlane = cameraManager.myCamera.nearClipPlane;
		originalFarPlane = cameraManager.myCamera.farClipPlane;
		// Negated so a camera placed at negative local z gives a positive distance.
		originalDistanceToTargetFrame = 0f - cameraManager.myCamera.transform.localPosition.z;
	}

	private void AddFocus(Vector3 cameraPosition, Transform newObject)
	{
		float objectDistance = Vector3.Distance(cameraPosition, newObject.position);
		focusAreaMin = Mathf.Min(objectDistance, focusAreaMin);
		focusAreaMax = Mathf.Max(objectDistance, focusAreaMax);
	}

	/// <summary>
	/// Uses currentNearPlane, so Update should run first for the near end to be current.
	/// </summary>
	public void SetFocalArea()
	{
		_ = cameraManager.myCamera.transform.position;
		_ = cameraManager.targetFrame.center + cameraManager.transform.TransformVector(cameraManager.myCamera.transform.localPosition);
		float bottomCornerDistance = DistanceAtBottomCorners();
		focusAreaMin = currentNearPlane;
		focusAreaMax = bottomCornerDistance;
		focusAreaMax = Mathf.Max(bottomCornerDistance, DistanceAtCenter());
	}

	private float DistanceAtScreenPoint(float x, float y)
	{
		Plane plane = new Plane(Vector3.up, cameraManager.transform.position);
		Ray ray = cameraManager.myCamera.ScreenPointToRay(new Vector3(x, y, 0f));
		// The plane is level through the manager's position. If the ray points away from it, enter
		// is negative; if the ray is parallel, enter is 0.
		plane.Raycast(ray, out var enter);
		return enter;
	}

	private float DistanceAtBottomCorners()
	{
		return DistanceAtScreenPoint(0f, 0f);
	}

	private float DistanceAtCenter()
	{
		return DistanceAtScreenPoint(cameraManager.myCamera.pixelWidth / 2, cameraManager.myCamera.pixelHeight / 2);
	}

	public void Update()
	{
		float distanceToTargetFrame = 0f - cameraManager.myCamera.transform.localPosition.z;
		// Each plane keeps its original gap from the frame. Started at distance 10 with near 0.3
		// and far 100, moving to distance 15 gives near 5.3 and far 105. Both planes are floored
		// at 0.01.
		currentNearPlane = Mathf.Max(0.01f, distanceToTargetFrame + (originalNearPlane - originalDistanceToTargetFrame));
		currentFarPlane = Mathf.Max(0.01f, distanceToTargetFrame + (originalFarPlane - originalDistanceToTargetFrame));
		cameraManager.myCamera.nearClipPlane = currentNearPlane;
		cameraManager.myCamera.farClipPlane = currentFarPlane;
		QualitySettings.shadowDistance = currentFarPlane;
	}
}
