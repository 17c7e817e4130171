// Stand-in for the Unity engine's built-in audio (UnityEngine.AudioSource, AudioClip, AudioListener, UnityEngine.Audio): not the engine; plays nothing.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    // Nothing in the game calls into a mixer; the type gives the game's `using UnityEngine.Audio;` its namespace.
    public class AudioMixer : Object
    {
    }
}
