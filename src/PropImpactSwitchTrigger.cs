/*
 * Subscribes to a prop's impact event and pecks a switch when the collision's relative speed
 * exceeds minimumSpeed. No peck happens if this component is inactive, the other object is outside
 * the optional layer mask or it has a blacklisted tag. Start skips subscribing when the switch or
 * prop is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropImpactSwitchTrigger : MonoBehaviour
{
    public PropReference propRefernce;
    public SwitchReference switchReference;
    public float minimumSpeed;
    public List<string> blacklistedTags;

    [Header("layer mask")]
    public bool hasCustomLayerMask;
    public LayerMask customLayerMask;

    [Header("debug")]
    public bool logVerbose;


    void Start()
    {
        propRefernce.Initialize();
        switchReference.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(gameObject.name + ": impact switch trigger has no switch to trigger");
            return;
        }

        if (propRefernce.prop == null)
        {
            Debug.LogWarning(gameObject.name + ": impact switch trigger has no prop");
            return;
        }

        propRefernce.prop.propEvents.onImpact += OnImpact;
    }

    void OnImpact(Collision col)
    {
        float speed = col.relativeVelocity.magnitude;

        if (!isActiveAndEnabled)
            return;

        if (hasCustomLayerMask)
        {
            // Layer n passes when bit n of the mask is set; with a mask value of 0b100, only layer
            // 2 counts.
            if ((customLayerMask.value & (1 << col.gameObject.layer)) == 0)
            {
                return;
            }
        }

        foreach (string tag in blacklistedTags)
        {
            if (col.gameObject.CompareTag(tag))
                return;
        }


        if (logVerbose)
            Debug.Log("impact speed: " + gameObject.name + " speed: " + speed);

        // The test is strict, so an impact at exactly minimumSpeed does not peck.
        if (speed > minimumSpeed)
        {
            switchReference.peckSwitch.Peck();
        }
    }

}
