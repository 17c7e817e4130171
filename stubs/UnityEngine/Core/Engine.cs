// Stand-in for the Unity engine's player loop, Time and coroutines: not the engine. One Engine.Frame() call runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(float at, Action action)> scheduled = new List<(float, Action)>();
        static float fixedAccumulator;

        /// Unscaled seconds that one frame lasts.
        public static float frameTime = 0.02f;

        internal class Invocation { public string method; public float at; }

        internal static void Schedule(float at, Action action) => scheduled.Add((at, action));

        /// Runs frames until the condition holds or the limit is reached; returns whether it holds.
        public static bool FramesUntil(Func<bool> condition, int limit = 1000)
        {
            for (int i = 0; i < limit && !condition(); i++) Frame();
            return condition();
        }

        /// Runs one frame: Start, fixed steps (FixedUpdate, physics), Update, Invoke, coroutines, LateUpdate, culling groups' events, destruction.
        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = frameTime;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.unscaledTime += frameTime;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            SceneManager.RunPendingOperations();

            RunPendingStarts();

            fixedAccumulator += Time.deltaTime;
            // There is no cap on fixed steps per frame here, so a large timeScale runs as many
            // fixed steps as the accumulated time allows; Unity limits a frame's fixed steps
            // through Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEach(c => c.EngineFixedUpdate());
                ForEach(c => { if (c is MonoBehaviour && c.started) Messages.Call(c, "FixedUpdate"); });
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            RunPendingStarts();
            ForEach(c => c.EngineUpdate());
            ForEach(c => { if (c is MonoBehaviour && c.started) Messages.Call(c, "Update"); });
            RunScheduled();
            ForEachMono(mb =>
            {
                foreach (Invocation inv in mb.invocations.ToArray())
                {
                    if (inv.at > Time.time || !mb.invocations.Contains(inv)) continue;
                    mb.invocations.Remove(inv);
                    Messages.Call(mb, inv.method);
                }
            }, includeDisabled: true);
            ForEachMono(mb => { foreach (Coroutine c in mb.coroutines.ToArray()) if (c.Ready()) c.Advance(); }, includeDisabled: true);
            RunPendingStarts();
            ForEach(c => { if (c is MonoBehaviour && c.started) Messages.Call(c, "LateUpdate"); });
            CullingGroup.SendStateChanges();

            foreach (Object o in pendingDestroy.ToArray()) o.DestroyNow();
            pendingDestroy.Clear();
        }

        /// Start runs before a component's first update, for components enabled earlier in the frame too.
        static void RunPendingStarts() =>
            ForEach(c => { if (!c.started) { c.started = true; if (c is MonoBehaviour) RunStart((MonoBehaviour)c); } });

        static void RunStart(MonoBehaviour mb)
        {
            object result = Messages.Call(mb, "Start");
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }

        static void RunScheduled()
        {
            foreach (var item in scheduled.ToArray())
                if (item.at <= Time.time) { scheduled.Remove(item); item.action(); }
        }

        static void ForEach(Action<Component> action)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && c.awoken && c.Runs && go.activeInHierarchy) action(c);
            }
        }

        static void ForEachMono(Action<MonoBehaviour> action, bool includeDisabled = false)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !c.destroyed && (includeDisabled || mb.enabled)) action(mb);
            }
        }

        /// Destroys every object and clears time, scenes and pending work, as a fresh start of the player.
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray()) go.DestroyNow();
            foreach (ScriptableObject so in ScriptableObject.all.ToArray()) so.DestroyNow();
            gameObjects.Clear();
            pendingDestroy.Clear();
            scheduled.Clear();
            fixedAccumulator = 0f;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Forget();
        }
    }

    public static class Time
    {
        static float deltaTimeValue;
        internal static bool inFixedStep;

        public static float time { get; internal set; }
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : deltaTimeValue; internal set => deltaTimeValue = value; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// This advances only by frameTime on each Frame call, unlike Unity, whose
        /// realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad { get; internal set; }

        internal static void Reset()
        {
            time = deltaTimeValue = unscaledTime = unscaledDeltaTime = timeSinceLevelLoad = 0f;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; inFixedStep = false;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

    // Waits on WaitForSecondsRealtime (the one yield instruction the game uses); anything else it
    // yields (null) waits for the next frame.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        Func<bool> ready = () => true;
        bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready() => !finished && ready();
        internal void Stop() { finished = true; }

        internal void Advance()
        {
            if (finished) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); Stop(); return; }
            if (!more) { finished = true; owner.coroutines.Remove(this); return; }
            switch (routine.Current)
            {
                case WaitForSecondsRealtime w: { float until = Time.unscaledTime + w.seconds; ready = () => Time.unscaledTime >= until - 1e-5f; return; }
                // A yielded Coroutine, AsyncOperation or any other value waits just one frame in
                // this stub, whereas Unity waits for a nested coroutine or an operation to finish.
                default: ready = () => true; return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal Action work;
        internal void Complete() { work?.Invoke(); progress = 1f; completed?.Invoke(this); }
    }
}
