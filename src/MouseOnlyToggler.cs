/*
 * Shows the target only while any player is using keyboard and mouse. The check runs on enable and
 * again whenever ControllerSorter raises its refresh event, which this object listens to only
 * while enabled.
 */
using UnityEngine;

public class MouseOnlyToggler : MonoBehaviour
{
    public GameObject target;
    public bool logVerbose;
    /// <summary>
    /// Re-evaluated on every read, so the log line and SetActive each run a fresh query.
    /// </summary>
    bool anyMice => ControllerSorter.AreAnyPlayersUsing(ControllerText.ControllerGlyphType.KeyboardMouse, true);

    private void OnEnable()
    {
        target.SetActive(anyMice);
        ControllerSorter.onRefreshMouseToggleables += Refresh;
    }
    private void OnDisable()
    {
        ControllerSorter.onRefreshMouseToggleables -= Refresh;
    }

    void Refresh()
	{
        if (logVerbose) Debug.Log(this + " refreshing: " + target + ". Any Mice?: " + anyMice);
        // Skips the update if the target has been destroyed or was never assigned.
        if (target)
        {
            target.SetActive(anyMice);
        }
    }
}
