using UnityEngine;

/* GooseCameraHelper
 * 
 * This component effectively manages a camera look target for us,
 * which is kept track of here as a "position" state - updated every
 * frame, and public. The position is pushed out in front of the goose
 * along its lateral velocity, and smoothed in multiplayer.
 * 
 * Important to note - this is MANAGER INDEPENDENT; the thing that holds
 * the goose (PlayerManager or other) can pull this position at any time and
 * have it be correct.
 */

[System.Serializable]
public class GooseCameraHelper
{
    public float distance;
    public float dampTime;
    [HideInInspector]
    private Goose goose;

    [HideInInspector]
    private Vector3 dampVelocity;

    [HideInInspector]
    public Vector3 position;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
    }

    //where the camera looks at
    public void LateUpdate()
    {
        // While posing, the camera target snaps to the goose and the damping velocity is left as
        // it was.
        if (goose.goosePoser.poserActive) { position = goose.transform.position; return; }

        //where the camera looks at
         Vector3 localVelocity = Lateral.LateralVector(goose.rb.velocity);
        Vector3 localVelocityForward = localVelocity.normalized;
        // Speed is capped at 3, so the lead is at most 3 times distance. For example, with
        // distance 0.5 the lead is at most 1.5 units.
        float speedMagnitude = Mathf.Clamp(localVelocity.magnitude, 0, 3f);

        Vector3 followPos = goose.transform.position + (localVelocityForward * speedMagnitude * distance);

        //the camera follower transform will be too far away if far away-warped; dont lerp in this case (this avoids twisting camera moves).
        //5f is higher than the normal avg move distance, and should never be reached in normal play.
        float maxCameraFollowTransformMagnitude = 5f;
        // Damping applies only in multiplayer and only when the gap is under 5 units. Larger
        // jumps, such as teleports, snap and reset velocity so the next damp starts from rest.
        if (BaseMultiplayerManager.isMultiplayer && Time.deltaTime > 0f && (position - followPos).sqrMagnitude < maxCameraFollowTransformMagnitude * maxCameraFollowTransformMagnitude)
        {
            position = Vector3.SmoothDamp(position, followPos, ref dampVelocity, dampTime);
        }
        else
        {
            position = followPos;
            dampVelocity = Vector3.zero;
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0.5f, 0, 1);
        Gizmos.DrawWireSphere(position, 0.25f);
    }
}
