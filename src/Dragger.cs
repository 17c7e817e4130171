using System;
using UnityEngine;
using static GooseAudioHelper;

[System.Serializable]
public class Dragger {
    Goose goose;
    Rigidbody rb;

    [Header("Tunings")]
    public float minDownWardsForce = 0.1f;
    [HideInInspector]
    public BeakHandle handle;
    [HideInInspector]
    public Prop holdable;

    ConfigurableJoint joint;

    [HideInInspector]
    public bool active;
    [HideInInspector]
    public SmoothFollower follower;

    Quaternion headToWorld = Quaternion.Euler(90, 90, 0);

    [HideInInspector]
    public SphereCollider headcollider;
    [HideInInspector]
    public bool isStrained;

    [HideInInspector]
    Transform originalHeadolliderParent;

    [HideInInspector]
    public Transform movedHeadColliderParent;
    [HideInInspector]
    public Action<Goose> onStartDrag;

    [HideInInspector]
    const float dragForce = 1f;
    public SingleEmoter dragEmoter;

    [HideInInspector]
    Vector3 cachedHandleLocalPosition;

    public void Initialize(Goose goose) {
        this.goose = goose;
        rb = goose.GetComponent<Rigidbody>();
        joint = goose.GetComponent<ConfigurableJoint>();

        follower = new SmoothFollower();
        follower.parent = goose.gameObject;
        follower.easeTime = 0.1f;

        headcollider = goose.head.GetComponentInChildren<SphereCollider>();

        movedHeadColliderParent = goose.transform;

        originalHeadolliderParent = headcollider.transform.parent;

    }

    /// <summary>
    /// Grabs a handle by joining the goose body to the handle's rigidbody with a new limited joint.
    /// </summary>
    public void PickUp(BeakHandle thisHandle) {
        
        // A pinned prop is released first so the drag joint is not fighting the pin.
        if(thisHandle.prop.isPinnedTo) {
            thisHandle.prop.PutDown();
        }
        //if something else is already dragging this prop, drop it first. This is only allowed if this handle can't be shared
        if(thisHandle.isBeingDraggedBy && !thisHandle.canBeDragShared) {
            // Stealing a handle drops the other goose's grab, which also swaps that goose back to
            // its normal state.
            thisHandle.isBeingDraggedBy.dragger.Drop();
        }

        handle = thisHandle;

        joint = goose.gameObject.AddComponent<ConfigurableJoint>();
        holdable = handle.prop;
        joint.connectedBody = handle.rb;

        SoftJointLimit limit = joint.linearLimit;
        // Example: a scale of 2 gives a joint slack of 0.7.
        limit.limit = 0.35f * goose.bigGoseScalar;
        joint.linearLimit = limit;

        // Set up motion on the follower joint
        joint.xMotion = ConfigurableJointMotion.Limited;
        joint.zMotion = ConfigurableJointMotion.Limited;
        joint.yMotion = ConfigurableJointMotion.Limited;
        // The anchor is set by hand so it tracks the handle rather than the pose at grab time.
        joint.autoConfigureConnectedAnchor = false;
        joint.connectedAnchor = GetConnectedAnchorPosition(handle);
        joint.anchor = new Vector3(0, 6, 0);
        // Cached so FixedUpdate can tell when the handle moved within its parent and refresh the
        // anchor.
        cachedHandleLocalPosition = handle.transform.localPosition;
        joint.enableCollision = true;

        active = true;
        follower.target = handle.gameObject;

        // The head collider is moved onto the body while dragging and put back under its original
        // parent in Drop.
        headcollider.transform.parent = movedHeadColliderParent;
        headcollider.transform.localPosition = Vector3.up * 4;
        headcollider.transform.localRotation = Quaternion.identity;

        holdable.propPhysics.SetToDragging();
        holdable.propSounds.TriggerSoundGrab(handle);

        if(onStartDrag != null) {
            onStartDrag(goose);
        }

        // Set last, after any previous dragger's Drop has cleared this field.
        thisHandle.isBeingDraggedBy = goose;
    }

    /// <summary>
    /// Returns the handle position in the rigidbody's local space, which the connected anchor
    /// needs; direct children can use localPosition as-is.
    /// </summary>
    static Vector3 GetConnectedAnchorPosition(BeakHandle handle) {
        if (handle.transform.parent == handle.rb.transform) {
            return handle.transform.localPosition;
        }

        return handle.rb.transform.InverseTransformPoint(handle.transform.position);
    }

    /// <summary>
    /// Assumes a current grab; handle and joint from the last PickUp are used without checks.
    /// </summary>
    public void Drop() {
        GameObject.Destroy(joint);
        active = false;
        follower.target = null;
        // A small push away from the goose at the beak so the prop separates on release.
        handle.rb.AddForceAtPosition((goose.head.position - goose.transform.position).normalized * 0.1f, goose.holdParent.position, ForceMode.Impulse);

        headcollider.transform.parent = originalHeadolliderParent;
        headcollider.transform.localPosition = Vector3.zero;
        headcollider.transform.localRotation = Quaternion.identity;

        handle.isBeingDraggedBy = null;
        holdable.propPhysics.RefreshDragStateAfterADrop();
        holdable.propSounds.TriggerSoundRelease(handle);

        goose.SwapToState(goose.normalState);
    }

    Vector3 GetHeadOffset() {
        // Points from the handle toward a spot 0.3 above the goose, scaled to 0.1, so the beak
        // aims just short of the handle.
        return ((goose.transform.position + Vector3.up * 0.3f - handle.transform.position)).normalized * 0.1f;
    }

    public void FixHead() {
        if(follower.weight > 0) {
            // headToWorld converts the look rotation into the head bone's own axes.
            Quaternion rotHead = Quaternion.LookRotation(-GetHeadOffset(), Vector3.up);
            rotHead *= headToWorld;
            goose.head.rotation = Quaternion.Lerp(goose.head.rotation, rotHead, follower.weight);
        }
    }

    public void AlwaysUpdate() {
        if(active) {
            goose.fabrik.solver.IKPosition = handle.transform.position + GetHeadOffset();
            isStrained = CheckIfStrained();
        } else {
            //to make transition work better
            isStrained = false;
        }
        dragEmoter.SetEnabled(isStrained);

        follower.Update();

        // Weight blends head IK in and out; near 1 aim IK is switched off, and near 0 the FABRIK
        // solver is off.
        goose.fabrik.solver.IKPositionWeight = follower.weight;
        float epsilon = 0.001f;

        if(follower.weight > 1 - epsilon) {
            goose.aimIK.enabled = false;
        } else {
            goose.aimIK.enabled = true;
        }

        if(follower.weight < epsilon) {
            goose.fabrik.enabled = false;
        } else {
            goose.fabrik.enabled = true;
        }

        goose.gooseEngine.SetBool(GooseAnimationParameters.isDragging, active);
    }

    /// <summary>
    /// Needs an active drag, as handle and joint are used without checks.
    /// </summary>
    public void FixedUpdate() {
        //update anchor
        Vector3 newLocalPosition = handle.transform.localPosition;

        if(newLocalPosition != cachedHandleLocalPosition) {
            joint.connectedAnchor = GetConnectedAnchorPosition(handle);
            cachedHandleLocalPosition = newLocalPosition;
        }
        //face the object
        Vector3 aimPos = handle.transform.position;
        // Flattened to the goose's height so LookAt only turns the goose around the vertical axis.
        aimPos.y = goose.transform.position.y;
        goose.transform.LookAt(aimPos);

        //physics movement.
        // Where the goose is currently aiming. This may be different from where the leash is pointed.
        Vector3 aimNorm = goose.stickAim;

        // Current vector from the goose to the leash. It may or may not be aligned with aimNorm.
        Vector3 toAimPos = aimPos - goose.transform.position;

        // Unbox tuning variables from goose.
        DragTuning tuning = goose.tuningData.tuningSet.dragTuning;

        // Determine if the fable should be corrected.
        bool ableToCorrectAim = (Vector3.Angle(toAimPos, aimNorm) < tuning.correctionAngle);

        if(tuning.allowCorrection && ableToCorrectAim) {
            // Get angle between where you're aiming, and where you're currently facing
            float angleBetweenSigned = Vector3.SignedAngle(aimNorm, toAimPos, Vector3.up);
            float signDir = 1;
            // The correction rotates against the sign of the offset, toward the handle.
            if(angleBetweenSigned > 0) {
                signDir = -1;
            }

            //you always move faster when you're close. If your speed is already really low when you're close, that's bad. don't blend back to entirely
            float blendDownWhenClose = Mathf.InverseLerp(tuning.freeAimDistance, tuning.fullyCorrectedDistance, toAimPos.magnitude);

            // Rotate aimNorm until it is pointing as close to toAimPos as possible.
            // Restricted to a circle on the XZ-plane.
            // No rotations along X and Y axis allowed.
            Vector3 correctedVelocityDirection = Quaternion.Euler(0, tuning.correctionAngle * signDir, 0) * (toAimPos.normalized * aimNorm.magnitude);
            aimNorm = Vector3.Lerp(aimNorm, correctedVelocityDirection, blendDownWhenClose);
        }

        // Apply the aiming speed tuning.
        Vector3 gooseVelocity = aimNorm * tuning.speed;

        // Keep the goose at its original height while moving.
        gooseVelocity.y = rb.velocity.y;

        // Typical anti-aerial, anti-incline, and anti-involuntary levitation code.
        // With this code, hopefully the goose won't inadvertently start trying to fly
        // if you face upwards but the goose hasn't moved yet.
        float minDownwardsForce = 0.1f;
        // Vertical speed is capped at -0.1 or lower, so the goose never moves upward while
        // dragging.
        gooseVelocity.y = Mathf.Min(gooseVelocity.y, -minDownwardsForce);

        // Finally, assign the calculated velocity to the goose's rigidbody.
        rb.velocity = gooseVelocity;
    }

    bool CheckIfStrained() {
        // Joint force above 10 counts as strain, which drives the drag emote.
        return joint.currentForce.magnitude > 10;
    }
}
