/*
 * Plays one punctuation particle effect at a time for a character. The string and int lookups
 * resolve a ParticleSystem from the configured list. The shared overload then stops any current
 * effect before playing the new one and remembering it. Effects started from animation events are
 * flagged, so ClearAnimationEventOveriddes stops only those, and OnEnable replays the remembered
 * effect.
 */
using System;
using UnityEngine;

[Serializable]
public class Punctuates
{

    public PunctuationParticle[] punctationParticles;

    [HideInInspector]
    public ParticleSystem currentlyPlayingSystem;

    [HideInInspector] public bool isOverriddenByAnimationEvent;

    [Header("debug")]
    public bool logVerbose;


    public void ClearPunctuation()
    {

        if (logVerbose) Debug.Log("clearing punctuation");

        if (currentlyPlayingSystem)
        {
            currentlyPlayingSystem.Stop();
            currentlyPlayingSystem = null;
        }
    }

    public void ClearAnimationEventOveriddes()
    {
        if (isOverriddenByAnimationEvent)
        {
            isOverriddenByAnimationEvent = false;
            ClearPunctuation();
        }
    }


    public void SetPunctuation(string name, bool fromAnimationEvent = false)
    {

        ParticleSystem particleSystemToEmit = null;

        // Linear search where the first matching entry wins, so a duplicate name hides any later
        // entry with that name.
        foreach (PunctuationParticle punctuationParticle in punctationParticles)
        {
            if (punctuationParticle.stringName == name)
            {
                particleSystemToEmit = punctuationParticle.particleSystem;
                break;
            }
        }

        // An unknown name only logs; the effect already playing keeps going.
        if (particleSystemToEmit == null)
        {
            Debug.Log("there is no particle system of the name: " + name);
            return;
        }

        SetPunctuation(particleSystemToEmit, fromAnimationEvent);

    }

    public void SetPunctuation(int number, bool fromAnimationEvent = false)
    {
        ParticleSystem particleSystemToEmit = null;

        foreach (PunctuationParticle punctuationParticle in punctationParticles)
        {
            if (punctuationParticle.intName == number)
            {
                particleSystemToEmit = punctuationParticle.particleSystem;
                break;
            }
        }

        if (particleSystemToEmit == null)
        {
            Debug.Log("there is no particle system of the number: " + number);
            return;
        }

        SetPunctuation(particleSystemToEmit, fromAnimationEvent);
    }

    public void SetPunctuation(ParticleSystem particleSystem, bool fromAnimationEvent)
    {
        // Stopping the previous effect first keeps at most one effect running through this class.
        ClearPunctuation();
        if (logVerbose) Debug.Log("requesting punctuation: " + particleSystem);

        particleSystem.Play();
        currentlyPlayingSystem = particleSystem;

        // Overwritten on every request, so a later request that is not from an animation event
        // clears the flag.
        isOverriddenByAnimationEvent = fromAnimationEvent;

    }

    public void OnEnable()
    {
        // Restarts the remembered effect, if there is one, when the owner is enabled again.
        if(currentlyPlayingSystem) currentlyPlayingSystem.Play();
    }

}
