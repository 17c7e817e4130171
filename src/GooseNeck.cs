/*
 * Turns the crouch input into a neck bend from 0 (up) to 1 (fully bent) and sends it smoothed to
 * the animator's sneak parameter every frame. With the per-player toggle setting on, a press flips
 * the bend fully on or off; otherwise the axis is used directly. Short rays from test points above
 * and below the neck are each graded Allow, Prevent or Regress, merged so the worst wins, and
 * GetResolvedBendAmount uses them to hold or push back the bend instead of moving into obstacles.
 * Initialize must set the layer masks before Update runs.
 */
using UnityEngine;

[System.Serializable]
public class GooseNeck
{
    Goose goose;

    int belowBlockingLayers;
    int aboveBlockingLayers;

    [HideInInspector]
    public float headBobAmount;

    float headBobVelocity;

    const int sneakAction = RewiredConsts.Action.Crouch;

    public enum NeckResolutionOutcome
    {
        Allow,
        Prevent,
        Regress,
    }

    public bool neckIsToggledOn;

    public float upToDownRegressionSpeed = 1;
    public float downToUpRegressionSpeed = 1;

    private float headBelowRayLength = 0.2f;

    public Transform[] aboveTestPoints;
    public Transform[] belowTestPoints;
    public Transform behindTestPoint;

    [Header("Debug")]
    public bool showDebugRays = false;
    public bool allowAllBends = false;

    public enum ToggleMode
    {
        InputDefault,
        AlwaysToggle,
        AlwaysHold,
    }

    RaycastHit headBelowHit;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
        belowBlockingLayers = LayerMask.GetMask("Static", "Prop", "Default", "Static Ignore Raycast");
        aboveBlockingLayers = LayerMask.GetMask("Static", "Default", "Static Ignore Raycast");

    }

    /// <summary>
    /// Severity runs Regress over Prevent over Allow, so folding many checks keeps the worst, and
    /// Allow works as the neutral starting value.
    /// </summary>
    public static NeckResolutionOutcome CombineOutcomes(NeckResolutionOutcome a, NeckResolutionOutcome b)
    {
        if (a == NeckResolutionOutcome.Regress || b == NeckResolutionOutcome.Regress)
        {
            return NeckResolutionOutcome.Regress;
        }
        if (a == NeckResolutionOutcome.Prevent || b == NeckResolutionOutcome.Prevent)
        {
            return NeckResolutionOutcome.Prevent;
        }
        return NeckResolutionOutcome.Allow;
    }

    public NeckResolutionOutcome CheckIfClearFromPoint(Vector3 point, Vector3 direction, int layerMask)
    {
        if (allowAllBends)
        {
            return NeckResolutionOutcome.Allow;
        }
        var outcome = NeckResolutionOutcome.Allow;
        var rayColor = Color.black;

        const float lengthenBackwards = 0.1f;
        const float clampedFactor = 0.5f;
        // Starting 0.1 behind the point with a 0.2 ray, the probe covers from 0.1 behind to 0.1
        // ahead of the point.
        var origin = point - direction.normalized * lengthenBackwards;

        if (Physics.Raycast(origin, direction, out headBelowHit, headBelowRayLength, layerMask, QueryTriggerInteraction.Ignore))
        {
            // Closeness is (0.2 minus distance) over 0.2, doubled and clamped to 0..1; it passes
            // 0.5 only for hits nearer than 0.15, i.e. within 0.05 past the point. Distance 0.1
            // gives 1.0 and Regress; 0.18 gives 0.2 and Prevent.
            var clampedDistance = Mathf.Clamp((headBelowRayLength - headBelowHit.distance) / headBelowRayLength / clampedFactor, 0, 1);
            if (clampedDistance > clampedFactor)
            {
                outcome = NeckResolutionOutcome.Regress;
                rayColor = Color.red;
            }
            else
            {
                outcome = NeckResolutionOutcome.Prevent;
                rayColor = Color.yellow;
            }
        }
        else
        {
            outcome = NeckResolutionOutcome.Allow;
            rayColor = Color.green;
        }
        if (showDebugRays)
        {
            Debug.DrawRay(origin, direction.normalized * headBelowRayLength, rayColor);
        }
        return outcome;
    }

    public float GetResolvedBendAmount(NeckResolutionOutcome aboveNeckOutcome, NeckResolutionOutcome belowNeckOutcome, float previousBendAmount, float requestedBendAmount)
    {
        // A falling or equal request is judged by the above-neck outcome and a rising one by the
        // below-neck outcome; Allow lets the request through unchanged.
        if (requestedBendAmount <= previousBendAmount)
        {
            if (aboveNeckOutcome == NeckResolutionOutcome.Prevent)
            {
                return Mathf.Clamp(previousBendAmount, 0f, 1f);
            }
            else if (aboveNeckOutcome == NeckResolutionOutcome.Regress)
            {
                // Pushes the bend back toward 1 at upToDownRegressionSpeed per second; e.g. 0.5
                // becomes 0.52 after a 0.02 s frame at speed 1.
                return Mathf.Clamp(previousBendAmount + upToDownRegressionSpeed * Time.deltaTime, 0f, 1f);
            }
        }
        else if (requestedBendAmount >= previousBendAmount)
        {
            if (belowNeckOutcome == NeckResolutionOutcome.Prevent)
            {
                return Mathf.Clamp(previousBendAmount, 0f, 1f);
            }
            else if (belowNeckOutcome == NeckResolutionOutcome.Regress)
            {
                // Pushes the bend back toward 0 at downToUpRegressionSpeed per second, clamped at
                // 0.
                return Mathf.Clamp(previousBendAmount - downToUpRegressionSpeed * Time.deltaTime, 0f, 1f);
            }
        }
        return requestedBendAmount;
    }

    public void Update()
    {
        float axisValue = goose.player.GetAxis(sneakAction);

        bool toggle = SettingsWardrobe.GetPerPlayerSetting(goose.playerNumber).BendIsToggle;

        // In toggle mode the axis becomes exactly 0 or 1; with the setting off the toggle is
        // cleared, so it starts off if the setting is turned back on.
        if (toggle)
        {
            if (goose.player.GetButtonDown(sneakAction))
            {
                if (toggle)
                {
                    neckIsToggledOn = !neckIsToggledOn;
                }
            }
            if (neckIsToggledOn)
            {
                axisValue = 1;
            }
            else
            {
                axisValue = 0;
            }
        }
        else
        {
            neckIsToggledOn = false;
        }

        NeckResolutionOutcome aboveNeckOutcome = NeckResolutionOutcome.Allow;
        NeckResolutionOutcome belowNeckOutcome = NeckResolutionOutcome.Allow;

        // When something lies within 0.2 behind the goose, forward-facing probes are added to the
        // below-neck checks further down.
        bool hardLayerCollisionBehindNeck = Physics.Raycast(behindTestPoint.position, -goose.transform.forward, 0.2f, aboveBlockingLayers);
        
        // Only directions the neck could move in are tested: above when not fully bent, below when
        // bent at all; the untested outcome stays Allow.
        if (axisValue < 1)
        {
            foreach (Transform t in aboveTestPoints)
            {
                aboveNeckOutcome = CombineOutcomes(aboveNeckOutcome, CheckIfClearFromPoint(t.position, Vector3.up, aboveBlockingLayers));
            }
        }
        if (axisValue > 0)
        {
            var neckBottom = goose.head.transform.position;
            neckBottom.y -= 0.1f;
            // When holding, the lowest point of the held prop's bounds replaces neckBottom if it
            // is lower, so the prop's underside is probed too.
            if (goose.holder.holding)
            {
                var closestPointOnHeldProp = goose.holder.heldHandle.rb.ClosestPointOnBounds(neckBottom + Vector3.down * 100);
                if (closestPointOnHeldProp.y < neckBottom.y)
                {
                    neckBottom = closestPointOnHeldProp;
                }
                // The point of the held prop's bounds furthest along the goose's forward, probed
                // downward and, when blocked behind, forward as well.
                var leftPartOfSphereCast = goose.holder.heldHandle.rb.ClosestPointOnBounds(neckBottom + goose.transform.forward * 100);
                belowNeckOutcome = CombineOutcomes(belowNeckOutcome, CheckIfClearFromPoint(leftPartOfSphereCast, Vector3.down, belowBlockingLayers));
                if (hardLayerCollisionBehindNeck)
                {
                    belowNeckOutcome = CombineOutcomes(belowNeckOutcome, CheckIfClearFromPoint(leftPartOfSphereCast, goose.transform.forward, belowBlockingLayers));
                }
            }
            belowNeckOutcome = CombineOutcomes(belowNeckOutcome, CheckIfClearFromPoint(neckBottom, Vector3.down, belowBlockingLayers));
            belowNeckOutcome = CombineOutcomes(belowNeckOutcome, CheckIfClearFromPoint(goose.holdParent.position, Vector3.down, belowBlockingLayers));
            foreach (Transform t in belowTestPoints)
            {
                belowNeckOutcome = CombineOutcomes(belowNeckOutcome, CheckIfClearFromPoint(t.position, Vector3.down, belowBlockingLayers));
            }
            if (hardLayerCollisionBehindNeck)
            {
                belowNeckOutcome = CombineOutcomes(belowNeckOutcome, CheckIfClearFromPoint(goose.holdParent.position, goose.transform.forward, belowBlockingLayers));
            }
        }
        
        var resolvedBendAmount = GetResolvedBendAmount(aboveNeckOutcome, belowNeckOutcome, headBobAmount, axisValue);

        // The smoothed value becomes next frame's previous bend; the time step is floored at a
        // tiny positive number so SmoothDamp never gets zero while paused.
        headBobAmount = Mathf.SmoothDamp(headBobAmount, resolvedBendAmount, ref headBobVelocity, .1f, Mathf.Infinity, Mathf.Max(Time.deltaTime, 0.00000000001f));

		goose.gooseEngine.SetFloat(GooseAnimationParameters.sneakTrigger, headBobAmount);
    }
}
