/*
 * Pecks one switch when a prop is pinned into a home and another when it is unpinned. For
 * bothSpecific and anyHome it listens to the referenced prop's events and filters by home; for
 * anyProp it listens to the referenced home's events and accepts any prop. Handlers are attached
 * only for switches that resolved, so a missing switch stays silent.
 */
using UnityEngine;

public class PinSwitchTrigger : MonoBehaviour
{
    public enum PinSwitchTriggerRules
    {
        /// <summary>
        /// bothSpecific needs the given prop in the given home; anyProp takes any prop in the given
        /// home; anyHome takes the given prop in any home.
        /// </summary>
        bothSpecific,
        anyProp,
        anyHome,
    }

    public SwitchReference pinnedSwitch;
    public SwitchReference unpinnedSwitch;
    public PropReference propReference;
    public PropHomeReference propHome;

    public PinSwitchTriggerRules rules;

    void Start()
    {
        pinnedSwitch.Initialize();
        unpinnedSwitch.Initialize();
        propReference.Initialize();
        propHome.Initialize();

        if (rules != PinSwitchTriggerRules.anyProp)
        {
            if (pinnedSwitch.peckSwitch != null)
            {
                propReference.prop.propEvents.onPin += OnPinFromProp;
            }
            if (unpinnedSwitch.peckSwitch != null)
            {
                propReference.prop.propEvents.onUnpin += OnUnpinFromProp;
            }
        }
        else
        {
            if (pinnedSwitch.peckSwitch != null)
            {
                propHome.propHome.onPutInHome += OnPinFromHome;
            }
            if (unpinnedSwitch.peckSwitch != null)
            {
                propHome.propHome.onUnpin += OnUnpinFromHome;
            }
        }
    }

    void OnPinFromProp(Prop prop, PropHome home)
    {
        // Under anyProp this handler is never subscribed, so only anyHome skips the home check
        // here.
        if (rules == PinSwitchTriggerRules.anyHome || home == propHome.propHome)
        {
            pinnedSwitch.peckSwitch.Peck();
        }
    }

    void OnUnpinFromProp(Prop prop, PropHome home)
    {
        if (rules == PinSwitchTriggerRules.anyHome || home == propHome.propHome)
        {
            unpinnedSwitch.peckSwitch.Peck();
        }
    }

    void OnPinFromHome(Prop prop)
    {
        if (rules == PinSwitchTriggerRules.anyProp || prop == propReference.prop)
        {
            pinnedSwitch.peckSwitch.Peck();
        }
    }

    void OnUnpinFromHome(Prop prop)
    {
        if (rules == PinSwitchTriggerRules.anyProp || prop == propReference.prop)
        {
            unpinnedSwitch.peckSwitch.Peck();
        }
    }
}
