/*
 * Each frame pushes every prop in the required PropZone's list by a force scaled with
 * Time.deltaTime. FixedForce applies fixedForce rotated by this transform; the two aim modes push
 * toward or away from aim, optionally flattened on Y, with length capped at aimForceStrength.
 */
using UnityEngine;

[RequireComponent(typeof(PropZone))]
public class PropForceZone : MonoBehaviour
{
    PropZone propZone;

    public AimMode aimMode;

    [Header("Fixed Force")]
    public Vector3 fixedForce;

    [Header("Aim")]
    public Transform aim;
    public float aimForceStrength;
    public enum AimMode { FixedForce, TowardsAim, AwayFromAim }

    public bool noForceOnYAxis;


    void Start()
    {
        propZone = GetComponent<PropZone>();
        
    }


    void Update()
    {
        foreach (var prop in propZone.props) {
            Vector3 force;
            if (aimMode == AimMode.FixedForce) {
                // Example: fixedForce (0,0,5) on a zone turned 90 degrees about Y gives (5,0,0).
                force = transform.rotation * fixedForce;
            } else {
                // Aim modes need aim assigned; fixedForce is not used in them.
                if (aimMode == AimMode.TowardsAim) {
                    force = aim.position - prop.transform.position;
                } else {
                    force = prop.transform.position - aim.position;
                }
                // Zeroing y before the cap means only horizontal distance counts toward
                // aimForceStrength.
                if (noForceOnYAxis) {
                    force.y = 0;
                }
                // The force is clamped in length. For example, a force of (4,0,-4) with strength 2
                // gives about (1.41,0,-1.41), keeping its direction.
                Vector3 maxDistForce = force.normalized * aimForceStrength;
                force = force.magnitude > aimForceStrength ? maxDistForce : force;
            }

            // Scaling by Time.deltaTime ties each push to frame length: a force of 10 during a
            // 0.02 second frame becomes 0.2.
            prop.rb.AddForce(force * Time.deltaTime);
        }
    }


    /// <summary>
    /// The gizmo draws only the fixed force direction, whatever the aim mode.
    /// </summary>
    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.Lerp(Color.red, Color.yellow, 0.5f);
        Gizmos.DrawSphere(transform.position, 0.1f);
        Gizmos.DrawLine(transform.position, transform.position + transform.rotation *fixedForce);
    }
}
