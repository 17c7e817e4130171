/*
 * Watches a joint each frame and measures strain either as the distance between its two
 * world-space anchors or as the angle its transform has turned since Awake. Crossing breakDistance
 * pecks onStrainStart, and dropping back under it pecks onStrainEnd. Staying over it longer than
 * timeRequiredBeforeBreak runs CustomBreak, which destroys the joint, can launch a rigidbody,
 * plays effects and pecks onJointBreak. The strained flag also drives a damped animator float
 * through straininess.
 */
using UnityEngine;
using FMODUnity;

// trigger a switch when a joint has been pulled too far

// useRotationDistance bool: if false, the joint breaks if the distance between anchors is too great
// if true, the breaking is based on rotation, (meaning the quaternion angle difference by which the rigidbody's rotation differs from the start)

public class JointStrainSwitchTrigger : MonoBehaviour
{
    public Joint joint;
    [Header("Settings")]
    public float breakDistance = 0.07f;
    [Header("Switches")]
    public SwitchReference onStrainStart;
    public SwitchReference onStrainEnd;
    public SwitchReference onJointBreak;
    public bool canBreak = true;
    public float timeRequiredBeforeBreak = 2f;
    public bool useRotationDistance;

    // time joint has been above distance required to break:
    float timeAboveMaxDistance;
    /// <summary>
    /// Captured in Awake as the reference for rotation mode; it is a world rotation, so turning a
    /// parent also counts as strain.
    /// </summary>
    Quaternion worldSpaceRotationTarget;

    [Header("Animator")]
    // an animator:
    public Animator myAnimator;
    public string floatParamName;
    public Booliness straininess;
    
    [Header("Launch")]
    // a rigidbody it can force to jump when it breaks:
    public Rigidbody launchRigidbody;
    public float launchForce;
    public bool mustLaunchUp;

    [Header("Effects")]
    [EventRef] public string breakSound;
    public ParticleSystem breakParticleSystem;

    [Header("Debug")]
    public bool logVerbose;
    public bool drawJointDelta;

    /// <summary>
    /// Returns anchor A minus anchor B in world space; connectedAnchor is taken as a world point
    /// without a connected body, and as a point in the body's local space with one.
    /// </summary>
    Vector3 JointDelta()
    {
        Vector3 anchorA = joint.transform.TransformPoint(joint.anchor);
        Vector3 anchorB = joint.connectedAnchor;
        if (joint.connectedBody != null)
        {
            anchorB = joint.connectedBody.transform.TransformPoint(joint.connectedAnchor);
        }
        return anchorA - anchorB;
    }

    public void CustomBreak()
    {
        // for now we don't log distance because we might use rotation based
        if (logVerbose)
            Debug.Log(this + " is breaking the joint");

        Vector3 delta = JointDelta();

        if (drawJointDelta)
            Debug.DrawRay(transform.position, delta.normalized, Color.red, 10f);

        // Once destroyed, the joint field tests false, so the next Update takes the else branch
        // and pecks onStrainEnd.
        Destroy(joint);

        if (launchForce > 0f)
        {
            Vector3 launchVector = delta.normalized;
            if (mustLaunchUp)
            {
                // Forcing y to 1 before normalizing tilts the launch upward: a horizontal delta
                // (1,0,0) becomes about (0.71,0.71,0).
                launchVector.y = 1f;
                launchVector = launchVector.normalized;
            }
            launchVector *= launchForce;
            launchRigidbody.AddForce(launchVector);
        }

        if (!string.IsNullOrEmpty(breakSound))
        {
            AudioManager.TriggerOneShotEvent(breakSound, transform);
        }

        if (breakParticleSystem != null)
        {
            breakParticleSystem.Play();
        }

        if (onJointBreak.peckSwitch != null)
        {
            if (logVerbose)
                Debug.Log(this + " pecking the break switch" + onJointBreak.peckSwitch);
            onJointBreak.peckSwitch.Peck();
        }
    }

    void Awake()
    {
        worldSpaceRotationTarget = this.joint.transform.rotation;
    }

    void Start()
    {
        onStrainStart.Initialize();
        onStrainEnd.Initialize();
        onJointBreak.Initialize();
    }

    public void Update()
    {
        if (joint)
        {
            bool tooFar;

            if (useRotationDistance)
            {
                float difference = Quaternion.Angle(worldSpaceRotationTarget, joint.transform.rotation);
                // In this mode breakDistance is read as degrees, since Quaternion.Angle returns
                // degrees.
                tooFar = difference > breakDistance;

                if (logVerbose)
                    Debug.Log(this + " joint rotation is: " + difference + " " + tooFar);
            }
            else
            {
                float distance = JointDelta().sqrMagnitude;
                tooFar = distance > breakDistance * breakDistance;
                
                if (logVerbose)
                    Debug.Log(this + " joint distance is: " + Mathf.Sqrt(distance) + " " + tooFar);
            }

            if (tooFar)
            {
                // if this is the first frame
                if (timeAboveMaxDistance == 0 && onStrainStart.peckSwitch != null)
                    onStrainStart.peckSwitch.Peck();

                timeAboveMaxDistance += Time.deltaTime;

                // With the default 2, strain must last just over 2 seconds of accumulated frame
                // time; dropping below breakDistance resets the timer first.
                if (canBreak && timeAboveMaxDistance > timeRequiredBeforeBreak)
                {
                    CustomBreak();
                }
            }
            else if(timeAboveMaxDistance > 0)
            {
                if (onStrainEnd.peckSwitch != null)
                    onStrainEnd.peckSwitch.Peck();

                timeAboveMaxDistance = 0;
            }

            straininess.boolValue = tooFar;
        }
        else
        {
            // Reached once the joint is gone: an unfinished strain is closed with onStrainEnd and
            // the animator flag is cleared.
            if (timeAboveMaxDistance > 0)
            {   
                if(onStrainEnd.peckSwitch != null)
                    onStrainEnd.peckSwitch.Peck();
                timeAboveMaxDistance = 0;
                straininess.boolValue = false;
            }
        }

        if (myAnimator)
        {
            straininess.Update();
            myAnimator.SetFloat(floatParamName, straininess.dampedValue);
        }   
    }

    void OnDrawGizmosSelected()
    {
        if (joint)
        {
            Gizmos.color = Color.yellow;
            Vector3 from = joint.transform.position;
            Vector3 dir = JointDelta().normalized;
            Gizmos.DrawLine(from, from + dir * 1);
        }
    }
}
