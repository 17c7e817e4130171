/*
 * Pecks a switch once the watched switch has matched the chosen state for longer than timeToWait
 * seconds; any mismatch resets the count. The watched switch is the separate one if set, else the
 * target.
 */
using UnityEngine;

public class TimerSwitchTrigger : MonoBehaviour
{
	public SwitchReference switchReference;
	public float timeToWait;
	private float timeSoFar;
	public float timeLeft => timeToWait - timeSoFar;
	public SwitchReference seperateSystemToTest;
	PeckSwitch testSwitch;
	public int tickUpWhenInThisState;
	void Start()
	{
		switchReference.Initialize();
		seperateSystemToTest.Initialize();
		testSwitch = switchReference.peckSwitch;
		if (seperateSystemToTest.peckSwitch != null)
		{
			testSwitch = seperateSystemToTest.peckSwitch;
		}
	}
	void Update()
	{
		if (PeckSwitch.DoesSpecificStateMatch(tickUpWhenInThisState, testSwitch.switchSystem.currentState))
		{
			timeSoFar += Time.deltaTime;
			if (timeSoFar > timeToWait)
			{
				switchReference.peckSwitch.Peck(null, -1);
				// With a non-negative state the count restarts after each peck, so it repeats
				// every timeToWait; otherwise it pecks every frame while matching.
				if (tickUpWhenInThisState >= 0)
				{
					timeSoFar = 0;
				}
			}
		}
		else
		{
			timeSoFar = 0;
		}
	}
}
