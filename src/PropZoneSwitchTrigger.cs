/*
 * Listens to the PropZone on this GameObject and pecks a switch when a matching prop is added or
 * removed, with triggerOnEnter and triggerOnExit choosing which. A prop matches if it is the
 * referenced prop or shares the configured group, and that group is not none.
 */
using UnityEngine;

[RequireComponent(typeof(PropZone))]
public class PropZoneSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;
    public PropReference propReference;
    public PropGroup propGroup;
    public bool triggerOnEnter;
    public bool triggerOnExit;

    private PropZone propZone;

    // Use this for initialization
    void Start()
    {
        switchReference.Initialize();
        propReference.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(gameObject.name + ": prop zone switch trigger has no switch to trigger");
            return;
        }
        // Either a specific prop or a group is enough; setup is abandoned only when both are
        // absent.
        if (propReference.prop == null && propGroup == PropGroup.none)
        {
            Debug.LogWarning(gameObject.name + ": prop zone switch trigger has no prop to watch");
            return;
        }

        propZone = GetComponent<PropZone>();
        propZone.onAddProp += OnEnter;
        propZone.onRemoveProp += OnExit;
    }

    bool PropMatches(Prop prop)
    {
        // PropGroup.none never matches by group. That stops a watcher with no prop from matching
        // every ungrouped prop.
        return (prop == propReference.prop || (prop.propGroup != PropGroup.none && prop.propGroup == this.propGroup));
    }

    void OnEnter(Prop prop)
    {
        if (triggerOnEnter && PropMatches(prop))
        {
            switchReference.peckSwitch.Peck();
        }
    }

    void OnExit(Prop prop)
    {
        // Entry and exit peck the same switch, so with both flags set, one visit pecks twice.
        if (triggerOnExit && PropMatches(prop))
        {
            switchReference.peckSwitch.Peck();
        }
    }
}
