/*
 * Picks where a brain's head looks and feeds a smoothed, brain-local vector to the closest known
 * goose into the animator. SetUsingNearestWatchable takes a focus position in front of the brain
 * first, then the nearest watchable, and clears the look target whenever this class, the job or
 * the reaction forbids IK. Update ticks the single-frame values and refreshes the goose
 * parameters.
 */
using Rewired.Utils.Classes.Data;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using UnityEngine.Profiling;
using Watchables;

public class Looker {

    private Brain brain;
    public SingleFrameValue<Vector3> focusOnPosition;
    public SingleFrameValue<bool> dontIKRightNow;
    private Vector3 distanceToGoose;
    private Vector3 distanceToGooseVel;
    private NavMeshHit aheadHit;
    private static string paramDistanceToGooseX = "DistanceToGooseX";
    private static string paramDistanceToGooseZ = "DistanceToGooseZ";

    public Looker(Brain useThisBrain) {
        brain = useThisBrain;
    }

    private float fractionBetween (float value, float min, float max) {
        return (Mathf.Clamp(value, min, max) - min) / (max - min);
    }

    private Vector3 GetPointAheadOnPath() {
        brain.agent.SamplePathPosition(-1, 1.5f, out aheadHit);
        Vector3 sampled = aheadHit.position;
        sampled.y = brain.head.position.y;
        return sampled;
    }

    public void SetUsingNearestWatchable(SmoothFollower lookFollower) {
        if (dontIKRightNow.value == false && brain.body.jobDoer.dontIKRightNow == false && brain.body.reactionDoer.dontIK == false) {
            if (focusOnPosition.hasValue && brain.senses.IsInFrontOfMe(focusOnPosition.value, 90f)) {
                lookFollower.weightAim = 1f;
                lookFollower.setTargetUsingPosition(focusOnPosition.value);
                return;
            }
            if (brain.knows.nearestWatchable) {
                // fractionBetween maps distance 2.25..2.7 to 0..1, so aim weight is 1 up to 2.25
                // units, 0.5 at 2.475 and 0 from 2.7 on.
                lookFollower.weightAim = 1 - fractionBetween(brain.knows.nearestWatchableDistance, 2.25f, 2.7f);
                lookFollower.target = brain.knows.nearestWatchable;
                return;
            }
        }
        lookFollower.target = null;
    }

    private void SetDistanceToGooseParameters() {
        Vector3 gooseLocDelta;
        // With the goose's location unknown the target is zero, so the parameters ease back toward
        // the centre; with time stopped the damped value is held.
        if (brain.knows.closestKnowsGoose.locationUnknown) {
            gooseLocDelta = Vector3.zero;
        } else {
            gooseLocDelta = brain.transform.InverseTransformDirection(brain.knows.closestKnowsGoose.assumedPosition - brain.cachedPosition);
        }
        if (Time.deltaTime > 0) {
            distanceToGoose = Vector3.SmoothDamp(distanceToGoose, gooseLocDelta, ref distanceToGooseVel, 0.1f);
        }
        brain.myAnimator.SetFloat(paramDistanceToGooseX, distanceToGoose.x);
        brain.myAnimator.SetFloat(paramDistanceToGooseZ, distanceToGoose.z);
    }

    public void Update() {
        focusOnPosition.Update();
        dontIKRightNow.Update();
        SetDistanceToGooseParameters();
    }
    
}
