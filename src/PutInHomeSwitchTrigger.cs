/*
 * Pecks a switch when a prop is put into the PropHome on this GameObject, filtered by
 * triggerSettings and, optionally, by requiring a different prop from the last one put in.
 */
using UnityEngine;

[RequireComponent(typeof(PropHome))]
public class PutInHomeSwitchTrigger : MonoBehaviour
{
    public enum TriggerSettings
    {
        TriggerForAnyProp,
        TriggerForSpecificProp,
        TriggerForAnyOtherProp,
    }

    [HideInInspector]
    public PropHome propHome;
    public SwitchReference switchReference;
    public PropReference specificProp;
    public TriggerSettings triggerSettings;

    Prop mostRecentProp;
    public bool mustBeNewProp;

    void Start()
    {
        switchReference.Initialize();
        specificProp.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(gameObject.name + ": put in home switch trigger has no switch to trigger");
            return;
        }

        propHome = GetComponent<PropHome>();
        propHome.onPutInHome += OnPutInHome;

        // Seeding with the specific prop means that, under mustBeNewProp, that prop's first
        // placement does not peck.
        mostRecentProp = specificProp.prop;
    }

    void OnPutInHome(Prop prop)
    {
        // && binds tighter than ||, so this reads as three alternatives; the specific and
        // any-other cases both fail when no specific prop is set.
        if (triggerSettings == TriggerSettings.TriggerForSpecificProp && specificProp.prop != null && specificProp.prop == prop
            || triggerSettings == TriggerSettings.TriggerForAnyProp 
            || triggerSettings == TriggerSettings.TriggerForAnyOtherProp && specificProp.prop != null && specificProp.prop != prop)
        {
            if (!mustBeNewProp || prop != mostRecentProp)
            {                
                switchReference.peckSwitch.Peck();
            }
        }

        // This is updated on every placement, including ones the filter rejected.
        mostRecentProp = prop;
    }
}
