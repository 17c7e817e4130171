/*
 * Pecks one switch when the parent Wettable becomes wet in any of the chosen kinds, and another
 * when it stops. wetInTheRightWay holds the last result and starts false, so repeated onChange
 * events with the same result peck nothing.
 */
using UnityEngine;

public class WetSwitchTrigger : MonoBehaviour
{
	[Header("Uses Wettable In Parent")]
	public SwitchReference onWetSwitch;
	public SwitchReference noLongerWetSwitch;
	public Wettable.KindsOfWet triggerWhen;
	bool wetInTheRightWay;
	[Header("debug")]
	public bool logVerbose;
	void Start()
	{
		Wettable wettable = GetComponentInParent<Wettable>();
		onWetSwitch.Initialize();
		noLongerWetSwitch.Initialize();
		wettable.onChange += OnChange;
	}
	private void OnChange(Wettable wettable)
	{
		bool isWet = triggerWhen.HasAnyPositiveMatchesWith(wettable.kindsOfWet);
		if (logVerbose)
		{
			Debug.Log(this + " change to wettable state. Now wet in the right way?: " + isWet);
		}
		if (isWet != wetInTheRightWay)
		{
			wetInTheRightWay = isWet;
			if (wetInTheRightWay)
			{
				// Either switch may be unset; the peck is skipped but the stored state still
				// updates.
				if (onWetSwitch.peckSwitch != null)
				{
					onWetSwitch.peckSwitch.Peck(null, -1);
				}
			}
			else
			{
				if (noLongerWetSwitch.peckSwitch != null)
				{
					noLongerWetSwitch.peckSwitch.Peck(null, -1);
				}
			}
		}
	}
}
