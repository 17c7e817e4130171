/*
 * Tracks whether the goal menu must open on the finale page; the activateFinale and
 * deactivateFinale events flip it once Initialize registers the listeners.
 */
using UnityEngine;

[System.Serializable]
public class GoalMenuFinaleLocker
{
    public bool isLockedToFinale = false;

    void OnActivateFinale()
    {
        isLockedToFinale = true;
    }

    void OnDeactivateFinale()
    {
        isLockedToFinale = false;
    }

    public void Initialize()
    {
        SwitchEventManager.AddListener("activateFinale", OnActivateFinale);
        SwitchEventManager.AddListener("deactivateFinale", OnDeactivateFinale);
    }
}
