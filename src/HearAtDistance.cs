/*
 * Decides whether a brain's head can hear this object: it must be within distance and, when honk
 * blockers apply, have no HonkBlocking collider in the way.
 */
using UnityEngine;

public class HearAtDistance : MonoBehaviour
{
    public int honkBlockingLayer;
    public bool isAffectedByHonkBlockers;
    public float distance;

    void Awake() 
    {
        honkBlockingLayer = LayerMask.NameToLayer("HonkBlocking");
    }

    void Start()
    {
        
    }

    public bool CanBeHeardBy(Brain brain)
    {
        return isActiveAndEnabled && IsInHearingRange(brain);
    }

    public bool IsInHearingRange(Brain brain)
    {
        Vector3 from = transform.position;
        Vector3 to = brain.head.position;
        Vector3 ray = to - from;
        // Squared lengths are compared to skip a square root; for example, distance 5 accepts
        // squared lengths below 25.
        if(ray.sqrMagnitude < distance * distance)
        {
            if(isAffectedByHonkBlockers)
            {
                int layerMask = 1 << honkBlockingLayer;
				// The ray runs from the head back toward this object and ignores triggers.
				return !Physics.Raycast(to, -ray, ray.magnitude, layerMask, QueryTriggerInteraction.Ignore);
            }
            return true;
        }
        return false;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.9f, 0.6f, 0.2f, 1.0f);
        Gizmos.DrawWireSphere(transform.position, distance);
    }
}
