// Stand-in for FMOD Studio's event and bus handles (FMOD.Studio.EventInstance, EventDescription, Bus, STOP_MODE): not FMOD; they keep their state and nothing sounds.
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    // A handle, as in FMOD: copies share one instance; the default value is an invalid handle.
    public struct EventInstance
    {
        internal sealed class State
        {
            public string path;
            public bool playing;
            public bool released;
            public int timelinePosition;
            public ATTRIBUTES_3D attributes;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        internal State state;

        internal EventInstance(string path)
        {
            state = new State();
            state.path = path;
        }

        public string path => state == null ? null : state.path;
        public bool isPlaying => state != null && state.playing;
        public Vector3 position => state == null ? Vector3.zero : state.attributes.position;
        public IReadOnlyDictionary<string, float> parameters => state == null ? new Dictionary<string, float>() : state.parameters;

        // Released instances are invalid handles here (nothing ever finishes playing).
        public bool isValid()
        {
            return state != null && !state.released;
        }

        /// <summary>
        /// Only sets the instance playing; FMOD restarts an already playing event from the
        /// beginning, but this stub leaves its timeline position as it was.
        /// </summary>
        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.playing = true;
            return RESULT.OK;
        }

        /// <summary>
        /// The stop mode is ignored and the instance stops at once, whereas FMOD with ALLOWFADEOUT
        /// lets the event fade out before it stops.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.playing = false;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.released = true;
            return RESULT.OK;
        }

        /// <summary>
        /// Any parameter name is stored here, while FMOD gives an error for a name the event does
        /// not define.
        /// </summary>
        public RESULT setParameterValue(string name, float value)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.attributes = attributes;
            return RESULT.OK;
        }

        public RESULT setTimelinePosition(int position)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.timelinePosition = position;
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = new EventDescription(path);
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    // Every non-empty path names an event. Length and 3D come from the banks (RuntimeManager); an
    // event no bank holds has no length.
    public struct EventDescription
    {
        public readonly string path;

        internal EventDescription(string path)
        {
            this.path = path;
        }

        public bool isValid()
        {
            return !string.IsNullOrEmpty(path);
        }

        public RESULT is3D(out bool is3D)
        {
            is3D = isValid() && RuntimeManager.events3D.Contains(path);
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getLength(out int length)
        {
            length = 0;
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            int set;
            if (!RuntimeManager.eventLengths.TryGetValue(path, out set)) return RESULT.ERR_EVENT_NOTFOUND;
            length = set;
            return RESULT.OK;
        }
    }

    // One Bus object per path (RuntimeManager.buses); paths are case-insensitive, as in FMOD.
    public sealed class Bus
    {
        public string path { get; private set; }
        public float volume { get; private set; } = 1f;
        public bool paused { get; private set; }

        internal Bus(string path)
        {
            this.path = path;
        }

        public RESULT setVolume(float volume)
        {
            this.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume, out float finalVolume)
        {
            volume = this.volume;
            finalVolume = paused ? 0f : this.volume;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            this.paused = paused;
            return RESULT.OK;
        }
    }
}
