/*
 * Resets any Prop whose rigidbody collides with this object back to its position.
 */
using UnityEngine;

public class EdgeOfTheWorld : MonoBehaviour
{
    private void OnCollisionEnter(Collision col) {
        Prop prop = col.rigidbody.GetComponent<Prop>();
        if (prop) {
            prop.ResetPosition();
        }
    }


}
