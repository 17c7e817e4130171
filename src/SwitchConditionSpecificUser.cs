/*
 * Passes only for a human user whose specific person is the chosen Folk.
 */
using UnityEngine;

public class SwitchConditionSpecificUser : MonoBehaviour, ISwitchCondition
{
	public Folk who;
	public bool IsConditionMet( SwitchUser switchUser )
	{
		return switchUser != null && switchUser.brain && switchUser.brain.specificPerson.who == who;
	}
}
