using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the layer state of a prop's rigidbodies as it moves between loose, picked up, dragged,
/// pinned and put down.
/// </summary>
public class PropPhysics 
{
    private Prop prop;
    private Rigidbody[] allRigidbodies;
    private int[] originalLayers;
    private int layerProp;
    private int layerAttachedProp;
    private int layerPlayerAndBins;
    private int layerPinnedSiblings;
    private Rigidbody heldBody;
    private LayerMask dontChangeTheseLayers;

    public bool isBeingDragged;

    public List<Transform> attachedBodies;

    public PropPhysics(Prop prop)
    {
        this.prop = prop;

        // Slot 0 is always the main body and the hold siblings follow in their array order, so
        // originalLayers lines up index for index.
        allRigidbodies = new Rigidbody[prop.holdSiblings.Length + 1];
        allRigidbodies[0] = prop.rb;

        prop.holdSiblings.CopyTo(allRigidbodies, 1);

        // Layers are captured once here, so SetToPutDown restores the layers the bodies had at
        // construction, not whatever they had just before pickup.
        originalLayers = new int[allRigidbodies.Length];

        for (var i = 0; i < allRigidbodies.Length; i++)
        {
            originalLayers[i] = allRigidbodies[i].gameObject.layer;
        }

        layerAttachedProp = LayerMask.NameToLayer("AttachedProp");
        layerPinnedSiblings = LayerMask.NameToLayer("PinnedSibling");
        
        attachedBodies = new List<Transform>();

        // Objects on these layers keep their layer through every state change, and so do their
        // children, because the recursion stops at them.
        dontChangeTheseLayers |= 1 << LayerMask.NameToLayer("TransparentFX");
        dontChangeTheseLayers |= 1 << LayerMask.NameToLayer("PropTrigger");
        dontChangeTheseLayers |= 1 << LayerMask.NameToLayer("GooseTrigger");
        dontChangeTheseLayers |= 1 << LayerMask.NameToLayer("OnlyCollideWithHuman");
        dontChangeTheseLayers |= 1 << LayerMask.NameToLayer("OnlyBeakBlocking");
    }

    /// <summary>
    /// The argument is inverted before it is passed on, so SetNavMeshObstacle(false) marks the prop
    /// as held.
    /// </summary>
    public void SetNavMeshObstacle(bool notHeld)
    {
        prop.propNMOController.SetHeld(!notHeld);
    }

    /// <summary>
    /// Walks the whole hierarchy under a transform. A transform listed in attachedBodies is skipped
    /// with all its children, so a prop pinned onto this one keeps its own layers.
    /// </summary>
    void SetLayerRecursive(Transform transform, int layer)
    {
        if (attachedBodies.Contains(transform))
        {
            return;
        }

        // This is true when the object's layer bit is already part of the mask.
        if (dontChangeTheseLayers == (dontChangeTheseLayers | (1 << transform.gameObject.layer)))
        {
            // This transform is on a layer that we don't want to change, so we'll skip it and
            // all its children.
            return;
        }

        transform.gameObject.layer = layer;
        
        for (var i = 0; i < transform.childCount; i++)
        {
            SetLayerRecursive(transform.GetChild(i), layer);
        }
    }

    private void SetHeldBodyToPickedUp(Rigidbody rigidbody, Holder holder)
    {
        SetLayerRecursive(rigidbody.transform, holder.holderPropLayer);
        rigidbody.isKinematic = true;
        rigidbody.interpolation = RigidbodyInterpolation.None;
    }

    private void SetSiblingToPickedUp(Rigidbody rigidbody)
    {
        SetLayerRecursive(rigidbody.transform, layerAttachedProp);
        
        // This second call repeats the first with the same arguments and changes nothing further.
        SetLayerRecursive(rigidbody.transform, layerAttachedProp);

        // Siblings stay dynamic and interpolated so they swing from the held body. Only the held
        // body is made kinematic.
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        rigidbody.isKinematic = false;
    }

    public void SetToPickedUp(Holder holder, Rigidbody heldBody)
    {
        if (prop.useVerboseLogging)
        {
            Debug.Log(prop.gameObject.name + "setting to picked up");
        }
        SetNavMeshObstacle(false);

        SetHeldBodyToPickedUp(heldBody, holder);
        foreach (var rigidbody in allRigidbodies)
        {
            if (rigidbody != heldBody)
            {
                SetSiblingToPickedUp(rigidbody);
            }
        }

        // Kept so SetToPutDown knows which body to reparent and make dynamic again.
        this.heldBody = heldBody;
    }

    public void SetToPinned(PropHome home)
    {
        if (prop.useVerboseLogging)
        {
            Debug.Log(prop.gameObject.name + "setting to pinned");
        } 

        // Pinned into a home that has a parentBrain counts as held for the nav mesh. Any other
        // home counts as not held.
        if (home.parentBrain)
        {
            SetNavMeshObstacle(false);
        }
        else
        {
            SetNavMeshObstacle(true);
        }

        if (home.parentProp != null)
        {
            // We're pinned on a prop. That prop should record us in the "attached bodies". This
            // tracks which child rigidbodies are technically children, but actually shouldn't be moved
            // in an attempt to prevent feeback loops that cause physics explosions.

            home.parentProp.propPhysics.attachedBodies.Add(prop.transform);
            // The prop is added to the parent's list before its layers change, so a later layer
            // pass over the parent skips this prop.
            SetLayerRecursive(prop.transform, this.layerAttachedProp);
        }
        else if (home.pinnedShouldNotCollide)
        {
            SetLayerRecursive(prop.transform, this.layerAttachedProp);
        }
        
        // Now, go through all the siblings, and shift them to a layer where they will NOT collide with the rigidbodies
        foreach (var rigidbody in prop.holdSiblings)
        {
            SetLayerRecursive(rigidbody.transform, layerPinnedSiblings);
        }
    }

    public void SetInterpolation(RigidbodyInterpolation interpolationMode)
    {
        // Kinematic bodies never get interpolation, whatever mode is asked for.
        foreach (var r in allRigidbodies)
        {
            if (r.isKinematic)
            {
                r.interpolation = RigidbodyInterpolation.None;
            }
            else
            {
                r.interpolation = interpolationMode;
            }
        }
    }

    public void SetToDragging()
    {
        if (prop.useVerboseLogging)
        {
            Debug.Log(prop.gameObject.name + "setting to dragging");
        }
        isBeingDragged = true;

        SetInterpolation(RigidbodyInterpolation.Interpolate);

        SetNavMeshObstacle(false);
    }

    void ReturnToLooseProps(Transform transform)
    {
        if (prop.useVerboseLogging)
        {
            Debug.Log(prop.gameObject.name + "returning to loose props");
        }
        transform.parent = GameManager.instance.generatedGroups.looseProps;
    }

    /// <summary>
    /// Called after one beak handle lets go. Dragging state is only cleared once no handle is being
    /// dragged.
    /// </summary>
    public void RefreshDragStateAfterADrop()
    {
        // When letting go of one beak point, if the other is still dragging, keep the state as dragging. 
        // Otherwise, let it go right away to save some resources

        foreach (var handle in prop.beakHandles)
        {
            if (handle.isBeingDraggedBy != null)
            {
                return;
            }
        }

        // if we got here, we're good to go, let this prop know that it's not dragging
        SetToNotDragging();
    }

    void SetToNotDragging()
    {
        if (prop.useVerboseLogging)
        {
            Debug.Log(prop.gameObject.name + "setting to not dragging");
        }
        isBeingDragged = false;

        SetInterpolation(RigidbodyInterpolation.None);

        foreach (var rigidbody in allRigidbodies)
        {
            // This check does not depend on the loop variable, so the obstacle is set once for
            // each rigidbody, with the same result each time.
            if (prop.heldBy == null)
            {
                SetNavMeshObstacle(true);
            }
        }
    }

    public void SetToPutDown()
    {
        if (prop.useVerboseLogging)
        {
            Debug.Log(prop.gameObject.name + "setting to put down");
        } 

        // Falls back to the main body so the reparent and restore steps below never see a null.
        if (heldBody == null)
        {
            // This means the prop was never grabbed. Might happen if, for example, when deserializing a prop where the head and the body are stored as siblings.
            heldBody = prop.rb;
        }

        // Only the held body's transform is moved under looseProps. Its children go with it.
        ReturnToLooseProps(heldBody.transform);

        SetNavMeshObstacle(true);

        if (prop.isPinnedTo != null && prop.isPinnedTo.parentProp != null)
        {
            // Stop keeping track of this prop as being pinned to ANOTHER prop, in case that prop needs to know
            prop.isPinnedTo.parentProp.propPhysics.attachedBodies.Remove(prop.transform);
        }

        // Clear out dynamic layers
        int index = 0;
        foreach (var rb in allRigidbodies)
        {
            // originalLayers is indexed in the same order as allRigidbodies, which is why the
            // manual index has to advance on every pass.
            SetLayerRecursive(rb.transform, originalLayers[index]);
            
            if (rb == heldBody)
            {
                rb.isKinematic = false;
            }
            else
            {
                rb.interpolation = RigidbodyInterpolation.None;
            }
            index++;
        }

        heldBody = null;
    }
}
