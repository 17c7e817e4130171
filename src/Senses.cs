/*
 * Answers what a brain can perceive. UpdateHeadCache copies the head pose and body position into
 * fields that the sight tests read, so it must run before those tests if their answers are to be
 * current. CanSee tests distance and a view cone around the cached head, and CanSeeWithCast adds a
 * raycast for things in the way. CanShoo, CanReach and the hearing and switch-awareness checks
 * build on these, using hand positions, pick-up range and sound sources.
 */
using System;
using System.Linq;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class Senses
{
    [HideInInspector]
    public float visibleDistance = 4f;

    [HideInInspector] private Brain brain;
    public float visionAngle = 60f;
    /// <summary>
    /// Scales the target's height in head space before the angle test: values above 1 narrow the
    /// cone vertically, values below 1 widen it.
    /// </summary>
    public float visionConeYScalar = 1f;
    public const float defaultVisibleDistance = 4f;
    /// <summary>
    /// Distance within which CanShoo succeeds, measured from the nearer hand or the look target.
    /// </summary>
    float shooRange = 1f;

    [HideInInspector]
    public bool blinded = false;

    public bool showVisionConeGizmos;

    public Vector3 cachedHeadPosition;
    public Vector3 cachedBrainTransformPosition;
    public Quaternion cachedHeadRotation;

    public void Initialize(Brain brain)
    {
        this.brain = brain;
    }

    /// <summary>
    /// Use this instead of directly reading the head's transform
    /// </summary>
    public void UpdateHeadCache()
    {
        cachedHeadPosition = brain.head.position;
        cachedHeadRotation = brain.head.rotation;
        cachedBrainTransformPosition = brain.transform.position;

    }

    public bool CanSee(Vector3 pos)
    {
        // A blinded brain sees nothing, and every sight-based check below fails with it.
        if (blinded) return false;

        Vector3 toThing = pos - cachedHeadPosition;

        if (toThing.sqrMagnitude > visibleDistance*visibleDistance) return false;
        // Rotating by the inverse head rotation puts the offset in head space, where forward is
        // +Z.
        Vector3 localPos = Quaternion.Inverse(cachedHeadRotation) * toThing;

        localPos.y *= visionConeYScalar;

        // Example: with visionAngle 60, a point 45 degrees off the head's forward passes and one
        // 70 degrees off fails; the cone's full width is twice visionAngle.
        return Vector3.Angle(Vector3.forward, localPos) < visionAngle;
    }

    public bool CanSee(GameObject item)
    {
        return CanSee(item.transform.position);
    }

    public bool CanSeeWithCast(VisionTarget visionTarget)
    {
        if (!visionTarget.isVisible) return false;

        return CanSeeWithCast(visionTarget.transform.position);
    }

    public bool CanSeeGoose(Goose goose)
    {
        GoosePose.ImpressionType impressionType = goose.goosePoser.impressionType;
        bool canSeeGoose = brain.senses.CanSeeWithCast(goose.visionTarget);

        // A goose posing as hidden is never seen, whatever the raycast says.
        if (impressionType == GoosePose.ImpressionType.Hidden)
        {
            return false;
        }

        return canSeeGoose;
    }

    public bool CanSeeWithCast(Vector3 pos)
    {
        
        if (CanSee(pos))
        {
            Vector3 localPos = (pos - cachedHeadPosition);

            // Only colliders on layers 10 and 20 can block the line of sight.
            int layerMask = 1 << 10;
            layerMask |= 1 << 20;

            // Casts from the target back toward the head over exactly their separation, so
            // anything beyond the head does not count.
            if (Physics.Raycast(pos, -localPos, localPos.magnitude, layerMask))
            {
                /// ok maybe the item is obstructed by something
                /// but in the case that the blocking thing is underneath the item and we should be able to see the item at a downwards angle
                /// then the item is considered to be visible
                float widthToleranceInMeters = .2f;

                Vector3 flatLocalPos = localPos;
                flatLocalPos.y = 0;
                // Example: an obstructed target within 0.2 m horizontally of the head, and higher
                // than 0.1 m below the brain's origin, still counts as seen; at 0.3 m horizontally
                // it stays hidden.
                if (flatLocalPos.sqrMagnitude < widthToleranceInMeters* widthToleranceInMeters && pos.y > (cachedBrainTransformPosition.y - 0.1f))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
        return false;
    }

    public bool CanSeeWithCast(Prop holdable)
    {
        return CanSeeWithCast(holdable.transform.position);
    }

    public bool CanShoo(Vector3 pos)
    {
        // Shooing needs sight and a ready shoo state before any distance is checked.
        if (!CanSee(pos) || !brain.body.shooReadiness.IsAllowed())
        {
            return false;
        }

        // The target must also lie within 90 degrees of the body's forward on the horizontal
        // plane.
        if (!AmIFacing(pos, 90f))
        {
            return false;
        }

        float distSqToLeft = (pos - brain.leftHand.position).sqrMagnitude;
        float distSqToRight = (pos - brain.rightHand.position).sqrMagnitude;
        float distSqToEyes = (pos - brain.lookTarget.transform.position).sqrMagnitude;
        
        // Example: with shooRange 1 this passes when the nearest of the two hands and the look
        // target is under 1 unit from the position.
        return Mathf.Min(
            Mathf.Min(
            distSqToLeft,distSqToRight),distSqToEyes) < shooRange*shooRange;

    }

    public bool CanReach(Vector3 pos)
    {
        // Reaching is refused for a time after a drop, as reported by the sleeves.
        if (brain.body.sleeves.isTooSoonAfterDrop)
        {
            return false;
        }
        
        if (!CanSee(pos))
        {
            return false;
        }
        
        // Distance is measured from the first grasper only.
        float hereSqDistance = (pos-brain.holder.graspers[0].transform.position).sqrMagnitude;
        return hereSqDistance < brain.pickUpRange *  brain.pickUpRange;
    }

    public bool CanReach(GameObject item)
    {
        return CanReach(item.transform.position);
    }

    public bool CanReach(PropHome pinPoint)
    {
        // Reaching a pin skips the drop and sight checks and measures from the nearer hand.
        float distSqToLeft = (pinPoint.transform.position - brain.leftHand.position).sqrMagnitude;
        float distSqToRight = (pinPoint.transform.position - brain.rightHand.position).sqrMagnitude;

        return Mathf.Min(distSqToLeft,distSqToRight) < (brain.pickUpRange * brain.pickUpRange);
    }

    public bool CanHearSources(HearAtDistance[] hearAtDistances)
    {
        // True as soon as one source can be heard; an empty array gives false.
        foreach (HearAtDistance hearAtDistance in hearAtDistances)
        {
            if (hearAtDistance.CanBeHeardBy(brain))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsInHearingRange(HearAtDistance[] hearAtDistances)
    {
        foreach (HearAtDistance hearAtDistance in hearAtDistances)
        {
            if (hearAtDistance.IsInHearingRange(brain))
            {
                return true;
            }
        }

        return false;
    }

    public bool AmIFacing(Vector3 position, float tolerance)
    {
        // Uses the live head position and the body's forward rather than the cache.
        Vector3 toThing = (position - brain.head.position);
        // ignore the height difference when calculating angle-facing, so the angle will be the same whether the object is above or below the head
        toThing.y = 0f;
        if (toThing.sqrMagnitude < 0.01)
        {
            // sometimes toThing and a planar forward face will have a magnitude of zero
            // in which case Vector3.Angle will result in pure junk results
            return true;
        }
        return Vector3.Angle(brain.transform.forward, toThing) < tolerance;
    }

    public bool IsInFrontOfMe(Vector3 position, float tolerance = 90f)
    {
        return AmIFacing(position, tolerance);
    }

    /// <summary>
    /// checks if the peck switch can be perceived by the gooseber usually it's based on sight, but sometimes there's an alternative, like a radio
    /// </summary>
    public bool IsAwareOfPeckSwitch(PeckSwitch peckSwitch)
    {
        // Tests run in order and return on the first success: no perception needed, a custom
        // vision source in sight, within hearing range, then plain sight or raycast sight
        // depending on mustBeSeenWithCast.
        if (peckSwitch.doesntRequirePerception || (peckSwitch.switchSystem.customSwitchVisionSource != null && brain.senses.CanSee(peckSwitch.switchSystem.customSwitchVisionSource)))
        {
            return true;
        }
        
        if (brain.senses.IsInHearingRange(peckSwitch.switchSystem.hearAtDistances))
        {
            return true;
        }
        
        if (!peckSwitch.mustBeSeenWithCast && brain.senses.CanSee(peckSwitch.gameObject))
        {
            return true;
        }
        
        if (peckSwitch.mustBeSeenWithCast && brain.senses.CanSeeWithCast(peckSwitch.transform.position))
        {
            return true;
        }

        return false;
    }

    public void DrawVisionTestGizmos()
    {
        Gizmos.color = Color.green;
        Vector3 head = brain.head.transform.position;
        // Samples 1000 random points on a 1.5 unit sphere around the head and draws a short tick
        // at each one CanSee accepts, sketching the cone.
        for (int i = 0; i < 1000; i++)
        {
            Vector3 point = head + UnityEngine.Random.onUnitSphere*1.5f;
            if (CanSee(point))
            {
                Gizmos.DrawLine(Vector3.Lerp(head, point, 0.95f), point);
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (showVisionConeGizmos)
        {
            DrawVisionTestGizmos();
        }

    }
}
