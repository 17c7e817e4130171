/*
 * Pecks the switch for the goose each time GameManager raises onGooseStart; with no switch set it
 * only logs a warning and never subscribes.
 */
using UnityEngine;

public class XToHonkSwitchTrigger : MonoBehaviour
{
	public SwitchReference switchReference;

	void Start()
	{
		switchReference.Initialize();
		if (switchReference.peckSwitch == null)
		{
			Debug.LogWarning(gameObject.name + ": switch trigger has no switch to trigger");
			return;
		}
		GameManager.instance.onGooseStart += this.HitSwitch;
	}
	void HitSwitch(Goose goose)
	{
		switchReference.peckSwitch.Peck(goose.switchUser, -1);
	}
}
