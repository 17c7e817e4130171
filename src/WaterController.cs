/*
 * Exposes the most recently awakened instance as current and measures a point's height above a
 * water surface that GetWaveYPos fixes at -0.1.
 */
using UnityEngine;

public class WaterController : MonoBehaviour {
	public static WaterController current;

	public void Awake() {
		current = this;
	}

	public float DistanceToWater(Vector3 pos, float timeSinceStart) {
		float height = GetWaveYPos(pos, timeSinceStart);
		// Positive above the water and negative below; for example, y 1 gives 1.1.
		return pos.y - height;
	}

	public float GetWaveYPos(Vector3 pos, float timeSinceStart) {
		return -0.1f;
	}
}
