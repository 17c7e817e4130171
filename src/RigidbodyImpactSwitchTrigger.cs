/*
 * Counts ongoing collisions with objects in the layer mask and pecks only when the count rises
 * from zero to one, so touching several such objects at once pecks once.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RigidbodyImpactSwitchTrigger : MonoBehaviour
{
    public LayerMask layerMask;
    public SwitchReference switchReference;

    int collisionCount;

    void Start()
    {
        switchReference.Initialize();
    }

    void OnCollisionEnter(Collision col)
    {
        if ((layerMask.value & (1 << col.gameObject.layer)) != 0)
        {
            collisionCount++;
            if (collisionCount == 1)
            {
                switchReference.peckSwitch.Peck();
            }
        }
    }

    void OnCollisionExit(Collision col)
    {
        if ((layerMask.value & (1 << col.gameObject.layer)) != 0)
        {
            collisionCount--;
        }
    }
}
