/*
 * In Awake, reads a saved bool by saveKey and enables or disables propHome to match it.
 */
using UnityEngine;

public class SavedPropHome : MonoBehaviour
{
    public PropHome propHome;
    public string saveKey;
    public bool onWhenTrue = true;
    public bool onWhenFalse;

    public bool logVerbose;

    public void Awake()
    {
        bool onState;
        bool saveState = SaveGameData.GetBoolValue(saveKey);

        if (logVerbose)
        {
            Debug.Log("bool value for " + saveKey + " is " + saveState);
        }

        // With the defaults, a saved true enables the home and a saved false disables it. Swapping
        // the flags inverts that.
        if (saveState)
        {
            onState = onWhenTrue;
        }
        else
        {
            onState = onWhenFalse;
        }

        if (logVerbose) {
            Debug.Log("loading switch state for: " + propHome + " using state: " + onState);
        }
        propHome.enabled = onState;
    }
}
