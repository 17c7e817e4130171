/*
 * Registers a handler under switchEventName with SwitchEventManager, so triggering that name pecks
 * the referenced switch with no user. Nothing is registered when the switch cannot be resolved.
 */
using UnityEngine;
using UnityEngine.Events;


public class EventSwitchTrigger : MonoBehaviour
{
    public string switchEventName;
    public SwitchReference switchReference;

    void Start()
    {
        switchReference.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(gameObject.name + ": switch trigger has no switch to trigger");
            return;
        }

        SwitchEventManager.AddListener(switchEventName, HitSwitch);
    }

    void HitSwitch()
    {
        switchReference.peckSwitch.Peck(null);
    }
}
