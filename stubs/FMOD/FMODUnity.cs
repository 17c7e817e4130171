// Stand-in for FMOD's Unity integration (FMODUnity.RuntimeManager, RuntimeUtils, StudioEventEmitter, StudioListener, EventRef): not FMOD; it records what is created and played, and nothing sounds.
using System;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        // Every instance created or played as a one-shot, in order: tests read what was started here.
        public static readonly List<EventInstance> instances = new List<EventInstance>();
        public static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>(StringComparer.OrdinalIgnoreCase);

        // What the loaded banks tell of the events they hold: an event's length in milliseconds and
        // whether it is 3D (the example declares its banks here).
        public static readonly Dictionary<string, int> eventLengths = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        public static readonly HashSet<string> events3D = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static EventInstance CreateInstance(string path)
        {
            var instance = new EventInstance(path);
            instances.Add(instance);
            return instance;
        }

        public static void PlayOneShot(string path, Vector3 position = new Vector3())
        {
            var instance = CreateInstance(path);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static EventDescription GetEventDescription(string path)
        {
            return new EventDescription(path);
        }

        public static Bus GetBus(string path)
        {
            Bus bus;
            if (!buses.TryGetValue(path, out bus))
            {
                bus = new Bus(path);
                buses[path] = bus;
            }
            return bus;
        }

        public static List<EventInstance> Playing(string path)
        {
            return instances.FindAll(i => i.isPlaying && string.Equals(i.path, path, StringComparison.OrdinalIgnoreCase));
        }

        public static void Reset()
        {
            instances.Clear();
            buses.Clear();
            eventLengths.Clear();
            events3D.Clear();
        }
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(Vector3 position)
        {
            var attributes = new ATTRIBUTES_3D();
            attributes.position = position;
            return attributes;
        }

        public static ATTRIBUTES_3D To3DAttributes(GameObject gameObject)
        {
            return To3DAttributes(gameObject.transform.position);
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event;
    }

    public class StudioListener : MonoBehaviour
    {
    }
}
