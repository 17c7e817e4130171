/*
 * Watches a prop zone for props of one group and pecks hasGlassesSwitch or noGlassesSwitch only
 * when presence changes, not on every add or remove. On gaining, the prop from the change event is
 * stored on humanOwnedSwitch's switch as the one to tidy. On losing, that value is cleared.
 */
using UnityEngine;


public class GlassesSwitchTriggers : MonoBehaviour
{
    public PropGroup propGroup;
    public PropZone propZone;
    public SwitchReference noGlassesSwitch;
    public SwitchReference hasGlassesSwitch;
    public SwitchReference humanOwnedSwitch;
    bool hasGlasses;

    void Start()
    {
        noGlassesSwitch.Initialize();
        hasGlassesSwitch.Initialize();
        humanOwnedSwitch.Initialize();

        propZone.onAddProp += OnChange;
        propZone.onRemoveProp += OnChange;

        // The starting presence is recorded without pecking, so only later changes fire.
        hasGlasses = propZone.HasPropOfGroup(propGroup);
    }

    void OnChange(Prop prop)
    {
        bool hasPlayerGlasses = propZone.HasPropOfGroup(propGroup);

        if (hasPlayerGlasses != hasGlasses)
        {
            if (hasPlayerGlasses)
            {
                humanOwnedSwitch.peckSwitch.tidyThisPropToDealWithSwitch = prop;
                hasGlassesSwitch.peckSwitch.Peck(null);
            }
            else
            {
                humanOwnedSwitch.peckSwitch.tidyThisPropToDealWithSwitch = null;
                noGlassesSwitch.peckSwitch.Peck(null);
            }
        }
        
        hasGlasses = hasPlayerGlasses;
    }
}
