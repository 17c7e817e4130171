using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An impact sound shared by many CollisionSounds objects. Each forwards its collisions with its
/// own transform; contacts are counted per transform, so only the first contact of an object
/// sounds and resting on several colliders stays quiet.
/// </summary>
public class ImpactSound : ScriptableObject
{
    [FMODUnity.EventRef] public string impactEvent;
    public float minCutoffSpeed = 0.5f;
    public float maxSpeed = 8f;

    [NonSerialized] readonly Dictionary<Transform, int> contactCounts = new Dictionary<Transform, int>();

    public void OnCollisionEnter(Collision col, Transform where)
    {
        int count;
        contactCounts.TryGetValue(where, out count);
        contactCounts[where] = count + 1;
        if (count > 0)
        {
            return;
        }

        // Same 0..1 mapping as prop impacts; a hit at or below the cutoff is silent.
        float velocity = PropSounds.GetNormalizedVelocity(col.relativeVelocity, minCutoffSpeed, maxSpeed);
        if (velocity > 0f)
        {
            AudioManager.TriggerOneShotEventWithParameters(impactEvent, where, SharedAudioEvents.paramImpactVelocity, velocity);
        }
    }

    public void OnCollisionExit(Collision col, Transform where)
    {
        int count;
        if (contactCounts.TryGetValue(where, out count))
        {
            if (count <= 1)
            {
                contactCounts.Remove(where);
            }
            else
            {
                contactCounts[where] = count - 1;
            }
        }
    }
}
