/*
 * Sets the Rigidbody's centre of mass to a local offset at Start, unless useDefault is set, and
 * draws it as a gizmo while selected.
 */
using UnityEngine;

public class CenterOfMass : MonoBehaviour {

    public Vector3 offset = new Vector3();
    public bool useDefault;
    Rigidbody rb;
    // Start is called before the first frame update
    private void Start() {
        rb = GetComponent<Rigidbody>();
        if (!useDefault) {
            rb.centerOfMass = offset;
        }
        
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = new Color(1, 0, 0, 0.75F);
        Vector3 offsetToDraw;
        // Before Start has run, as in edit mode, rb is unset, so the configured offset is drawn
        // instead of the body's value.
        if (rb) {
            offsetToDraw = rb.centerOfMass;
        } else {
            offsetToDraw = offset;
        }
        // TransformDirection rotates the local offset into world space without applying scale.
        Gizmos.DrawSphere(transform.position + transform.TransformDirection(offsetToDraw), 0.05f);
    }
}
