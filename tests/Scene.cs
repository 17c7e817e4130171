using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Builds the objects that the game's scenes would hold, as example/ does, on a fresh engine.
static class Scene
{
    /// Resets the engine and points the game's save folder at a new temporary folder.
    public static string Fresh()
    {
        Engine.Reset();
        Debug.lines.Clear();
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        return dir;
    }

    /// Adds a component to a new object that starts inactive and is then activated, as a scene loads.
    public static T Add<T>(string name, Action<T> setFields = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        setFields?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// The base scene's managers that saving reaches: BaseManager with its GameSettings, and SaveManager.
    public static BaseManager Base()
    {
        BaseManager baseManager = Add<BaseManager>("BaseManager", b => b.gameSettings = ScriptableObject.CreateInstance<GameSettings>());
        Add<SaveManager>("SaveManager");
        return baseManager;
    }
}
