/*
 * Forwards this object's collision enter and exit events to its ImpactSound, passing its own
 * transform.
 */
using UnityEngine;

//handling the collision sounds object
public class CollisionSounds : MonoBehaviour
{
    public ImpactSound impactSound;

    public void OnCollisionEnter(Collision col)
    {
        impactSound.OnCollisionEnter(col, transform);
    }

    public void OnCollisionExit(Collision col)
    {
        impactSound.OnCollisionExit(col, transform);
    }
}
