/*
 * Forwards a back action to whichever assigned menu is currently enabled, and logs a warning when
 * none or several are enabled.
 */
using UnityEngine;

public class MainMenuSettingsBack : MonoBehaviour
{

    [SerializeField]
    private Menu[] menus;

    public void Back()
    {
        int activeMenuCount = 0;
        Menu activeMenu = null;
        
        if (menus == null || menus.Length == 0)
        {
            Debug.LogWarning("No assigned back menus");
            return;
        }
        else
        {
            activeMenu = menus[0];
        }

        // The last enabled entry wins. For example, with [A enabled, B disabled, C enabled] the
        // count is 2, a warning is logged, and C.Back() still runs.
        for (int i = 0; i < menus.Length; ++i)
        {
            if (menus[i].enabled)
            {
                ++activeMenuCount;
                activeMenu = menus[i];
            }
        }

        if (activeMenuCount < 1)
        {
            Debug.LogWarning("No active menu when attempting to go back");
            return;
        }
        if (activeMenuCount > 1)
        {
            Debug.LogWarning("Too many menus active when attempting to go back");
        }

        activeMenu.Back();
    }
}
