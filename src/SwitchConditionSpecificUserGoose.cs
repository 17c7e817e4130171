/*
 * Passes only when the switch user is a goose with the given player number.
 */
using UnityEngine;

public class SwitchConditionSpecificUserGoose : MonoBehaviour, ISwitchCondition
{
    public int goosePlayerNumber;
    public bool IsConditionMet( SwitchUser switchUser )
    {
        return switchUser != null && switchUser.goose && switchUser.goose.playerNumber == goosePlayerNumber;
    }
}
