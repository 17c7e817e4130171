using UnityEngine;

/// Remembers where an object settled, so it may be compared to new position.
/// Denormalized a bit by having a link to knowsProp
public struct SettledPositionInformation
{
    public KnowsProp knowsProp;
    public bool settled;
    public Vector3 settledPosition;
    public Quaternion settledRotation;

    /// <summary>
    /// Starts unsettled so the first sleeping rigidbody sets the reference pose.
    /// </summary>
    public SettledPositionInformation(KnowsProp knowsProp) {
        this.knowsProp = knowsProp;
        this.settled = false;
        this.settledPosition = new Vector3();
        this.settledRotation = new Quaternion();
    }
    
    // An object may unsettle if disturbed to do something physical like being put down or dropped.
    public void Unsettle() {
        this.settled = false;
    }

    public void SetSettledPosition(Transform transform) {
        this.settled = true;
        this.settledPosition  = transform.position;
        this.settledRotation  = transform.rotation;
    }

    // Each frame, see if we can determine whether the object has stopped settling.
    public void Update() {
        if (!this.settled && this.knowsProp.prop.rb.IsSleeping()) {
            SetSettledPosition(this.knowsProp.prop.transform);
        }
    }
}
