using UnityEngine;

/// <summary>
/// The camera rig that draws the interface. It hands itself to BaseManager in Awake, and
/// BaseManager switches it to menu mode whenever a menu opens or closes.
/// </summary>
public class UICameraManager : MonoBehaviour
{
    public GameObject[] showInMenuMode; //parts of the interface drawn only while a menu is open

    void Awake()
    {
        BaseManager.instance.uICameraManager = this;
    }

    /// <summary>
    /// With no UI camera in the scene there is nothing to switch.
    /// </summary>
    public static void SetToMenuMode(bool menuMode)
    {
        UICameraManager manager = BaseManager.instance.uICameraManager;
        if (manager == null) {
            return;
        }
        foreach (GameObject part in manager.showInMenuMode) {
            part.SetActive(menuMode);
        }
    }
}
