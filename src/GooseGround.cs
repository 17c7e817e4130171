/*
 * Tracks what a goose is standing on by counting contacts with static-ground layers and listing
 * the Prop objects it touches, and turns that into a 0-or-1 movement scalar for dragging, smoothed
 * over time. Initialize must run first: it creates the prop list, zeroes the count and hooks the
 * dragger's start-drag event to reset the smoothing. OnCollisionEnter and OnCollisionExit are
 * plain methods on a struct, so they only run when called. NormalizedHitDistance separately
 * sphere-casts down from each cast point for the nearest ground.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct GooseGround
{
    public LayerMask groundLayers;
    public LayerMask staticGroundLayers;
    public LayerMask propLayers;
    public Transform[] castPoints;
    public float rayDistance;

    /// <summary>
    /// Reused by every cast in NormalizedHitDistance, so it holds only the latest cast's result.
    /// </summary>
    RaycastHit hit;

    [Header("0 is dont move, 1 is move")]
    public AnimationCurve curve;

    public float radius;
    public bool showGizmos;

    public bool alwaysGrounded;

    [Header("read only")]
    public int staticCollisionCount;
    public List<Prop> propCollisions;

    Goose goose;

    [Header("dampening")]

    public float smoothTime;

    /// <summary>
    /// Smoothed output of AmountICanMoveDuringDrag; ResetDampening sets it to 1 when a drag starts.
    /// </summary>
    float dampedDragMoveScalar;
    float dragMoveScalarVelocity;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
        propCollisions = new List<Prop>();
        staticCollisionCount = 0;
        // A method group would reset a boxed copy of this struct, so the handler resets the
        // goose's own field.
        goose.dragger.onStartDrag += g => g.gooseGround.ResetDampening(g);
    }

    public void ResetDampening(Goose goose)
    {
        dampedDragMoveScalar = 1;
        dragMoveScalarVelocity = 0;
    }

    /// <summary>
    /// Must be called once per frame to advance: SmoothDamp eases toward the raw 0 or 1 over about
    /// smoothTime seconds, with the velocity field carrying state between calls.
    /// </summary>
    public float AmountICanMoveDuringDrag()
    {
        float target = RawAmountICanMoveDuringDrag();
        dampedDragMoveScalar = Mathf.SmoothDamp(dampedDragMoveScalar, target, ref dragMoveScalarVelocity, smoothTime);
        return dampedDragMoveScalar;
    }

    /// <summary>
    /// Returns 1 when forced grounded, touching any static ground, or touching any prop other than
    /// the dragged one; returns 0 when the only thing touched is the prop being dragged, or
    /// nothing.
    /// </summary>
    public float RawAmountICanMoveDuringDrag()
    {
        if (alwaysGrounded)
        {
            return 1;
        }
        if (staticCollisionCount > 0)
        {
            return 1;
        }
        foreach (var propCollision in propCollisions)
        {
            if (goose.dragger.holdable != propCollision)
            {
                return 1;
            }
        }
        return 0;
    }

    public float NormalizedHitDistance()
    {
        float hitDistance = rayDistance;
        foreach (Transform t in castPoints)
        {
            // A miss gives an empty hit (distance 0), so only a hit counts.
            if (Physics.SphereCast(t.position, radius, Vector3.down, out hit, rayDistance, groundLayers, QueryTriggerInteraction.Ignore))
            {
                hitDistance = Mathf.Min(hit.distance, hitDistance);
            }
        }
        // Result lies in 0..1, with 1 meaning no cast hit within rayDistance; e.g. rayDistance 0.5
        // and nearest hit 0.2 give 0.4.
        return hitDistance / rayDistance;
    }

    public bool IsInLayerMask(LayerMask layerMask, int layer)
    {
        // True when the layer's bit is already set in the mask; e.g. layer 3 tests bit value 8.
        return layerMask.value == (layerMask.value | (1 << layer));
    }

    public Prop GetPropOnConnectedGameObject(GameObject go)
    {
        // Used when no Prop sits above the collider: climbs to the nearest Rigidbody, then looks
        // below it for a BeakHandle and returns its prop; either miss logs and returns null.
        Rigidbody rb = go.GetComponentInParent<Rigidbody>();
        if (rb == null)
        {
            Debug.LogWarning("error: this collider doesn't seem to be part of a prop?: " + go);
            return null;
        }
        BeakHandle handle = rb.GetComponentInChildren<BeakHandle>();
        if (handle == null)
        {
            Debug.LogWarning(this + " collider doesn't seem to have a beak handle: " + rb);
            return null;
        }
        return handle.prop;
    }

    public void OnCollisionEnter(Collision col)
    {
        if (col.collider.isTrigger)
        {
            return;
        }
        // Static ground is only counted, so enter and exit must classify a collider the same way;
        // a layer in both masks counts only as static.
        if (IsInLayerMask(staticGroundLayers, col.collider.gameObject.layer))
        {
            staticCollisionCount++;
            return;
        }
        if (IsInLayerMask(propLayers, col.collider.gameObject.layer))
        {
            Prop prop = col.collider.GetComponentInParent<Prop>();
            if (prop == null)
            {
                prop = GetPropOnConnectedGameObject(col.collider.gameObject);
            }
            if (prop == null)
            {
                Debug.LogWarning("Couldn't find connected prop: " + col.collider);
                return;
            }
            // A prop touched through several colliders is added once per collider, and each exit
            // removes one entry, so the list works as a multiset.
            propCollisions.Add(prop);
        }
    }

    public void OnCollisionExit(Collision col)
    {
        if (col.collider.isTrigger)
        {
            return;
        }
        if (IsInLayerMask(staticGroundLayers, col.collider.gameObject.layer))
        {
            staticCollisionCount--;
            return;
        }
        if (IsInLayerMask(propLayers, col.collider.gameObject.layer))
        {
            Prop prop = col.collider.GetComponentInParent<Prop>();
            if (prop == null)
            {
                prop = GetPropOnConnectedGameObject(col.collider.gameObject);
            }
            if (prop != null)
            {
                propCollisions.Remove(prop);
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (!showGizmos)
        {
            return;
        }
        Gizmos.color = Color.grey;
        foreach (Transform c in castPoints)
        {
            Gizmos.DrawRay(c.transform.position, Vector3.down * rayDistance);
            Gizmos.DrawWireSphere(c.transform.position, radius);
            Gizmos.DrawWireSphere(c.transform.position + Vector3.down * rayDistance, radius);
        }
    }
}
