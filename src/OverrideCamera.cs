/*
 * Describes a fixed camera view at this object's position and converts it to a
 * CameraManager.Frame, with an optional separate distance when zoomed out.
 */
using UnityEngine;

public class OverrideCamera : MonoBehaviour
{
	public Vector3 angle;

	public float distanceBack;

	[Header("zoom")]
	public bool customZoomedOutDistance;

	public float distanceBackZoomedOut;

	public CameraManager.Frame ToFrame(bool zoomedOut = false)
	{
		CameraManager.Frame result = default(CameraManager.Frame);
		// The center and both target centers share this position, so the frame is centered on the
		// object.
		Vector3 position = (result.center = base.transform.position);
		result.centerOfTargets = position;
		result.centerOfPrimaryTargets = position;
		Vector3 angle = this.angle;
		// Only the parent's yaw is added, as in CameraAngleSample. With no parent, this throws.
		angle.y += base.transform.parent.rotation.eulerAngles.y;
		result.angle = angle;
		result.distanceBack = distanceBack;
		if (zoomedOut && customZoomedOutDistance)
		{
			result.distanceBack = distanceBackZoomedOut;
		}
		return result;
	}
}
