// Stand-in for the Unity engine's scene manager: not the engine. Loading a scene runs what the example or a test registered for its path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return d == null ? new GameObject[0] : Engine.gameObjects.FindAll(g => !g.destroyed && g.scene.data == d && g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => data == null ? 0 : data.GetHashCode();
    }

    internal class SceneData
    {
        public string name, path;
        public bool loaded;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static SceneData building;
        static SceneData active;

        /// Registers what loading the scene at this path creates (the engine's part of a scene).
        public static void Register(string path, Action build)
        {
            if (!buildOrder.Contains(path)) buildOrder.Add(path);
            builders[path] = build;
        }

        public static int sceneCount => loaded.Count;

        internal static Scene SceneForNewObject()
        {
            if (building != null) return new Scene { data = building };
            if (active == null) { active = new SceneData { name = "", path = "", loaded = true }; loaded.Add(active); }
            return new Scene { data = active };
        }

        public static Scene GetSceneAt(int index) => new Scene { data = loaded[index] };
        public static Scene GetSceneByName(string name) => new Scene { data = loaded.Find(s => s.name == name || s.path == name) };
        public static Scene GetSceneByPath(string path) => new Scene { data = loaded.Find(s => s.path == path) };

        static string Resolve(string nameOrPath)
        {
            string path = buildOrder.Find(p => p == nameOrPath || Path.GetFileNameWithoutExtension(p) == nameOrPath);
            if (path == null) throw new ArgumentException("Scene '" + nameOrPath + "' couldn't be loaded because it has not been registered");
            return path;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(Resolve(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            string path = Resolve(sceneName);
            AsyncOperation op = new AsyncOperation { work = () => Load(path, mode) };
            pending.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = scene.data;
            AsyncOperation op = new AsyncOperation { work = () => Unload(d) };
            pending.Add(op);
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go.transform.parent == null) go.scene = scene; }

        internal static void RunPendingOperations()
        {
            foreach (AsyncOperation op in pending.ToArray()) { pending.Remove(op); op.Complete(); }
        }

        static void Load(string path, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData d in loaded.ToArray()) Unload(d);
            SceneData scene = new SceneData { path = path, name = Path.GetFileNameWithoutExtension(path) };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            SceneData outer = building;
            building = scene;
            try { builders[path](); }
            finally { building = outer; }
            scene.loaded = true;
            Time.timeSinceLevelLoad = 0f;
        }

        static void Unload(SceneData scene)
        {
            if (scene == null || !loaded.Contains(scene)) return;
            foreach (GameObject go in Engine.gameObjects.ToArray())
                if (go.scene.data == scene && !go.dontDestroyOnLoad && go.transform.parent == null) go.DestroyNow();
            loaded.Remove(scene);
            scene.loaded = false;
            if (active == scene) active = loaded.Count > 0 ? loaded[0] : null;
        }

        internal static void Reset()
        {
            loaded.Clear(); pending.Clear(); building = null; active = null;
        }
    }
}
