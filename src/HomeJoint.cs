/*
 * Attaches a ConfigurableJoint to a prop when it is put into this home, tying it to connectedBody
 * as a cork or a drawer. Awake subscribes to the PropHome on the same object, Start initializes
 * the three switch references, and one joint exists until it is destroyed. With breakWithTime set,
 * Update times how long the joint stays stretched beyond breakDistance, pecks the strain switches
 * on entering and leaving that state, and destroys the joint once the time limit passes.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class HomeJoint : MonoBehaviour
{
    public Rigidbody connectedBody;
    public JointType jointType;
    public SwitchReference onJointBreakCustom;
    public SwitchReference onStrainStart;
    public SwitchReference onStrainEnd;
    public float breakDistance = .07f;
    public float timeRequiredBeforeBreak = 2;
    public enum JointType { Cork, Drawer}
    ConfigurableJoint joint;
    

    float timeAboveMaxDistance;
    bool isStraining;

    public bool breakWithTime;


    public void Awake()
    {
        PropHome propHome = GetComponent<PropHome>();
        // Requires a PropHome on this object.
        propHome.onPutInHome += OnPutInHome;
    }

    public void Start()
    {
        onJointBreakCustom.Initialize();

        onStrainStart.Initialize();
        onStrainEnd.Initialize();
    }

    public void OnPutInHome(Prop prop)
    {
        // One joint at a time; once CustomBreak destroys it, Unity's null comparison lets the next
        // placement create a new one.
        if (joint == null)
        {
            joint = prop.rb.gameObject.AddComponent<ConfigurableJoint>();

            joint.connectedBody = connectedBody;

            SetUpJoint(jointType, joint);

            BreakJointSwitchEffect breakJointSwitchEffect = prop.GetComponent<BreakJointSwitchEffect>();

            if ((breakJointSwitchEffect != null))
            {
                breakJointSwitchEffect.joint = joint;
            }
        }
    }

    /// <summary>
    /// Cork: only the prop's Y axis may move, within 0.001 on a stiff, heavily damped spring, and
    /// the joint breaks above a force of 600. Drawer: axis up makes the joint's X axis the prop's
    /// local up, so it slides along that direction up to 4.44 while xDrive pulls it toward the
    /// joint's target position.
    /// </summary>
    public static void SetUpJoint(JointType jointType, ConfigurableJoint joint)
    {
        if (jointType == JointType.Cork)
        {
            joint.xMotion = ConfigurableJointMotion.Locked;
            joint.yMotion = ConfigurableJointMotion.Limited;
            joint.zMotion = ConfigurableJointMotion.Locked;

            joint.angularXMotion = ConfigurableJointMotion.Locked;
            joint.angularYMotion = ConfigurableJointMotion.Locked;
            joint.angularZMotion =ConfigurableJointMotion.Locked;

            SoftJointLimitSpring linearLimitSpring;
            linearLimitSpring = new SoftJointLimitSpring();
            linearLimitSpring.spring = 2000;
            linearLimitSpring.damper = 1000;

            joint.linearLimitSpring = linearLimitSpring;

            SoftJointLimit linearLimit;
            linearLimit = new SoftJointLimit();
            linearLimit.limit = .001f;

            joint.linearLimit = linearLimit;

            joint.breakForce = 600;
        } else if (jointType == JointType.Drawer)
        {
            joint.axis = Vector3.up;
            joint.secondaryAxis = Vector3.right;

            joint.xMotion = ConfigurableJointMotion.Limited;
            joint.yMotion = ConfigurableJointMotion.Locked;
            joint.zMotion = ConfigurableJointMotion.Locked;

            joint.angularXMotion = ConfigurableJointMotion.Locked;
            joint.angularYMotion = ConfigurableJointMotion.Locked;
            joint.angularZMotion = ConfigurableJointMotion.Locked;

            SoftJointLimitSpring linearLimitSpring;
            linearLimitSpring = new SoftJointLimitSpring();
            linearLimitSpring.spring = 17.45f;

            joint.linearLimitSpring = linearLimitSpring;

            SoftJointLimit linearLimit;
            linearLimit = new SoftJointLimit();
            linearLimit.limit = 4.44f;

            joint.linearLimit = linearLimit;

            JointDrive jd = new JointDrive();
            jd.positionSpring = 120;
            jd.positionDamper = 40;
            jd.maximumForce = float.MaxValue;

            joint.xDrive = jd;
        }
    }

    /// <summary>
    /// Removes the joint and fires the custom break switch.
    /// </summary>
    public void CustomBreak()
    {
        Destroy(joint);
        onJointBreakCustom.peckSwitch.Peck(null, -1);
    }

    /// <summary>
    /// Squared world distance from the joint object's pivot to the connected anchor on
    /// connectedBody; compared with breakDistance squared, so 0.07 becomes 0.0049.
    /// </summary>
    float JointSqrDistance()
    {
        Vector3 posOfJoint = joint.transform.position;
        Vector3 posOfConnected = joint.connectedBody.transform.TransformPoint(joint.connectedAnchor);

        return (posOfJoint - posOfConnected).sqrMagnitude;
    }

    public void Update()
    {
        if (breakWithTime && joint)
        {
            if (JointSqrDistance() > breakDistance*breakDistance)
            {
                // A zero timer marks the first frame over the limit, so onStrainStart fires once
                // per strain.
                if (timeAboveMaxDistance == 0)
                {
                    if (onStrainStart.peckSwitch)
                    {
                        onStrainStart.peckSwitch.Peck(null, -1);
                    }
                }

                timeAboveMaxDistance += Time.deltaTime;

                // Strain must be continuous: with the default of 2, two seconds over the limit
                // breaks the joint, but any frame back under resets the timer.
                if (timeAboveMaxDistance > timeRequiredBeforeBreak)
                {
                    CustomBreak();
                }
            } else
            {
                // onStrainEnd fires only if a strain had started.
                if (timeAboveMaxDistance > 0)
                {
                    if (onStrainEnd.peckSwitch)
                    {
                        onStrainEnd.peckSwitch.Peck(null, -1);
                    }
                }

                timeAboveMaxDistance = 0;
            }
        }
    }
}
