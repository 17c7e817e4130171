/*
 * Makes every brain inside the referenced BrainZone be ignored as a camera target, and clears that
 * flag when the brain leaves.
 */
using UnityEngine;

public class BrainCameraTargetBlockZone : MonoBehaviour {
	public BrainZone brainZone;

	public void Start() {
		brainZone.onAddBrain += OnEnter;
		brainZone.onRemoveBrain += OnExit;
	}

	void OnEnter(Brain brain) {
		brain.ignoreAsCameraTarget = true;
	}

	void OnExit(Brain brain) {
		brain.ignoreAsCameraTarget = false;
	}
}
