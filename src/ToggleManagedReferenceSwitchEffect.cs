/*
 * Turns a GameObject, looked up by name in GameCollections, on or off according to settings
 * indexed by switch state. The lookup runs lazily on the first state call. The initial state is
 * applied only when more than one setting exists.
 */
using UnityEngine;


public class ToggleManagedReferenceSwitchEffect : MonoBehaviour, ISwitchEffect, ISwitchInitialEffect
{
    [ManagedReferenceName] public string managedReference;
    [HideInInspector] public GameObject referencedGameObject;
    public bool[] settings;
    [HideInInspector] public bool initialized;

    public void Initialize()
    {
        referencedGameObject = GameCollections.GetRegisteredObject<Transform>(managedReference).gameObject;
        
        if (referencedGameObject == null)
        {
            Debug.LogWarning(this + " has no object");
        }

        initialized = true;
    }


    public void SetState(int stateNumber, SwitchUser switchUser)
    {
        if (!initialized)
        {
            Initialize();
        }
        
        // A state past the end of settings logs a warning and leaves the object as it is. For
        // example, two settings and state 2 gives 1 < 2.
        if (settings.Length - 1 < stateNumber)
        {
            Debug.LogWarning(this + " hasn't got enough settings to go to state: " + stateNumber, this);
            return;
        }

        referencedGameObject.SetActive(settings[stateNumber]);
    }

    public void SetInitialState(int stateNumber, SwitchUser user)
    {
        if (!initialized)
        {
            Initialize();
        }

        if (settings.Length > 1)
        {
            SetState(stateNumber, user);
        }
    }
}
