/*
 * Produces a smoothed follow point, pos, eased in the parent's local space so the parent's own
 * movement carries it along. Update must be called each frame. A target comes from a one-frame
 * position set by setTargetUsingPosition, or otherwise from the target object. weightAim is reset
 * to -1 after every Update, so callers that want a specific blend must set it again before each
 * call.
 */
using UnityEngine;

public class SmoothFollower
{
    public float weight;
    public float weightAim;
    private float weightVelocity;

    /// <summary>
    /// The position's smoothing time is this value times the current weight. At weight 0.5 it is
    /// 0.15, so a low weight follows faster.
    /// </summary>
    public float easeTime = 0.3f;

    public GameObject parent;
    public GameObject target;

    public Vector3 pos = Vector3.zero;

    private Vector3 localPos = Vector3.zero;
    private Vector3 posVelocity = Vector3.zero;

    Vector3 targetPos; //this is if the target object goes away
    bool usingTargetPos;

    public void setTargetUsingPosition(Vector3 position)
    {
        targetPos = position;
        usingTargetPos = true;
    }

    public void Update()
    {
        Vector3 targetEasePos;

        Vector3 finalTarget = Vector3.zero;
        bool setTarget = false;
        if (usingTargetPos)
        {
            finalTarget = targetPos;
            // The explicit position applies to one Update only and then reverts to the target
            // object.
            usingTargetPos = false;
            setTarget = true;
        }
        else if (target)
        {
            finalTarget = target.transform.position;
            setTarget = true;
        }


        //use the state of aim
        //if starting aim, reset the position of the following target
        if (setTarget)
        {
            // Here -1 means nobody set weightAim this frame. A present target then aims the blend
            // at 1, and an absent one aims it at 0.
            if (weightAim == -1)
            {
                weightAim = 1;

                targetEasePos = parent.transform.InverseTransformPoint(finalTarget);
            }
            else if (weightAim == 0f)
            {
                //no contribution
                targetEasePos = localPos;
            }
            else
            {
                targetEasePos = parent.transform.InverseTransformPoint(finalTarget);
            }
        }
        else
        {
            if (weightAim == -1)
            {
                weightAim = 0;
            }
            targetEasePos = localPos;
        }

        // Skipped while time is paused, leaving weight and localPos unchanged. pos is still
        // recomputed from the parent below.
        if (Time.deltaTime > 0f)
        {
            weight = Mathf.SmoothDamp(weight, weightAim, ref weightVelocity, easeTime);

            // Clamps a tiny residual weight to exactly zero.
            if (weight < 0.000001f)
            {
                weight = 0;
            }

            localPos = Vector3.SmoothDamp(localPos, targetEasePos, ref posVelocity, easeTime * weight);
        }
        pos = parent.transform.TransformPoint(localPos);

        weightAim = -1;
    }
}
