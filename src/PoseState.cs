/*
 * Goose state while posed: FixedUpdate eases the kinematic rigidbody into the pose's position and
 * rotation, and Update leaves the pose on a firm stick push. Leaving needs the stick to drop below
 * 0.2 after entering, so a push still held on entry doesn't end the pose at once, then rise above
 * 0.7, and the pose must allow exit.
 */
using UnityEngine;

public class PoseState : IGooseState
{
    public Goose goose;

    bool clearedFlick;
    public PoseState(Goose goose)
	{
        this.goose = goose;
	}

	public Vector3 velocity;

	public void Enter()
	{
        clearedFlick = false;

    }
	
	public void Exit()
	{
	}

	public void Update()
	{
		Vector3 aim = goose.stickAim;
		float aimAmount = aim.magnitude;
		if (aimAmount < 0.2f)
		{
			clearedFlick = true;
		}
		if (aimAmount > 0.7f && clearedFlick && !goose.goosePoser.currentPose.gooseCantExit)
		{
			goose.goosePoser.Deactivate();
			return;
		}
	}
	
	public void FixedUpdate()
	{
		
		// Position eases with a 0.05 s smooth time on the fixed step, with velocity carried across
		// steps; rotation turns at up to 900 degrees per second.
		Vector3 newPos = Vector3.SmoothDamp(goose.transform.position, goose.goosePoser.currentPose.transform.position, ref velocity, 0.05f, Mathf.Infinity, Time.fixedDeltaTime);
        Quaternion newRotation = Quaternion.RotateTowards(goose.transform.rotation, goose.goosePoser.currentPose.transform.rotation, 900 * Time.fixedDeltaTime);

        goose.rb.MovePosition(newPos);
        goose.rb.MoveRotation(newRotation);
        

    }
}
