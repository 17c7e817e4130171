/*
 * When its switch reaches a matching state, makes the referenced person's brain become
 * theft-shocked about the referenced prop. Both references are resolved in Start.
 */
using UnityEngine;


public class TheftShockSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public FolkReference who;
    public PropReference propToBeAwareOf;
    public int specificState = -1;

    void Start()
    {
        who.Initialize();
        propToBeAwareOf.Initialize();
    }

    public void SetState(int state, SwitchUser switchUser)
    {
        if (PeckSwitch.DoesSpecificStateMatch(specificState, state))
        {
            who.brain.decides.BecomeAwareOfTheftShocked(propToBeAwareOf.prop);
        }
    }
}
