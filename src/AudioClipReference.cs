/*
 * Serializable pair of an audio clip and a 0–1 volume that starts at full volume.
 */
using UnityEngine;

[System.Serializable]
public class AudioClipReference
{
    public AudioClip clip;
    [Range(0, 1)]
    public float volume;

    public AudioClipReference()
    {
        volume = 1;
    }
}
