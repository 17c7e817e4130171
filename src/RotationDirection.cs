/*
 * Turns a desired horizontal facing into the animator's RemainingRotation float. Callers set a
 * direction with SetTowards or SetDirection before Update in the same frame. Otherwise Update
 * falls back to the agent's horizontal velocity. Update clears the flag each time, so an explicit
 * request lasts only one frame.
 */
using UnityEngine;

public class RotationDirection
{
    private Brain brain;
    private Vector3 direction;
    private bool setThisFrame = false;
    private const string paramRemainingRotation = "RemainingRotation";

    public RotationDirection(Brain useThisBrain)
    {
        brain = useThisBrain;
    }

    public void SetTowards(Vector3 target)
    {
        SetDirection(target - brain.cachedPosition);
    }

    public void SetDirection(Vector3 newDirection)
    {
        newDirection.y = 0;
        direction = newDirection;
        setThisFrame = true;
    }

    public void Update()
    {
        // Below 0.01 units per second (a squared compare against 0.0001) there is no heading to
        // follow, so the remaining rotation is zeroed.
        if (setThisFrame == false)
        {
            Vector3 velocity = new Vector3(brain.agent.velocity.x, 0, brain.agent.velocity.z);
            float velocityThreshold = 0.01f;
            if (velocity.sqrMagnitude < (velocityThreshold * velocityThreshold))
            {
                brain.myAnimator.SetFloat(paramRemainingRotation, 0);
                return;
            }
            else
            {
                direction = velocity;
                Debug.DrawRay(brain.cachedPosition, direction.normalized, new Color(1f, 0.5f, 1f));
            }
        }
        else
        {
            Debug.DrawRay(brain.cachedPosition + Vector3.up, direction.normalized, new Color(1f, 1f, 0.5f));
        }

        setThisFrame = false;

        Vector3 targetDirection = direction;
        Vector3 forward = brain.transform.forward;
        forward.y = 0;
        float angle = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
        float facingAngle = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
        // Example: a direction along +x gives 90 degrees and facing +z gives 0. DeltaAngle(90, 0)
        // is -90, so 90 is written.
        float delta = Mathf.DeltaAngle(angle, facingAngle);
        brain.myAnimator.SetFloat(paramRemainingRotation, -delta);

    }
}
