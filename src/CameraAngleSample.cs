/*
 * Holds a camera angle authored at a point and turns it into world terms by adding the parent's
 * yaw. Editor gizmos draw the point with a ray along the resulting angle.
 */
using UnityEngine;

public class CameraAngleSample : MonoBehaviour
{
	public CameraAngleData cameraAngleData;

	public CameraAngleData GetTransformedCameraAngleData()
	{
		CameraAngleData result = default(CameraAngleData);
		result.angle = cameraAngleData.angle;
		// Only yaw is rotated: a parent turned 90 degrees about Y adds 90 to angle.y, while pitch
		// and roll stay as authored. With no parent, this throws.
		result.angle.y += base.transform.parent.rotation.eulerAngles.y;
		result.overrideCameraStrength = cameraAngleData.overrideCameraStrength;
		result.zoomLimit = cameraAngleData.zoomLimit;
		result.multiplayerSpread = cameraAngleData.multiplayerSpread;
		return result;
	}

	public static void DrawGizmosAroundPoint(Vector3 point, CameraAngleData angleData, string name = "")
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(point, Vector3.one * 0.2f);
		Gizmos.DrawWireSphere(point, 0.1f);
		GizmoHelper.DrawString(name, point, Color.white);
		Gizmos.color = Color.red;
		// The ray is the forward direction for this Euler angle, 2 units long.
		Gizmos.DrawRay(point, Quaternion.Euler(angleData.angle) * Vector3.forward * 2f);
	}

	private void OnDrawGizmosSelected()
	{
		DrawGizmosAroundPoint(base.transform.position, GetTransformedCameraAngleData(), base.gameObject.name);
		CameraAngleManager.Instance.OnDrawGizmosSelected();
	}
}
