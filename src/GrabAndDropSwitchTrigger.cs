/*
 * Listens to the grab and drop events of the nearest Prop up its parent chain and pecks the
 * matching switch when the holder passes the goose or human filter. Start must find that Prop;
 * without one, no handlers are subscribed and the component does nothing.
 */
using UnityEngine;

public class GrabAndDropSwitchTrigger : MonoBehaviour
{
    public SwitchReference grabSwitch;
    public SwitchReference dropSwitch;
    public bool triggerForGoose = true;
    public bool triggerForHuman = true;
    [Header("debug")]
    public bool logVerbose;

    void Start()
    {
        grabSwitch.Initialize();
        dropSwitch.Initialize();
        Prop prop = GetComponentInParent<Prop>();
        if (prop == null)
        {
            Debug.LogWarning(this + " is not a child of a prop", this);
            return;
        }
        prop.propEvents.onDrop += OnDrop;
        prop.propEvents.onGrab += OnGrab;
    }

    bool IsARelevantHolder(Holder holder)
    {
        // A null holder never counts, so such events peck nothing; with both flags false, no
        // holder counts.
        if (holder == null)
            return false;

        if (triggerForGoose && holder.goose != null)
            return true;

        if (triggerForHuman && holder.brain != null)
            return true;

        return false;
    }

    void OnDrop(Prop prop, Holder holder)
    {
        if (logVerbose)
            Debug.Log(this + " a drop");

        if (dropSwitch.peckSwitch && IsARelevantHolder(holder))
        {
            dropSwitch.peckSwitch.Peck();
        }
    }

    void OnGrab(Prop prop, Holder holder)
    {
        if (logVerbose)
            Debug.Log(this + " a grab");

        if (grabSwitch.peckSwitch && IsARelevantHolder(holder))
        {
            grabSwitch.peckSwitch.Peck();
        }
    }

}
