// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: not the engine; runs the life cycle messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }

        internal void Attach(GameObject go) => owner = go;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => Collect<T>(new[] { owner }, true).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            // The search goes by the switches below this object, whether or not this object is on
            // (GooseManager.Activate initializes a goose before switching it on).
            List<GameObject> objects = new List<GameObject>();
            transform.Walk(go => includeInactive || go == gameObject || go.activeSelf, go => objects.Add(go));
            return Collect<T>(objects, true).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<GameObject> objects = new List<GameObject>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) objects.Add(t.gameObject);
            return Collect<T>(objects, true).ToArray();
        }

        static List<T> Collect<T>(IEnumerable<GameObject> objects, bool _)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            return found;
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        /// Called once per frame on each enabled component of an active object, before MonoBehaviour.Update.
        internal virtual void EngineUpdate() { }
        /// Called once per fixed step likewise, before MonoBehaviour.FixedUpdate.
        internal virtual void EngineFixedUpdate() { }

        internal virtual bool Runs => true;

        internal void Wake()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                if (this is MonoBehaviour) Messages.Call(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (Runs) OnEngineEnable();
        }

        internal void Sleep()
        {
            if (awoken && Runs) OnEngineDisable();
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // OnEnable and OnDisable alternate, as in the engine: a component enabled while its object's
        // activation is still waking the hierarchy is not sent OnEnable a second time.
        bool enableSent;
        internal virtual void OnEngineEnable() { if (enableSent) return; enableSent = true; if (this is MonoBehaviour) Messages.Call(this, "OnEnable"); }
        internal virtual void OnEngineDisable() { if (!enableSent) return; enableSent = false; if (this is MonoBehaviour) Messages.Call(this, "OnDisable"); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform here destroys its whole object, while Unity refuses to
            // destroy a Transform component and logs an error instead.
            if (this is Transform && !gameObject.destroyed) { gameObject.DestroyNow(); return; }
            if (gameObject.activeInHierarchy && awoken && Runs) OnEngineDisable();
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (awoken && this is MonoBehaviour) Messages.Call(this, "OnDestroy");
            base.DestroyNow();
            gameObject.RemoveComponent(this);
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject == null || !gameObject.activeInHierarchy || destroyed) return;
                if (!awoken) { if (value) Wake(); return; }
                if (value) OnEngineEnable(); else OnEngineDisable();
            }
        }
        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
        internal override bool Runs => enabledValue;
        internal void SetEnabledQuietly(bool value) => enabledValue = value;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }
        /// <summary>
        /// Internal here, so scripts cannot call it, while Unity's MonoBehaviour.StopAllCoroutines
        /// is public.
        /// </summary>
        internal void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); coroutines.Clear(); }

        public void Invoke(string methodName, float time)
            => invocations.Add(new Engine.Invocation { method = methodName, at = Time.time + time });

        public static void print(object message) => Debug.Log(message);
    }
}
