/*
 * Handles the arm-and-torso side of reaching and carrying. Update decides when the walker should
 * pause to pick up the target and eases a Bend animator layer toward the target's height. It also
 * sets the two-handed carry parameters from the held item, then updates reachRotation after this
 * frame's rotation requests. A 0.5-second cooldown after a drop is exposed through
 * isTooSoonAfterDrop.
 */
using UnityEngine;
using UnityEngine.AI;

public class Sleeves
{
    private Brain brain;
    private const string paramCarryingWithTwoHands = "CarryingWithTwoHands";
    private const string paramTwoHandDistance = "TwoHandDistance";
    private const string paramBend = "Bend";
    private float bendAmount = 0;
    private const int bendLayer = 1;
    public SingleFrameValue<Quaternion> reachRotation;
    public Quaternion LastPickUpRotation;
    public float timeOfLastDrop = 0;
    private const float dropCoolDownTime = 0.5f;

    public bool isTooSoonAfterDrop => Time.time < timeOfLastDrop + dropCoolDownTime;

    public void OnDropWithCoolDown()
    {
        timeOfLastDrop = Time.time;
    }

    public Sleeves(Brain useThisBrain)
    {
        brain = useThisBrain;
        reachRotation = new SingleFrameValue<Quaternion>();
    }

    public void SetPutAwayRotation(Quaternion rotation)
    {
        // Ignored while pausing after a pick-up, because Update then requests LastPickUpRotation
        // instead.
        if (!brain.body.pony.pausingAfterPickUp)
        {
            reachRotation.request(rotation);
        }
    }

    /// <summary>
    /// All distances are horizontal. Nothing is reached while the target is unseen or while
    /// movement is locked or was just locked.
    /// </summary>
    bool ShouldIReachFromHere()
    {
        Vector3 toTargetPosition = brain.target.transform.position - brain.transform.transform.position;
        toTargetPosition.y = 0;
        float distanceToTarget = toTargetPosition.magnitude;

        if (brain.knows.canSeeTarget &&
            brain.body.pony.movementLocked == false &&
            brain.body.pony.wasLocked == false)
        {
            if (distanceToTarget < 0.6f)
            {
                return true;
            }
            // A partial path may never get any closer, so 0.9 units counts as close enough.
            if (distanceToTarget < 0.9f && brain.agent.pathStatus == NavMeshPathStatus.PathPartial)
            {
                return true;
            }
            if (brain.agent.enabled == false)
            {
                return false;
            }

            if (brain.agent.pathPending)
            {
                return false;
            }

            // Example: a target 0.8 away in a straight line with 1.5 left along the path means the
            // path detours, so the character reaches now rather than walking around.
            if (brain.body.pony.remainingDistance < 0.1f || (distanceToTarget < 0.9f && brain.body.pony.remainingDistance > 0.9f))
            {
                //is about to stop walking
                return true;
            }
        }
        return false;
    }

    public void Update()
    {
        float targetBend = 0;

        if (brain.reaching && brain.target)
        {
            Vector3 toTargetPosition = brain.target.transform.position - brain.transform.transform.position;
            toTargetPosition.y = 0;
            float distanceToTarget = toTargetPosition.magnitude;

            // Urgent actions skip the pick-up pause.
            if (brain.does.isUrgent == false && ShouldIReachFromHere())
            {
                brain.body.pony.PauseToPickUp();
            }

            if (brain.knows.canSeeTarget &&
                distanceToTarget < 0.4f &&
                brain.body.pony.lateralVelocity.magnitude < 0.22f &&
                brain.agent.enabled &&
                brain.body.pony.remainingDistance < 0.5f)
            {
                // A target below the hand gives a full bend, and one within 0.1 vertically holds
                // the current bend. One more than 0.1 above leaves the bend at 0, so the torso
                // straightens.
                float deltaY = (brain.target.transform.position.y - brain.leftHand.transform.position.y);
                if (deltaY < 0f)
                {
                    targetBend = 1;
                }
                if (Mathf.Abs(deltaY) < 0.1f)
                {
                    targetBend = bendAmount;
                }
            }

            if (brain.body.pony.pausingAfterPickUp)
            {
                reachRotation.request(LastPickUpRotation);
            }
        }

        // At 0.3 per second, going from no bend to a full bend takes about 3.3 seconds.
        bendAmount = Mathf.MoveTowards(bendAmount, targetBend, 0.3f * Time.deltaTime);

        // The bend pose is scrubbed by normalized time and faded in by layer weight, and both
        // equal bendAmount.
        brain.myAnimator.Play(paramBend, bendLayer, bendAmount);
        brain.myAnimator.SetLayerWeight(bendLayer, bendAmount);

        // A positive twoHandDistance on the held item marks a two-handed carry.
        bool holdingWithTwoHands = brain.holder.holding && brain.holder.holding.twoHandDistance > 0;
        brain.myAnimator.SetBool(paramCarryingWithTwoHands, holdingWithTwoHands);
        if (holdingWithTwoHands)
        {
            // Scaled by the person's own factor before it reaches the animator.
            float useTwoHandedDistance = brain.holder.holding.twoHandDistance * brain.specificPerson.twoHandedDistanceScalar;
            brain.myAnimator.SetFloat(paramTwoHandDistance, useTwoHandedDistance);
        }

        // Runs after all of this frame's requests above.
        reachRotation.Update();
    }
}
