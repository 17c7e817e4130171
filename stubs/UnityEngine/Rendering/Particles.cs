// Stand-in for the Unity engine's particles (UnityEngine.ParticleSystem, ParticleSystemRenderer): not the engine; keeps whether it plays, emits nothing.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        bool emissionEnabled = true;

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { return playing; } }

        // Play and Stop reach the systems below it too, as the engine's do by default.
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true)) system.playing = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true)) system.playing = false;
        }

        // There are never any particles to clear.
        public void Clear() { }

        public bool IsAlive()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
                if (system.playing) return true;
            return false;
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
