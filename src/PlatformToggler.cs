/*
 * In Start, deactivates every target when the toggle setting does not match the platform. The
 * targets are left as they are when it matches.
 */
using UnityEngine;

public class PlatformToggler : MonoBehaviour
{
    public ToggleSetting toggleSetting;
    public GameObject[] targets;
    public bool logVerbose;

    public enum ToggleSetting
    {
        ConsoleOnly,
        ComputersOnly
    }

    private void Start()
    {
        // Because isConsole is fixed to true, ConsoleOnly targets stay as they are and
        // ComputersOnly targets are always deactivated.
        bool isConsole = true;

        bool matchesPlatform = true;
        if (toggleSetting == ToggleSetting.ConsoleOnly && isConsole == false)
        {
            matchesPlatform = false;
        }
        else if (toggleSetting == ToggleSetting.ComputersOnly && isConsole == true)
        {
            matchesPlatform = false;
        }

        if (!matchesPlatform)
        {
            foreach (var target in targets)
            {
                target.gameObject.SetActive(false);
            }
        }
    }
}
