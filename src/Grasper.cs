/*
 * Snaps a held prop so its beak handle sits at this grasper, then watches the handle for drift.
 * Position parents the handle's rigidbody to the grasper, asks the prop to move its bodies into
 * place, and records the handle's resulting local pose. RepositionIfNeeded runs Position again
 * whenever that pose differs from the recorded one.
 */
using UnityEngine;

public class Grasper : MonoBehaviour
{
	public Vector3 storedHandleLocalPosition;
	public Quaternion storedHandleLocalRotation;

	public void RepositionIfNeeded(BeakHandle beakHandle)
	{
		if(storedHandleLocalPosition != beakHandle.transform.localPosition
		|| storedHandleLocalRotation != beakHandle.transform.localRotation)
		{
			Debug.LogWarning("Handled Position Changed");
			Position(beakHandle);
		}
	}

	public void Position(BeakHandle beakHandle)
	{
		GameObject handleRb = beakHandle.rb.gameObject;
		GameObject handle = beakHandle.gameObject;
		// The target rotation lines up the handle's prop-relative rotation with the grasper's
		// rotation.
		Quaternion moveTo = transform.rotation * Quaternion.Inverse(beakHandle.rotationLocalToProp);
		float distanceToHandleCtr = (handleRb.transform.position - handle.transform.position).magnitude;
		Vector3 localPosDistanceToHandleCtr = beakHandle.rb.transform.InverseTransformPoint(beakHandle.transform.position);
		// The offset from the grasper to the body center is the handle-to-body distance along the
		// rotated local direction.
		Vector3 rotatedMoveOffset = moveTo * -localPosDistanceToHandleCtr.normalized * distanceToHandleCtr;
		Vector3 targetBodyPosition = transform.position + rotatedMoveOffset;
		handleRb.transform.parent = this.transform;
		beakHandle.prop.MoveBodiesTogether(beakHandle.rb, targetBodyPosition, moveTo); 
		storedHandleLocalPosition = beakHandle.transform.localPosition;
		storedHandleLocalRotation = beakHandle.transform.localRotation;
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, 0.1f);
		Gizmos.DrawWireCube(transform.position, Vector3.one * 0.1f);
	}
}
