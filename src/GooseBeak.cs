/*
 * Chooses what the goose looks at, decides whether something is within reach of the beak, and acts
 * on the beak button. LateUpdate searches for the nearest beak handle or peck switch in front of
 * the goose, then for idle look targets and human heads in set priority tiers, and falls back to
 * aiming along stickAim; the result drives AimIK through a SmoothFollower. It stores the chosen
 * handle or switch, and the next Update measures distance and line of sight to it to set inReach,
 * open the mouth, request a highlight and handle button presses. Update therefore works on the
 * target chosen in the previous LateUpdate.
 */
using Rewired;
using RootMotion.FinalIK;
using UnityEngine;

/* GooseBeak.cs
 * 
 * This component is in charge of most of the beak stuff on the goose.
 * It is in charge of deciding what the goose is looking at,
 * deciding when something is in reach of the beak,
 * and aiming the head up/down/left/right.
 * 
 * It also records what the last thing the goose "looked" at was.
 * 
 * There's a layer mask for raycasts between the beak and the target;
 * the "startAtBeak" boolean flips the direction of that raycast.
 * 
 * Looks at beak handles and peck switches first, then idle look targets
 * and human heads.
 */


[System.Serializable]
public class GooseBeak
{
    /// <summary>
    /// A handle or switch within the look distance of head height is looked at; it counts as in
    /// reach only when it is within the beak distance of holdParent.
    /// </summary>
    public float maxHandleLookDistance = 1.2f;
    public float maxHandleBeakDistance = 0.45f;

    private Goose goose;

    [Header("tunings")]

    public LayerMask beakBlockingLayers;
    /// <summary>
    /// When true, the reach raycast runs from the beak to the target instead of from the target to
    /// the beak.
    /// </summary>
    public bool startAtBeak;

    /// <summary>
    /// Seconds after timeOfLastShoo during which reach is forced off; a shoo at 10 s with a timeout
    /// of 0.5 blocks pecking until 10.5 s.
    /// </summary>
    public float beakTimeOutAfterShoo;

    //vertical range limits for the looking system
    public bool hasVerticalLimit;
    public float maxVerticalLimit;

    [Header("debug")]
    public bool showGizmos;

    /// <summary>
    /// Smooths the aim point and weight; LateUpdate sets its target every frame before updating it.
    /// </summary>
    private SmoothFollower follower;

    /// <summary>
    /// The target chosen in the last LateUpdate; Update reads it to measure reach.
    /// </summary>
    private GameObject targetGameObject;

    private PeckSwitch lookingAtPeckSwitch;
    private BeakHandle lookingAtHandle;
    
    [HideInInspector]
    public bool inReach;

    [HideInInspector]
    public float timeOfLastShoo;
    private bool isBlockedDueToShoo { get => (Time.time < timeOfLastShoo + beakTimeOutAfterShoo);  }

    public void Initialize(Goose goose)
    {
        this.goose = goose;
        follower = new SmoothFollower();
        follower.parent = goose.gameObject;
    }

    //refers to whether the goose can actually do a pecking action in the update, depending on look targets + beaks
    public void Update()
    {
        // Recomputed from false each frame; only a looked-at handle or peck switch can set it,
        // never an idle look target or a head.
        inReach = false;

        if (lookingAtPeckSwitch || lookingAtHandle)
        {
            // Measured from holdParent, and the vertical limit is tested before the distance.
            Vector3 fullToTarget = targetGameObject.transform.position - goose.holdParent.transform.position;

            if (!IsInVerticalLimit(fullToTarget))
            {
                //noutin, too high
            }
            else
            {
                if (fullToTarget.magnitude < maxHandleBeakDistance)
                {
                    Vector3 firstPoint = targetGameObject.transform.position;
                    Vector3 secondPoint = goose.holdParent.transform.position;

                    if (startAtBeak)
                    {
                        Vector3 swapper = secondPoint;
                        secondPoint = firstPoint;
                        firstPoint = swapper;
                    }

                    Vector3 direction = secondPoint - firstPoint;
                    
                    // Any collider on beakBlockingLayers along the segment blocks reach; triggers
                    // are ignored.
                    if (!Physics.Raycast(firstPoint, direction, direction.magnitude, beakBlockingLayers, QueryTriggerInteraction.Ignore))
                    {
                        inReach = true;
                    }
                }
            }
        }

        // A recent shoo or a pose that blocks the beak overrides reach even when the target is
        // close and visible.
        if (isBlockedDueToShoo) { inReach = false; }

        if (goose.goosePoser.blockBeak) { inReach = false; }

        //mouth animation
        if (inReach) {goose.gooseEngine.SetFloat(GooseAnimationParameters.mouthOpenness, 1);} 
        else { goose.gooseEngine.SetFloat(GooseAnimationParameters.mouthOpenness, 0); }

        //highlighting interaciable
        if (inReach)
        {
            // LateUpdate leaves at most one of the handle and the switch set, so only one
            // highlight is requested.
            if (lookingAtHandle) { goose.targetHighlighter.RequestHere(lookingAtHandle); }
            else if (lookingAtPeckSwitch) { goose.targetHighlighter.RequestHere(lookingAtPeckSwitch); }
        }

        //input event
        if (goose.player.GetButtonDown(RewiredConsts.Action.Beak) && Time.timeScale > 0f)
        {
            OnButtonDown(inReach, lookingAtHandle, lookingAtPeckSwitch);
        }
        
        if (goose.player.GetButtonUp(RewiredConsts.Action.Beak))
        {
            OnButtonUp();
        }
    }

    //if the beak limits look range vertically, this tells you whether its within the limit
    public bool IsInVerticalLimit(Vector3 fromTo)
    {
        // For example, with a limit of 0.3 a target 0.2 above holdParent passes and one 0.3 above
        // fails.
        if (!hasVerticalLimit) { return true; }
        // This uses a strict less-than against the y offset, so maxVerticalLimit acts as a
        // ceiling on how far above the beak a target may be.
        return fromTo.y < maxVerticalLimit;
    }

    /// <summary>
    /// Compares on the horizontal plane only; within 0.1 units (squared 0.01) the goose counts as
    /// facing the point, because the angle of a near-zero vector is not meaningful.
    /// </summary>
    public bool AmIFacing(Vector3 position, float tolerance)
    {
        Vector3 deltaPosition = position - goose.transform.position;
        deltaPosition.y = 0;
        if (deltaPosition.sqrMagnitude < 0.01f) { return true; }
        return Vector3.Angle(goose.transform.forward, deltaPosition) < tolerance;
    }

    /// <summary>
    /// Nothing is searched while dragging, holding or posing; while carrying, the aim falls back to
    /// the stick.
    /// </summary>
    public void LateUpdate()
    {
        //the follower calculation
        GameObject target = null;
        BeakHandle closestHandle = null;
        PeckSwitch closestPeckSwitch = null;

        if (!goose.dragger.active && !goose.holder.holding && !goose.goosePoser.poserActive)
        {
            var closestWatchDistanceSqr = 0f;

            //distances are measured from the goose's position at head height
            Vector3 headHeightPosition = goose.transform.position;
            headHeightPosition.y = goose.head.transform.position.y;
            
            // The running minimum starts at the squared look distance, and each accepted candidate
            // lowers it, so the loop keeps the nearest one.
            closestWatchDistanceSqr = maxHandleLookDistance * maxHandleLookDistance;

            Vector3 gooseToPosition;

            #region Check for handles, peck switches
            Vector3 closestDeltaPosition;
            foreach (BeakHandle handle in GameCollections.Instance.allBeakHandles)
            {
                // Distant props and handles marked notForGoose are never considered.
                if (handle.prop.isDistant) { continue; }
                if ((handle).notForGoose) { continue; }

                Vector3 handlePos = handle.transform.position;
                gooseToPosition = handlePos - goose.transform.position;

                // Distance is measured from the head-height point, while the under-90-degree
                // facing test uses the vector from the goose's position.
                closestDeltaPosition = handlePos - headHeightPosition;
                var distanceSqr = closestDeltaPosition.sqrMagnitude;
                if (distanceSqr < closestWatchDistanceSqr 
                    && handle.isBeakableByGoose(goose) 
                    && (Vector3.Angle(goose.transform.forward, gooseToPosition) < 90f))
                {
                    closestHandle = handle;
                    closestWatchDistanceSqr = distanceSqr;
                }
            }

            // Switches share the handles' running minimum, so a switch wins only when nearer than
            // the best handle, and it then clears that handle.
            foreach (PeckSwitch peckSwitch in GameCollections.Instance.allBeakablePeckSwitches)
            {
                Vector3 switchPos =  peckSwitch.transform.position;

                gooseToPosition = switchPos - goose.transform.position;

                closestDeltaPosition = switchPos - headHeightPosition;
                var distanceSqr = closestDeltaPosition.sqrMagnitude;
                if (distanceSqr < closestWatchDistanceSqr 
                    && peckSwitch.isActiveAndEnabled 
                    && (Vector3.Angle(goose.transform.forward, gooseToPosition) < 90f))
                {
                    closestHandle = null;
                    closestPeckSwitch = peckSwitch;
                    closestWatchDistanceSqr = distanceSqr;
                }
            }

            if (closestHandle != null) { target = closestHandle.gameObject; }
            else if (closestPeckSwitch != null) { target = closestPeckSwitch.gameObject; }
            #endregion


            

            #region "Normal Gooses"
            // Tiers are tried in order: AboveHuman idle targets, then human heads, then BelowHuman
            // idle targets; a later tier runs only if the earlier ones found nothing.
            if (target == null)
            {
                //still not hit - check for normal priority idle look targets from LD
                closestWatchDistanceSqr = 10000f;
                foreach (GooseIdleLookTarget gooseIdleLookTarget in GameCollections.Instance.allGooseIdleLookTargets)
                {
                    if (gooseIdleLookTarget.notThisGoose == goose) { continue; }
                    if (gooseIdleLookTarget.priority != GooseIdleLookTarget.GooseIdleLookTargetPriorty.AboveHuman) { continue; }
                    var diff = gooseIdleLookTarget.transform.position - headHeightPosition;
                    var distance = diff.sqrMagnitude;

                    // watchDistance is compared with the squared distance as it stands, so a
                    // watchDistance of 4 accepts targets within 2 units.
                    if (gooseIdleLookTarget.isActiveAndEnabled && distance < gooseIdleLookTarget.watchDistance && distance < closestWatchDistanceSqr && AmIFacing(gooseIdleLookTarget.transform.position, 90f))
                    {
                        target = gooseIdleLookTarget.gameObject;
                        closestWatchDistanceSqr = distance;
                    }
                }
            }

            if (target == null)
            {
                //still not hit - check for human heads
                closestWatchDistanceSqr = 4.5f * 4.5f;
                foreach (Brain brain in GameCollections.Instance.allBrains)
                {
                    var diff = brain.transform.position - headHeightPosition;
                    var distance = diff.sqrMagnitude;
                    if (brain.isActiveAndEnabled && distance < closestWatchDistanceSqr)
                    {
                        target = brain.lookTarget;
                        closestWatchDistanceSqr = distance;
                    }
                }
            }

            if (target == null)
            {
                //still not hit - check for idle look targets from LD
                closestWatchDistanceSqr = 10000f;
                foreach (GooseIdleLookTarget gooseIdleLookTarget in GameCollections.Instance.allGooseIdleLookTargets)
                {
                    if (gooseIdleLookTarget.notThisGoose == goose) { continue; }
                    if (gooseIdleLookTarget.priority != GooseIdleLookTarget.GooseIdleLookTargetPriorty.BelowHuman) { continue; }
                    var diff = gooseIdleLookTarget.transform.position - headHeightPosition;
                    var distance = diff.sqrMagnitude;

                    if (gooseIdleLookTarget.isActiveAndEnabled && distance < gooseIdleLookTarget.watchDistance && distance < closestWatchDistanceSqr && AmIFacing(gooseIdleLookTarget.transform.position, 90f))
                    {
                        target = gooseIdleLookTarget.gameObject;
                        closestWatchDistanceSqr = distance;
                    }
                }
            }
            #endregion
        }

        //no target; aim along the stick
        if (!goose.goosePoser.poserActive)
        {
            // With no target, the aim point is stickAim ahead of the head, weighted by stick
            // length, so an idle stick gives weight 0.
            if (target == null)
            {
                follower.setTargetUsingPosition(goose.head.transform.position + goose.stickAim);
                follower.weightAim = goose.stickAim.magnitude;
            }
        }

        // Assigned after the fallback so a found object is tracked directly.
        follower.target = target;

        follower.Update();

        goose.aimIK.solver.IKPosition = follower.pos;
        goose.aimIK.solver.IKPositionWeight = follower.weight;
        // AimIK is switched off entirely while the follower's weight is zero.
        goose.aimIK.enabled = (follower.weight > 0f);

        //reassignments
        goose.isLookingAtItem = target;
        // Kept for the next Update, which checks reach and button presses against these.
        lookingAtHandle = closestHandle;
        lookingAtPeckSwitch = closestPeckSwitch;

        targetGameObject = target;
    }

    private void OnButtonDown(bool inReach, BeakHandle beakHandle, PeckSwitch peckSwitch)
    {
        // While carrying, a press always drops first, whatever is in reach.
        if (goose.dragger.active)
        {
            goose.dragger.Drop();
            RumbleManager.TriggerRumbleRelease(goose.player);
        }
        else if (goose.holder.holding)
        {
            goose.holder.Drop();
            RumbleManager.TriggerRumbleRelease(goose.player);
        }
        else
        {
            if (inReach)
            {
                //pick up the item
                if (beakHandle)
                {
                    // Props that need dragging go to the dragger and all others to the holder; the
                    // sound and animation trigger below play only when something was in reach.
                    if (beakHandle.prop.needsToBeDragged)
                    {
                        goose.dragger.PickUp(beakHandle);
                        RumbleManager.TriggerRumblePickUp(goose.player);
                    }
                    else
                    {
                        goose.holder.PickUp(beakHandle);
                        RumbleManager.TriggerRumblePickUp(goose.player);
                    }
                }

                //switch the lever
                if (peckSwitch)
                {
                    peckSwitch.Peck(goose.switchUser, -1);
                    RumbleManager.TriggerRumblePeck(goose.player);
                }

                goose.gooseSounds.PlayBeakSound();
                goose.gooseEngine.SetTrigger(GooseAnimationParameters.justBeaked);
            }
        }
    }

    private void OnButtonUp()
    {
        // With dropOnButtonUp, releasing the button drops what is carried, so carrying lasts only
        // while the button is held.
        if (goose.dropOnButtonUp) {
            if (goose.dragger.active)
            {
                goose.dragger.Drop();
            }
            else if (goose.holder.holding)
            {
                goose.holder.Drop();
            }
        }
    }

    public void RefreshDragType()
    {
        Debug.Log("refreshing drag type");
        // Moves the current handle from the dragger to the holder or the reverse, without checking
        // reach again.
        if (goose.dragger.active)
        {
            var handle = goose.dragger.handle;
            goose.dragger.Drop();
            goose.holder.PickUp(handle);
        }
        else if (goose.holder.holding)
        {
            var handle = goose.holder.heldHandle;
            goose.holder.Drop();
            goose.dragger.PickUp(handle);
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (!showGizmos) { return; }
        if (follower != null)
        {
             // The sphere's size scales with the follower's weight, so it vanishes when aim is
             // off.
             Gizmos.DrawSphere(follower.pos, follower.weight*0.045f);
        }
    }
}
