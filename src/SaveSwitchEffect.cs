/*
 * Writes value under saveKey in the saved game data when the switch state matches specificState
 * according to PeckSwitch.DoesSpecificStateMatch.
 */
using UnityEngine;


public class SaveSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public string saveKey;
    public int value;
    public int specificState = -1;

    public void SetState(int state, SwitchUser switchUser)
    {
        if (PeckSwitch.DoesSpecificStateMatch(specificState, state))
        {
            SaveGameData.SetIntValue(saveKey, value);
        }
    }
}
