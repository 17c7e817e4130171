/*
 * Disables a GoosePose while this object's rotated localDirection points more than maxAllowedAngle
 * away from globalDirection, but not while the pose has an occupant, and turns it back on once
 * within the angle.
 */
using UnityEngine;

public class Stealthbox : MonoBehaviour 
{
	public Vector3 globalDirection, localDirection;
	public float maxAllowedAngle;
	public GoosePose goosePose;
	
	bool IsBlocked ()
	{
		return Vector3.Angle(globalDirection, transform.TransformDirection(localDirection)) > maxAllowedAngle;
	}
	
	void Update () 
	{
		bool isBlocked = IsBlocked();
		if (goosePose.enabled && isBlocked && !goosePose.currentOccupant)
			goosePose.enabled = false;
		else if (!goosePose.enabled && !isBlocked)
			goosePose.enabled = true;
	}
	
	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawRay (transform.position, globalDirection);
		Gizmos.DrawRay (transform.position, transform.TransformDirection(localDirection));
	}
}
