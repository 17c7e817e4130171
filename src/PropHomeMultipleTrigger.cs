/*
 * After any prop is put into a home of the listed groups, pecks a switch if every group has at
 * least one home holding a Prop. A second switch is pecked in the same case only when none of
 * those props is listed in obviousProps.
 */
using UnityEngine;

public class PropHomeMultipleTrigger : MonoBehaviour
{
    public SwitcherooAdoptGroup[] homeGroups;
    // a prop planted somewhere I can obviously see is better off NOT facing away from the player
    // so a switch will not be triggered if all the homes are full
    // but this trigger switch is being blocked by an obvious prop
    public PropReference[] obviousProps;
    public SwitchReference switchReference;
    public SwitchReference switchReferenceAvoidingObviousProps;

    void Start()
    {
        foreach (SwitcherooAdoptGroup group in homeGroups)
        {
            foreach (PropHome _propHome in group.GetComponentsInChildren<PropHome>())
            {
                _propHome.onPutInHome += OnPutInHome;
            }
        }

        switchReference.Initialize();
        switchReferenceAvoidingObviousProps.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(gameObject.name + ": has no switch to trigger");
            return;
        }

        foreach(PropReference obviousProp in obviousProps)
        {
            obviousProp.Initialize();
        }
    }

    bool PropIsObvious(Prop prop)
    {
        foreach (PropReference obviousProp in obviousProps)
        {
            if (obviousProp.prop == prop)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A group counts as filled when any of its homes has a Prop; the first unfilled group returns
    /// false at once, so the out value means something only when true is returned.
    /// </summary>
    bool AllFull(out bool anyObviousProps)
    {
        anyObviousProps = false;

        foreach (SwitcherooAdoptGroup group in homeGroups)
        {
            bool foundAProp = false;

            foreach (PropHome home in group.homesOfGroup)
            {
                // GetComponentInChildren searches the home itself and all its descendants, not
                // just direct children.
                Prop prop = home.GetComponentInChildren<Prop>();
                if (prop)
                {
                    if (PropIsObvious(prop))
                        anyObviousProps = true;

                    foundAProp = true;
                }
            }
            if (!foundAProp)
            {
                return false;
            }
        }

        return true;
    }

    void OnPutInHome(Prop prop)
    {
        bool anyObviousProps = false;
        if (AllFull(out anyObviousProps))
        {
            // With two groups each holding one prop, one of them listed as obvious, only
            // switchReference is pecked.
            if (!anyObviousProps)
                switchReferenceAvoidingObviousProps.peckSwitch.Peck();

            switchReference.peckSwitch.Peck();
        }
    }
}
