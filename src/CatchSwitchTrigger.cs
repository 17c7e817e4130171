/*
 * Pecks the referenced switch when a goose catches a prop thrown by the launcher. Each throw
 * replaces the tracked prop and hooks its grab and impact events. Impacts on blacklisted layers or
 * tags are ignored and tracking continues, and any other impact counts as a miss. Any grab ends
 * tracking, but only a goose holder pecks the switch.
 */
using UnityEngine;

public class CatchSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;
    public PropLaunchEffect launcher;
    Prop currentProp;

    public LayerMask layerBlacklist;
    public string[] tagBlacklist;

    public bool logVerbose;

    private void Start() 
    {
        switchReference.Initialize();
        launcher.onThrow += OnThrow;
    }

    /// <summary>
    /// Unhooking before dropping the reference keeps a previously thrown prop's later grabs or
    /// impacts from reaching this component.
    /// </summary>
    private void ClearProp()
    {
        if (currentProp)
        {
            currentProp.propEvents.onGrab -= OnGrab;
            currentProp.propEvents.onImpact -= OnImpact;
            currentProp = null;
        }
    }

    private void OnThrow(Prop prop)
    {
        ClearProp();

        if (logVerbose)
        {
            Debug.Log("new thrown prop: " + prop + " can you catch it?");
        }
        
        currentProp = prop;
        prop.propEvents.onGrab += OnGrab;
        prop.propEvents.onImpact += OnImpact;
    }

    /// <summary>
    /// Returning early for a blacklisted hit keeps the prop tracked, so a later grab can still
    /// count as a catch. The layer test passes when OR-ing the layer's bit leaves the mask
    /// unchanged. For example, layer 8 is bit 256, so a mask of 257 matches.
    /// </summary>
    private void OnImpact(Collision col)
    {
        // Check Blacklist
        if (layerBlacklist.value == (layerBlacklist.value | (1 << col.gameObject.layer)))
        {
            if (logVerbose)
            {
                string name = LayerMask.LayerToName(col.gameObject.layer);
                Debug.Log("prop hit blacklist layer " + currentProp + " " + name);
            }

            return;
        }

        // Check Tag        
        foreach (string tag in tagBlacklist)
        {
            if (col.gameObject.CompareTag(tag))
            {
                if (logVerbose)
                {
                    Debug.Log("prop " + currentProp + " hit blacklisted tag " + tag);
                }

                return;
            }
        }
        
        if (logVerbose)
        {
            string name = LayerMask.LayerToName(col.gameObject.layer);
            Debug.Log("thrown prop: " + currentProp + " fell on the ground. You missed your chance. Layer:" + name);
        }
        ClearProp();
    }

    private void OnGrab(Prop prop, Holder holder)
    {
        if (holder.goose)
        {
            if (logVerbose)
            {
                Debug.Log("thrown prop: " + currentProp + " was caught by a goose. Nice job!");
            }
            
            switchReference.peckSwitch.Peck(holder.goose.switchUser);
            
        }

        ClearProp();
    }
}
