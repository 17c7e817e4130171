/*
 * Pecks the referenced switch with no user on every bad-corner event from the geese listed in
 * GameManager when Start runs. If the switch cannot be resolved, nothing is subscribed.
 */
using UnityEngine;
using UnityEngine.Events;

public class CorneringSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;

    void Start()
    {
        switchReference.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(this + ": switch trigger has no switch to trigger");
            return;
        }

        foreach (Goose goose in GameManager.instance.allGeese)
        {
            goose.gooseEvents.onBadCorner += HitSwitch;
        }
    }

    private void HitSwitch()
    {
        switchReference.peckSwitch.Peck(null);
    }
}
