/*
 * Keeps a scene-wide map from event names to combined SwitchEvent delegates, so triggers can
 * register handlers by name and other code can fire them by name. The static methods all go
 * through instance, which finds the scene's manager on first use and creates the map if needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class SwitchEventManager : MonoBehaviour
{
    public Dictionary<string, SwitchEvent> eventDictonary;

    static SwitchEventManager __instance;
    
    public static SwitchEventManager instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = FindObjectOfType<SwitchEventManager>();
                if (__instance != null && __instance.eventDictonary == null)
                {
                    __instance.eventDictonary = new Dictionary<string, SwitchEvent>();
                }
            }

            if (__instance == null)
            {
                Debug.LogError("Need to add an instance to scene.");
            }

            return __instance;
        }
    }

    public void Awake()
    {
        // Awake registers this instance and keeps any dictionary already started by an earlier
        // lookup, so listeners added before it are preserved.
        __instance = this;
        if (eventDictonary == null)
        {
            eventDictonary = new Dictionary<string, SwitchEvent>();
        }
    }

    /// <summary>
    /// Delegates are immutable, so combining produces a new delegate that must be written back to
    /// the dictionary. A second listener for the same name joins the first rather than replacing
    /// it.
    /// </summary>
    public static void AddListener(string id, SwitchEvent switchEvent)
    {
        if (instance.eventDictonary.TryGetValue(id, out SwitchEvent e))
        {
            e += switchEvent;
            instance.eventDictonary[id] = e;
        }
        else
        {
            instance.eventDictonary.Add(id, switchEvent);
        }
    }

    public static void RemoveListener(string id, SwitchEvent switchEvent)
    {
        if (!instance.eventDictonary.TryGetValue(id, out SwitchEvent e))
        {
            Debug.LogWarning("missing switch event! " + id);
            return;
        }
        
        // When the last handler is removed, the combination becomes null and the key is dropped,
        // so TriggerEvent will no longer find it.
        e -= switchEvent;
        if (e == null)
        {
            instance.eventDictonary.Remove(id);
        }
        else
        {
            instance.eventDictonary[id] = e;
        }
    }

    public static void TriggerEvent(string id)
    {
        if (instance.eventDictonary.TryGetValue(id, out SwitchEvent e))
        {
            e.Invoke();
        }
    }
}
