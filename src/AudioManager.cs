/*
 * Static wrappers over the FMOD RuntimeManager. The one-shot overloads play by name with no
 * position, at a point, or at a transform, and each returns early on an empty name. A
 * parameterised one-shot creates its own instance. BeginEvent and EndEvent create and tear down
 * long-running instances that callers keep.
 */
using UnityEngine;

using FMOD.Studio;
using FMODUnity;

//static helpers for handling audio events
public class AudioManager
{
    //only for 2d sounds - no position is given
    public static void TriggerOneShotEvent(string eventName)
    {
        // An empty name only logs a warning and plays nothing.
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.LogWarning("Attempting to play FMOD sound but no event was provided");
            return;
        }

        EventDescription eventDescription = RuntimeManager.GetEventDescription(eventName);

        if (!eventDescription.isValid())
        {
            Debug.LogError("Attempting to play FMOD event, but event is invalid: " + eventName);
            return;
        }


        bool is3d;
        // A 3D event is still played, only with a warning, since no position is available here.
        eventDescription.is3D(out is3d);

        if (is3d)
        {
            Debug.LogWarning("Attempting to play 3D FMOD sound with no position");
        }
        RuntimeManager.PlayOneShot(eventName);
    }
    public static void TriggerOneShotEvent(string eventName, Vector3 position)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.LogError("Attempting to play FMOD sound but no event was provided");
            return;
        }
        
        RuntimeManager.PlayOneShot(eventName, position);
    }
    public static void TriggerOneShotEvent(string eventName, Transform transform)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.LogError("Attempting to play FMOD sound but no event was provided");
            return;
        }

        // Reads SharedAudioEvents.instance on every call, so that object must exist before this
        // overload is used.
        if (SharedAudioEvents.instance.logOneShots)
        {
            Debug.Log("playing FMOD event: +" + eventName + " from: " + transform);
        }
        // A null transform falls back to the unpositioned overload's behaviour rather than
        // failing.
        if (transform == null)
        {
            Debug.LogWarning("Attempting to play FMOD sound attached to transform, but no transform is null\nAttempting to play without transform position");
            RuntimeManager.PlayOneShot(eventName);
            return;
        }

        RuntimeManager.PlayOneShot(eventName, transform.position);
    }

    public static void TriggerOneShotEventWithParameters(string eventName, Transform transform, string parameterName, float parameterValue) {

        if(string.IsNullOrEmpty(eventName)) {
            return;
        }

        if (SharedAudioEvents.instance.logOneShots)
        {
            Debug.Log("playing FMOD SOUND +" + eventName + " with: " + parameterName + " set to " + parameterValue);
        }

        // Uses an instance instead of PlayOneShot so the parameter can be set before starting. It
        // is released right after start, so FMOD frees it once playback ends.
        EventInstance audioRef = RuntimeManager.CreateInstance(eventName);
        audioRef.setParameterValue(parameterName, parameterValue);

        audioRef.set3DAttributes(RuntimeUtils.To3DAttributes(transform.gameObject));

        audioRef.start();
        audioRef.release();
    }

    public static StudioEventEmitter AddEmitter(string eventName, GameObject gameObject)
    {
        var emitter = gameObject.AddComponent<StudioEventEmitter>();
        emitter.Event = eventName;

        return emitter;
    }

    public static EventInstance BeginEvent(string eventName, Transform transform, bool startNow = true)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.LogWarning("I've been asked to begin an event, but there is no eventName");
            // Returns a default handle that fails isValid, so a later EndEvent on it does nothing.
            return new EventInstance();
        }

        EventInstance eventInstance = RuntimeManager.CreateInstance(eventName);

        // The position is taken once from the transform here and is not updated afterwards by this
        // helper.
        eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform.gameObject));

        if (startNow)
        {
            eventInstance.start();
        }

        return eventInstance;
    }
    public static void EndEvent(EventInstance eventInstance)
    {
        if (eventInstance.isValid())
        {
            // Stops without a fade-out, then releases the handle.
            eventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            eventInstance.release();
        }
    }
    
}
