/*
 * Plays a named FMOD one-shot at customSoundTransform when one is assigned, otherwise at this
 * object's own position.
 */
using UnityEngine;

public class AudioEventCatcher : MonoBehaviour
{
    public Transform customSoundTransform;

    void PlayAudioEvent(string eventName)
    {
        if (customSoundTransform)
        {
            AudioManager.TriggerOneShotEvent(eventName, customSoundTransform);
        }
        else
        {
            AudioManager.TriggerOneShotEvent(eventName, transform);
        }
    }
}
