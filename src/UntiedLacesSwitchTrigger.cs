/*
 * Trips a folk who runs too long with a lace undone. While either lace switch is in state 1,
 * running time grows only while speed exceeds minRunningSpeedForTrip, and any slower frame resets
 * it. Past requiredRunningTime with a clear path ahead, the trip switch is pecked every frame
 * these conditions hold.
 */
using UnityEngine;
using UnityEngine.AI;
public class UntiedLacesSwitchTrigger : MonoBehaviour
{
	public Folk who;
	Brain brain;
	public SwitchReference lacesOne;
	public SwitchReference lacesTwo;
	public SwitchReference tripSwitch;
	private bool hasGlasses;
	public float castDistance;
	public NavMeshHit hit;
	public float minRunningSpeedForTrip = 1f;
	public float timeRunning;
	public float requiredRunningTime;
	public LayerMask blockingLayers;

	void Start()
	{
		brain = GameCollections.GetFolk(who);
		lacesOne.Initialize();
		lacesTwo.Initialize();
		tripSwitch.Initialize();
	}
	bool LacesAreUndone()
	{
		return lacesOne.peckSwitch.switchSystem.currentState == 1 || lacesTwo.peckSwitch.switchSystem.currentState == 1;
	}
	bool IsRunning()
	{
		// Squared values are compared, so the default of 1 means a speed above 1 unit per second.
		return brain.agent.velocity.sqrMagnitude > minRunningSpeedForTrip * minRunningSpeedForTrip;
	}
	bool IsClear()
	{
		// A navmesh hit toward a point castDistance ahead blocks the trip, as does a physics ray
		// from 0.2 above the origin, agent height minus 0.1 long, that ignores triggers.
		brain.agent.Raycast(brain.transform.position + brain.transform.forward * castDistance, out hit);
		if (hit.hit)
		{
			return false;
		}
		Vector3 from = brain.transform.position;
		from.y += 0.2f;
		float castLength = brain.agent.height - 0.1f;
		bool unityhit = Physics.Raycast(from, brain.transform.forward, castLength, blockingLayers, QueryTriggerInteraction.Ignore);
		return !unityhit;
	}
	void Update()
	{
		if (LacesAreUndone())
		{
			if (IsRunning())
			{
				timeRunning += Time.deltaTime;
			}
			else
			{
				timeRunning = 0;
			}
			if (timeRunning > requiredRunningTime && IsClear())
			{
				tripSwitch.peckSwitch.Peck(brain.body.switchUser, -1);
			}
		}
		else
		{
			timeRunning = 0f;
		}
	}
}
