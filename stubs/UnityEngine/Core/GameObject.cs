// Stand-in for the Unity engine's GameObject: not the engine; keeps its components, children and life cycle.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        bool activeSelfValue = true;
        Transform transformValue;

        /// <summary>
        /// Any int is accepted here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which rejects a tag that is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Scene scene { get; internal set; }
        public Transform transform => transformValue;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManager.SceneForNewObject();
            Engine.gameObjects.Add(this);
            Type transformType = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transformValue = (Transform)Activator.CreateInstance(transformType, true);
            transformValue.Attach(this);
            this.components.Add(transformValue);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transformValue)) return transformValue;
                Transform old = transformValue;
                transformValue = (Transform)Activator.CreateInstance(type, true);
                transformValue.Attach(this);
                transformValue.TakeOver(old);
                components[components.IndexOf(old)] = transformValue;
                return transformValue;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            SerializedState.Fill(c);
            components.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => transform.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public bool CompareTag(string tag) => this.tag == tag;

        // The engine's own messages to an object's scripts (the physics' collision, trigger and joint messages).
        internal void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Messages.Has(c, methodName)) { received = true; Messages.Call(c, methodName, value); }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.gameObjects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && (go.name == name || go.transform.Path() == name.TrimStart('/'))) return go;
            return null;
        }

        public void SetActive(bool value) => SetActiveInternal(value, force: false);

        internal void SetActiveInternal(bool value, bool force)
        {
            if (destroyed || (!force && value == activeSelfValue)) return;
            bool wasActive = !force && activeInHierarchy;
            activeSelfValue = value;
            bool nowActive = activeInHierarchy;
            // The walk starts here whatever this object's own flag: its components see it
            // inactive in OnDisable, as in the engine.
            if (nowActive != wasActive) ActivationChanged(nowActive);
        }

        internal void ActivationChanged(bool nowActive) =>
            transformValue.Walk(go => go == this || go.activeSelfValue, go => { foreach (Component c in go.components.ToArray()) if (nowActive) c.Wake(); else c.Sleep(); });

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) SetActive(false);
            foreach (Transform child in transformValue.Children()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (c != transformValue) c.DestroyNow();
            transformValue.DetachFromParent();
            transformValue.destroyed = true;
            base.DestroyNow();
            Engine.gameObjects.Remove(this);
        }

        internal void RemoveComponent(Component c) => components.Remove(c);

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, new[] { source.transformValue.GetType() });
            clone.activeSelfValue = false;
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transformValue] = clone.transformValue;
            clone.transformValue.localPosition = source.transformValue.localPosition;
            clone.transformValue.localRotation = source.transformValue.localRotation;
            clone.transformValue.localScale = source.transformValue.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuietly(b.enabled);
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transformValue.Children())
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transformValue.SetParent(clone.transformValue, false);
                childClone.activeSelfValue = child.gameObject.activeSelfValue;
            }
            return clone;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
