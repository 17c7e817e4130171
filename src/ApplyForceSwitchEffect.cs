/*
 * Kicks the parent Rigidbody when the switch changes state: it stops current motion, adds the set
 * torque as a velocity change, and pushes along the direction from the user's effector to this
 * object.
 */
using UnityEngine;

public class ApplyForceSwitchEffect : MonoBehaviour, ISwitchEffect
{
    Rigidbody rigi;
    public Vector3 torque;
    public float strength;



    void Start()
    {
        rigi = GetComponentInParent<Rigidbody>();
        if ( rigi == null )
            Debug.LogWarning( "the apply force effect: " + gameObject.name + " has no no rigidbody so it won't work." );
    }
    public void SetState( int state, SwitchUser switchUser )
    {

        Vector3 forward = Vector3.forward;

        // With no user the push goes along world forward.
        if ( switchUser != null )
        {
            forward = ( transform.position - switchUser.effectorTransform.position ).normalized;
        }

        rigi.velocity = Vector3.zero;
        rigi.angularVelocity = Vector3.zero;

        rigi.AddRelativeTorque( torque, ForceMode.VelocityChange );
        rigi.AddForceAtPosition( forward * strength, transform.position );

    }
}
