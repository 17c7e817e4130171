/*
 * Passes only in multiplayer or only in single player, depending on conditionType, by reading the
 * static multiplayer flag on BaseMultiplayerManager.
 */
using UnityEngine;

public class SwitchConditionIsMultiplayer : MonoBehaviour, ISwitchCondition
{
	public enum MultiplayerConditionType { OnlyInMultiplayer, OnlyInSinglePlayer }

	public MultiplayerConditionType conditionType;
	public bool IsConditionMet( SwitchUser switchUser )
	{
		if ( conditionType == MultiplayerConditionType.OnlyInMultiplayer )
			return BaseMultiplayerManager.isMultiplayer;
		else
			return !BaseMultiplayerManager.isMultiplayer;
	}
}
