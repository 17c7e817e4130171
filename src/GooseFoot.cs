/*
 * Counts the solid, non-goose colliders this foot trigger is touching, and plays a footstep sound
 * then raises onStep only when that count goes from zero to one. The sound event is looked up from
 * the surfaceTracker's surface and a step type taken from the parent Goose, else the parent
 * Brain's footstepper, else Walk. Exits lower the count, and disabling resets it and clears the
 * tracker, so a re-enabled foot starts counting from zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooseFoot : MonoBehaviour
{
    private AudioSource audioS;

    public FootstepSoundEvents footstepSoundEvents;
    int collisionCount;
    Goose goose;
    Brain brain;
    public Collider myMagicFloor;

    /// <summary>
    /// True only while a parent Goose is swimming; a foot with no Goose above it is never silenced.
    /// </summary>
    public bool silenced
    {
        get
        {
            return goose != null && goose.isSwimming;
        }
    }

    FootstepSurface surface
    {
        get
        {
            return surfaceTracker.surface;
        }
    }

    void Start()
    {
        goose = GetComponentInParent<Goose>();
        brain = GetComponentInParent<Brain>();
        if (surfaceTracker == null)
        {
            Debug.LogWarning("there is a bad goose foot on" + GetComponentInParent<Brain>());
        }
    }

    public delegate void FootstepEvent();
    public FootstepEvent onStep;
    const int gooseLayer = 8;

    [Header("debug")]
    public bool logVerbose = false;
    public SurfaceTracker surfaceTracker;

    public List<Collider> colliders;

    const string noFootstepTag = "NoFootstep";

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so a trigger is ignored unless it is myMagicFloor, while
    /// colliders on layer 8 or tagged NoFootstep are ignored even when solid.
    /// </summary>
    bool ShouldIgnore(Collider collider)
    {
        return collider.isTrigger && collider != myMagicFloor || collider.gameObject.layer == gooseLayer || collider.gameObject.CompareTag(noFootstepTag);
    }

    void OnTriggerEnter(Collider other)
    {
        if (ShouldIgnore(other))
        {
            return;
        }
        // Enter and exit run the same ShouldIgnore test, which keeps the count balanced for each
        // collider.
        collisionCount++;
        colliders.Add(other);
        if (logVerbose)
        {
            Debug.Log("foot collsion: total collsions: " + collisionCount);
        }
        // Only the first contact makes a step; touching a second collider while still on the first
        // raises the count but stays silent.
        if (collisionCount == 1)
        {
            PlayStepSound();
            if (onStep != null)
            {
                onStep();
            }
        }
    }

    private void PlayStepSound()
    {
        if(GameSettings.currentSettings.muteFootsteps)
        {
            return;
        }
        if (silenced)
        {
            return;
        }
        FootstepType stepType;
        if (goose != null)
        {
            stepType = goose.gooseSounds.GetFootstepType();
        }
        else if (brain != null)
        {
            stepType = brain.body.footstepper.GetFootstepType();
        }
        else
        {
            stepType = FootstepType.Walk;
        }
        string soundEvent = footstepSoundEvents.GetEvent(surface, stepType);
        // A missing event is logged but is still passed on to TriggerOneShotEvent.
        if (string.IsNullOrEmpty(soundEvent))
        {
            Debug.LogWarning(footstepSoundEvents + " has missing sound for " + surface + " " + stepType, this);
        }
        AudioManager.TriggerOneShotEvent(soundEvent, transform);
    }

    void OnTriggerExit(Collider other)
    {
        if (ShouldIgnore(other))
        {
            return;
        }
        collisionCount--;
        colliders.Remove(other);
        // Clamped so an exit with no matching enter, such as after OnDisable zeroed the count,
        // cannot go negative and stop the next contact from reaching 1.
        collisionCount = Mathf.Max(collisionCount, 0);
    }

    private void OnDisable()
    {
        collisionCount = 0;
        surfaceTracker.Clear();
    }
}
