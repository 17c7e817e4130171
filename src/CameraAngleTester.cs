/*
 * Editor helper that samples the angle system at this object's position and draws the result. It
 * also previews the result on a CameraManager on the same object, if there is one.
 */
using UnityEngine;

public class CameraAngleTester : MonoBehaviour
{
	public bool alwaysDrawGizmo;

	private CombinedCameraAngleData cache;

	private void OnDrawGizmos()
	{
		if (alwaysDrawGizmo)
		{
			OnDrawGizmosSelected();
		}
	}

	private void OnDrawGizmosSelected()
	{
		// The previous result goes to the manager with each query and is then replaced by its
		// answer.
		cache = CameraAngleManager.Instance.GetCameraAngleDataForPoint(base.transform.position, cache);
		CameraAngleSample.DrawGizmosAroundPoint(base.transform.position, cache.cameraAngleData, base.gameObject.name);
		CameraManager cameraManager = GetComponent<CameraManager>();
		if (cameraManager != null)
		{
			cameraManager.PreviewAngle(cache);
		}
	}
}
