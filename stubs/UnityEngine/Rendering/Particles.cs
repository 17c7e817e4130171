// Stand-in for the Unity engine's particles (UnityEngine.ParticleSystem, ParticleSystemRenderer): not the engine; keeps whether it plays (from its object waking when set to play on awake, or from Play, until Stop or, when it doesn't loop, until its duration has run), emits nothing.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        float playedFor;
        bool emissionEnabled = true;
        // the engine's defaults for a new system
        bool playOnAwakeValue = true;
        bool loopValue = true;
        float durationValue = 5f;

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

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public bool playOnAwake
            {
                get { return system.playOnAwakeValue; }
                set { system.playOnAwakeValue = value; }
            }

            public bool loop
            {
                get { return system.loopValue; }
                set { system.loopValue = value; }
            }

            public float duration
            {
                get { return system.durationValue; }
                set { system.durationValue = value; }
            }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return playing; } }

        internal override void OnEngineEnable()
        {
            base.OnEngineEnable();
            if (playOnAwakeValue) Begin();
        }

        // A system that doesn't loop stops once its duration has run.
        internal override void EngineUpdate()
        {
            if (!playing || loopValue) return;
            playedFor += Time.deltaTime;
            if (playedFor >= durationValue) playing = false;
        }

        void Begin()
        {
            if (!playing) playedFor = 0f;
            playing = true;
        }

        // Play and Stop reach the systems below it too, as the engine's do by default.
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true)) system.Begin();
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
