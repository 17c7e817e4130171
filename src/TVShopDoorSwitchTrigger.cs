/*
 * Keeps the door held open while the goose is in its zone or no folk is in the brain zone, and
 * lets it close otherwise. Every enter or exit of either zone re-pecks one of the two switches,
 * even when the outcome is unchanged.
 */
using UnityEngine;
using UnityEngine.AI;

public class TVShopDoorSwitchTrigger : MonoBehaviour
{
	public GooseZone gooseZone;
	public BrainZone brainZone;
	public SwitchReference holdDoorOpen;
	public SwitchReference allowDoorToClose;
	public void Start()
	{
		holdDoorOpen.Initialize();
		allowDoorToClose.Initialize();
		gooseZone.AddEnterListener((Goose goose) => Refresh(goose));
		gooseZone.AddExitListener((Goose goose) => Refresh(goose));
		brainZone.onAddBrain += Refresh;
		brainZone.onRemoveBrain += Refresh;
	}
	public void Refresh(Goose goose)
	{
		Refresh();
	}
	public void Refresh(Brain brain)
	{
		Refresh();
	}
	public void Refresh()
	{
		if (gooseZone.hasGoose||!brainZone.hasAnyBrain)
		{
			holdDoorOpen.peckSwitch.Peck(null, -1);
		}
		else
		{
			allowDoorToClose.peckSwitch.Peck(null, -1);
		}
	}

}
