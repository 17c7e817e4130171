/*
 * Swaps the prop's navmesh obstacle for the one listed at the switch's state index.
 */
using UnityEngine;
using UnityEngine.AI;

public class NMOSwapSwitchEffect : MonoBehaviour, ISwitchEffect {
	public Prop prop;
	public NavMeshObstacle[] obstaclesForEachState;

	public void SetState(int stateNumber, SwitchUser switchUser){
		prop.propNMOController.SwapNMO(obstaclesForEachState[stateNumber]);
	}
}
