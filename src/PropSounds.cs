/*
 * Chooses and plays FMOD events for one prop: impact one-shots, looping drag and water-movement
 * sounds, splash and emerge cues, and grab and release sounds. Initialize must run first, because
 * it adds the SurfaceTracker and stores the prop that every other method reads, and it back-fills
 * empty surface events. Collision enter and exit callbacks keep contact counters that gate
 * impacts. Update reads the static counter each frame to start, retune or stop the drag loop, and
 * GetNormalizedVelocity turns raw speeds into 0..1 event parameters.
 */
using UnityEngine;

using Random = UnityEngine.Random;

[System.Serializable]
public struct MultiSurfaceAudioEvents
{
    [FMODUnity.EventRef] public string eventGrass;
    [FMODUnity.EventRef] public string eventConcrete;
    [FMODUnity.EventRef] public string eventWood;
    [FMODUnity.EventRef] public string eventTable;
    [FMODUnity.EventRef] public string eventDirt;

    /// <summary>
    /// Maps each surface onto a stored slot. For example, Gravel and Dumpster reuse the concrete
    /// event and Mud reuses grass. DeepWater and any unlisted surface return null.
    /// </summary>
    public string GetEvent(FootstepSurface surface)
    {
        if (surface == FootstepSurface.Grass) return eventGrass;
        if (surface == FootstepSurface.Concrete) return eventConcrete;
        if (surface == FootstepSurface.Wood) return eventWood;
        if (surface == FootstepSurface.Table) return eventTable;
        if (surface == FootstepSurface.Dirt) return eventDirt;


        if (surface == FootstepSurface.Blanket) return eventGrass;
        if (surface == FootstepSurface.DeepWater) return null; // never make impact sounds when underwater 
        if (surface == FootstepSurface.Water) return eventGrass;

        // edge surfaces
        if (surface == FootstepSurface.Bush) return eventGrass;
        if (surface == FootstepSurface.Cardboard) return eventConcrete;
        if (surface == FootstepSurface.Fence) return eventWood;
        if (surface == FootstepSurface.Dumpster) return eventConcrete;
        if (surface == FootstepSurface.Mud) return eventGrass;
        if (surface == FootstepSurface.Squelch) return eventGrass;
        if (surface == FootstepSurface.Gravel) return eventConcrete;
        if (surface == FootstepSurface.Gate) return eventConcrete;
        if (surface == FootstepSurface.Bikewheel) return eventConcrete;

        return null;
    }

    /// <summary>
    /// When events are left blank, fill them in with sensible defaults, if possible.
    /// Can use default values from shared blocks, or universal defaults.
    /// </summary>
    /// <param name="prop"></param>
    public void FillInMissingValuesForImpact(Prop prop)
    {
        // Fills slots in a chain: grass from the shared fallback, concrete from grass, wood and
        // table from concrete, dirt from grass. With only eventGrass authored, all five end up as
        // that event. If grass is empty and fallbacks are off, an authored concrete event still
        // fills wood and table, while dirt stays empty.
        if (GameSettings.currentSettings.playFallbackSounds && string.IsNullOrEmpty(eventGrass))
        {
            if (GameSettings.currentSettings.logFallbackSounds)
            {
                Debug.Log("adding a fallback impact sound to " + prop);
            }
            
            eventGrass = SharedAudioEvents.instance.fallbackImpact;
        }

        // This must run after the grass step and before the wood and table steps, because each
        // copy reads a slot filled above it.
        if (string.IsNullOrEmpty(eventConcrete))
        {
            eventConcrete = eventGrass;
        }

        if (string.IsNullOrEmpty(eventWood))
        {
            eventWood = eventConcrete;
        }

        if (string.IsNullOrEmpty(eventTable))
        {
            eventTable = eventConcrete;
        }

        if (string.IsNullOrEmpty(eventDirt))
        {
            eventDirt = eventGrass;
        }
    }

    public void FillInMissingValuesForDrag(Prop prop)
    {
        // Only wood borrows from concrete here. Other empty drag slots stay empty, which makes
        // GetDragEvent fall through to the weight-class drag sounds for those surfaces.
        if (string.IsNullOrEmpty(eventWood) && !string.IsNullOrEmpty(eventConcrete))
        {
            eventWood = eventConcrete;
        }
    }
}

/// <summary>
/// Counts contacts per category so each run of overlapping contacts plays at most one impact. It
/// also tracks which looping FMOD instances it started, so Update and OnDestroy can end them.
/// </summary>
[System.Serializable]
public struct PropSounds
{
    // Will try to play this event on grab
    [FMODUnity.EventRef] public string eventPropGrab;
    // Will try to play this event on release
    [FMODUnity.EventRef] public string eventPropRelease;

    public MultiSurfaceAudioEvents impactEvents;
    public MultiSurfaceAudioEvents specialDrags;

    // determines how the prop responds to water volumes
    public PropWaterWeightClass waterWeightClass;
    public enum PropWaterWeightClass
    {
        Default,
        Light,
        Medium,
        Heavy
    }

    // The prop weight used for determining what sound to make when dragging it around
    public PropDragWeightClass dragWeightClass;
    public enum PropDragWeightClass
    {
        Default,
        Light,
        Heavy = 3
    }

    // impact collisions
    int staticCollisionCount;
    int propCollisionCount;
    int gooseCollisionCount;
    /// <summary>
    /// Set by the first static contact after Initialize, which stays silent; only later first
    /// contacts play the light-tap impact.
    /// </summary>
    bool firstImpactHasHappened;
    public SecondaryImpactLimiter secondaryImpactLimiter;

    /// <summary>
    /// True while waterMovementInstance is running, so Update starts the loop once and ends it
    /// once, with the tail one-shot.
    /// </summary>
    bool playingWaterSound;
    FMOD.Studio.EventInstance waterMovementInstance;

    FMOD.Studio.EventInstance dragEventInstance;
    /// <summary>
    /// Name of the event in dragEventInstance, compared each frame with GetDragEvent's result.
    /// </summary>
    string currentDragEvent;
    bool dragIsPlaying;

    SurfaceTracker surfaceTracker;

    [Header("drag limits")]
    public bool hasCustomDragLimits;
    public float customDragMin;
    public float customDragMax;

    // VERY DEPRICATED BUT SHOULD BE KEPT FOR REFERENCE
    [Header("Honking (depricated, reference only)")]
    public bool hasCustomHonkSound;
    [FMODUnity.EventRef]
    public string customHonkSound;
    public bool hasCustomHonkInsideSound;
    [FMODUnity.EventRef]
    public string customHonkInsideSound;

    [Header("Honking (new format)")]
    [FMODUnity.EventRef]
    public string[] customHonkSounds;
    [FMODUnity.EventRef]
    public string[] customHonkInsideSounds;

    /// <summary>
    /// Time.time of the latest frame with splashes. wasInWater marks that the emerge sound is still
    /// owed.
    /// </summary>
    float lastSplashTime;
    bool wasInWater;
    [Header("debug")]
    public bool logVerbose;
    Prop prop;

    public void OnCollisionEnter(Collision col)
    {
        // Objects on layer 10 or 13 count as static contacts, which drive both impact sounds and
        // the drag loop in Update.
        if (col.gameObject.layer == 10 || col.gameObject.layer == 13)
        {
            staticCollisionCount++;

            // Only the first open static contact plays. If shared data allows secondary impacts,
            // contacts that overlap an open one are also considered, but secondaryImpactLimiter
            // throttles them.
            if (staticCollisionCount == 1 
            || (GameManager.instance.propSharedData.allowSecondaryCollisionSounds && staticCollisionCount > 1))
            {
                if (staticCollisionCount > 1)
                {
                    // This sound is for a second+ collision with the wall - experimently try being very relaxed at this point.
                    // rejection criteria 2: very relaxed

                    // it's dependent on settings in the shared prop data component, but we still need to make sure that this secondary impact is not occuring too soon or too often
                    if (secondaryImpactLimiter.IsAllowed())
                    {
                        TriggerSoundImpact(col, surfaceTracker.surface);
                    }
                }
                else if (!firstImpactHasHappened)
                {
                    firstImpactHasHappened = true;
                }
                else
                {
                    // this sound is a light tap, because we're making it the moment we pick the prop 
                    // up for it being put down, or possibly for it being thrown

                    // rejection criteria 1: we're being held by the goose
                    if (prop.heldBy && prop.heldBy.goose)
                    {
                        Debug.Log("ignoring prop sound because prop is held by goose");
                    }
                    else
                    {
                        TriggerSoundImpact(col, surfaceTracker.surface);
                    }
                }
            }
        }

        var propPropCollisionSoundMask = GameManager.instance.propSharedData.propPropCollisionSoundMask;
        // A layer is in the mask when OR-ing its bit changes nothing. With mask 0b0100 and layer
        // 2, 1 << 2 is 0b0100, so the test passes. These hits always use the concrete event, not
        // the tracked surface.
        if (propPropCollisionSoundMask == (propPropCollisionSoundMask | (1 << col.gameObject.layer)))
        {
            propCollisionCount++;
            if (propCollisionCount == 1)
            {
                TriggerSoundImpact(col, FootstepSurface.Concrete);
            }
        }

        var propGooseCollisionSoundMask = GameManager.instance.propSharedData.propGooseCollisionSoundMask;
        if (propGooseCollisionSoundMask == (propGooseCollisionSoundMask | (1 << col.gameObject.layer)))
        {
            gooseCollisionCount++;
            if (gooseCollisionCount == 1)
            {
                // Goose contacts use the grass event and scale the normalized velocity by the
                // shared scalar. For example, 0.6 normalized times a scalar of 0.5 sends 0.3.
                TriggerSoundImpact(col, FootstepSurface.Grass, velocityScalar: GameManager.instance.propSharedData.propGooseCollisionSoundVelocityScalar);
            }
        }
    }

    public void OnCollisionExit(Collision col)
    {
        // Each decrement mirrors the same layer or mask test in OnCollisionEnter. This is what
        // lets a counter return to 0 only once every contact of that kind has ended, so both tests
        // must change together.
        if (col.gameObject.layer == 10 || col.gameObject.layer == 13)
        {
            staticCollisionCount--;
        }

        var propPropCollisionSoundMask = GameManager.instance.propSharedData.propPropCollisionSoundMask;
        if (propPropCollisionSoundMask == (propPropCollisionSoundMask | (1 << col.gameObject.layer)))
        {
            propCollisionCount--;
        }

        var propGooseCollisionSoundMask = GameManager.instance.propSharedData.propGooseCollisionSoundMask;
        if (propGooseCollisionSoundMask == (propGooseCollisionSoundMask | (1 << col.gameObject.layer)))
        {
            gooseCollisionCount--;
        }
    }

    public void Initialize(Prop prop)
    {
        // The tracker's current surface picks impact and drag events. Every other method reads
        // surfaceTracker and prop, so this call has to come before any collision or Update.
        surfaceTracker = prop.gameObject.AddComponent<SurfaceTracker>();
        this.prop = prop;
        impactEvents.FillInMissingValuesForImpact(prop);
        specialDrags.FillInMissingValuesForDrag(prop);

        secondaryImpactLimiter.Initialize();
    }

    public void TriggerSoundGrab(BeakHandle handle)
    {
        if (GameSettings.currentSettings.mutePropSounds)
        {
            return;
        }

        // The handle's own grab sound wins over the prop's. The shared fallback plays only when
        // both are empty and fallbacks are enabled.
        if (!string.IsNullOrEmpty(handle.specialGrabSound))
        {
            AudioManager.TriggerOneShotEvent(handle.specialGrabSound, prop.transform);
        }
        else if (!string.IsNullOrEmpty(eventPropGrab))
        {
            AudioManager.TriggerOneShotEvent(eventPropGrab, prop.transform);
        }
        else if (GameSettings.currentSettings.playFallbackSounds)
        {
            AudioManager.TriggerOneShotEvent(SharedAudioEvents.instance.fallbackGrab, prop.transform);
        }
    }

    public void TriggerSoundRelease(BeakHandle handle)
    {
        if (GameSettings.currentSettings.mutePropSounds)
        {
            return;
        }

        // Unlike grab, handle may be null here; then the prop's release event or the fallback is
        // used.
        if (handle != null && !string.IsNullOrEmpty(handle.specialReleaseSound))
        {
            AudioManager.TriggerOneShotEvent(handle.specialReleaseSound, prop.transform);
        }
        else if (!string.IsNullOrEmpty(eventPropRelease))
        {
            AudioManager.TriggerOneShotEvent(eventPropRelease, prop.transform);
        }
        else if (GameSettings.currentSettings.playFallbackSounds)
        {
            AudioManager.TriggerOneShotEvent(SharedAudioEvents.instance.fallbackRelease, prop.transform);
        }
    }

    public void TriggerImpactForPutInHome()
    {
        // Uses the tracked surface and a fixed velocity of 0.2, since no collision supplies one.
        var e = impactEvents.GetEvent(surfaceTracker.surface);
        var velocity = 0.2f;
        AudioManager.TriggerOneShotEventWithParameters(e, prop.transform, SharedAudioEvents.paramImpactVelocity, velocity);
    }

    public void TriggerSoundImpact(Collision col, FootstepSurface surface, float velocityScalar = 1)
    {
        if (GameSettings.currentSettings.mutePropSounds)
        {
            return;
        }

        string e;

        // If a prop touching water also touches concrete, it plays the concrete impact; otherwise
        // it plays grass.
        if (surface == FootstepSurface.Water)
        {
            if (surfaceTracker.HasSurface(FootstepSurface.Concrete))
            {
                e = impactEvents.GetEvent(FootstepSurface.Concrete);
            }
            else
            {
                e = impactEvents.GetEvent(FootstepSurface.Grass);
            }
        }
        else
        {
            e = impactEvents.GetEvent(surface);
        }

        // Velocity is the collision's relative speed normalized between the shared cutoff and
        // maximum. It is scaled by velocityScalar for the event parameter, and the logged raw
        // magnitude gets the same scaling.
        var velocity = GetNormalizedVelocity(col.relativeVelocity, SharedAudioEvents.instance.impactMinCutoffSpeed, 
            SharedAudioEvents.instance.impactMaxSpeed);

        AudioManager.TriggerOneShotEventWithParameters(e, prop.transform, SharedAudioEvents.paramImpactVelocity, velocity * velocityScalar);

        if (logVerbose || GameManager.instance.propSharedData.logAllImpactSounds)
        {
            Debug.Log(prop + " triggering impact sound ( " + surface + " ). Raw velocity: "
                + (col.relativeVelocity.magnitude * velocityScalar) + " Normalized velocity: " + velocity);
        }

        // Some surfaces add a second layered event from shared data, played on top of the base
        // impact with the same velocity.
        if (GameManager.instance.propSharedData.TryGetImpactSoundLayer(surface, out var layeredSoundEvent))
        {
            AudioManager.TriggerOneShotEventWithParameters(layeredSoundEvent, prop.transform, SharedAudioEvents.paramImpactVelocity, velocity * velocityScalar);
        }
    }

    public void PlayImpactSoundTest(float speed)
    {
        AudioManager.TriggerOneShotEventWithParameters(impactEvents.eventGrass, prop.transform, SharedAudioEvents.paramImpactVelocity, speed);
    }

    /// <summary>
    /// Clamps the speed into [min, max] and maps it to 0..1, so anything at or below min gives 0,
    /// which callers read as not moving. With min 1 and max 5, speed 3 gives 0.5, speed 0.5 gives 0
    /// and speed 8 gives 1. When lateral is set, the velocity first passes through
    /// Lateral.LateralVector.
    /// </summary>
    public static float GetNormalizedVelocity(Vector3 velocity, float min, float max, bool lateral = false)
    {
        if (lateral)
        {
            velocity = Lateral.LateralVector(velocity);
        }

        var speed = Mathf.Clamp(velocity.magnitude, min, max);
        return Mathf.InverseLerp(min, max, speed);
    }

    float GetNormalizedWaterVelocity()
    {
        return GetNormalizedVelocity(prop.cachedVelocity, 
            SharedAudioEvents.instance.waterMinCutoffSpeed, SharedAudioEvents.instance.waterMaxSpeed, lateral: true);
    }

    private string GetDragEvent()
    {
        // Lookup order is: an authored special drag for the surface, then dirt, then water or deep
        // water, then the weight-class default.
        var specialSurfaceEvent = specialDrags.GetEvent(surfaceTracker.surface);
        if (!string.IsNullOrEmpty(specialSurfaceEvent))
        {
            return specialSurfaceEvent;
        }
        
        if (surfaceTracker.surface == FootstepSurface.Dirt)
        {
            return SharedAudioEvents.GetDragDirtEvent(dragWeightClass);
        }

        if (surfaceTracker.surface == FootstepSurface.Water || surfaceTracker.surface == FootstepSurface.DeepWater)
        {
            return SharedAudioEvents.GetWaterMovementEvent(waterWeightClass);
        }

        return SharedAudioEvents.GetDragEvent(dragWeightClass);
    }

    public void Update()
    {
        // HANDLE WATER MOVEMENT SOUNDS
        bool stillFloating = false;
        // The water loop keeps running only while the prop floats above the water cutoff speed.
        // Otherwise stillFloating stays false, which ends the loop and plays the tail further
        // down.
        if (prop.floaties.floating)
        {
            // While in water, play swirly water based on velocity

            var waterSpeed = GetNormalizedWaterVelocity();
            if (waterSpeed > 0)
            {
                if ( ! playingWaterSound)
                {
                    // just started the water sound, also make a bubble sound

                    playingWaterSound = true;
                    // Starting the loop also fires the head one-shot, which pairs with the tail
                    // one-shot fired when the loop ends.
                    waterMovementInstance = AudioManager.BeginEvent(SharedAudioEvents.GetWaterMovementEvent(waterWeightClass),
                         prop.transform, startNow: true);
                    AudioManager.TriggerOneShotEvent(SharedAudioEvents.instance.eventWaterHead, prop.transform);
                }
                stillFloating = true;
                waterMovementInstance.setParameterValue(SharedAudioEvents.paramWaterSpeed, waterSpeed);
                waterMovementInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(prop.transform.position));
            }
        }

        // DRAGGING SOUND
        bool stillDragging = false;
        // Drag needs at least one open static contact. A distant or kinematic prop counts as speed
        // 0, which stops the loop this frame.
        if (staticCollisionCount > 0)
        {
            float dragSpeed;

            if (prop.isDistant || prop.rb.isKinematic)
            {
                dragSpeed = 0;
            }
            else
            {
                var minSpeed = SharedAudioEvents.instance.dragMinCutoffSpeed;
                var maxSpeed = SharedAudioEvents.instance.dragMaxSpeed;

                if (hasCustomDragLimits)
                {
                    minSpeed = customDragMin;
                    maxSpeed = customDragMax;
                }

                dragSpeed = GetNormalizedVelocity(prop.cachedVelocity, minSpeed, maxSpeed);
            }
            
            if (dragSpeed > 0)
            {
                var thisDragEvent = GetDragEvent();
                
                if (!dragIsPlaying)
                {
                    dragEventInstance = AudioManager.BeginEvent(thisDragEvent, prop.transform, 
                        startNow: true);
                    dragIsPlaying = true;
                    currentDragEvent = thisDragEvent;
                }
                else
                {
                    // When the surface maps to a different event, the loop is ended and restarted
                    // with the new one, because an instance plays a single event.
                    if (currentDragEvent != thisDragEvent)
                    {
                        // oh no we changed between something 3D and something 2D, restart the event to allow that
                        AudioManager.EndEvent(dragEventInstance);
                        dragEventInstance = AudioManager.BeginEvent(thisDragEvent, prop.transform, 
                            startNow: true);
                        currentDragEvent = thisDragEvent;
                    }
                }

                var paramToUse = SharedAudioEvents.paramDragSpeed;
                // Water drag events take the water speed parameter instead of the drag speed one.
                if (surfaceTracker.surface == FootstepSurface.Water || surfaceTracker.surface == FootstepSurface.DeepWater)
                {
                    paramToUse = SharedAudioEvents.paramWaterSpeed;
                }

                dragEventInstance.setParameterValue(paramToUse, dragSpeed);
                dragEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(prop.transform.position));
                stillDragging = true;
            }
        }
        // Both end checks come after both blocks, so a frame that leaves stillDragging or
        // stillFloating unset stops the matching loop exactly once.
        if (dragIsPlaying && !stillDragging)
        {
            AudioManager.EndEvent(dragEventInstance);
            dragIsPlaying = false;
        }

        if (!stillFloating && playingWaterSound)
        {
            AudioManager.EndEvent(waterMovementInstance);
            playingWaterSound = false;
            AudioManager.TriggerOneShotEvent(SharedAudioEvents.instance.eventWaterTail, prop.transform);
        }
        
        if (prop.wettable.kindsOfWet.causeSplashes)
        {
            // The submerge sound only plays after at least a 0.5 s gap, so constant splashing does
            // not retrigger it.
            if (lastSplashTime < Time.time - 0.5f)
            {
                AudioManager.TriggerOneShotEvent(SharedAudioEvents.GetSubmergeEvent(waterWeightClass), prop.transform.position);
            }

            lastSplashTime = Time.time;
            wasInWater = true;
        }
        else if (wasInWater)
        {
            // Emerge plays on the first frame without splashes after any splashing frame. Clearing
            // wasInWater keeps it from repeating.
            AudioManager.TriggerOneShotEvent(SharedAudioEvents.GetEmergeEvent(waterWeightClass), prop.transform.position);
            wasInWater = false;
        }
    }

    public void OnDestroy()
    {
        // Ends both loop instances whether or not they were started.
        AudioManager.EndEvent(dragEventInstance);
        AudioManager.EndEvent(waterMovementInstance);
    }

    public void AuditSingle(string eventName, string logMessage)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.Log($"{prop} is has no fmod event for: {logMessage}", prop);
        }
    }

    public void Audit(bool allSurfaceTypes = false)
    {
        // Logs each empty event. Grab, release and grass impact are always checked; the other
        // impact slots and the concrete drag are checked only with allSurfaceTypes. After
        // Initialize, impact slots may already hold filled-in values.
        AuditSingle(eventPropGrab, "grab");
        AuditSingle(eventPropRelease, "release");
        AuditSingle(impactEvents.eventGrass, "impact grass");
        
        if (allSurfaceTypes)
        {
            AuditSingle(impactEvents.eventConcrete, "impact concrete");
            AuditSingle(impactEvents.eventWood, "impact wood");
            AuditSingle(impactEvents.eventTable, "impact table");
            AuditSingle(specialDrags.eventConcrete, "drag concrete");
        }
    }
}
