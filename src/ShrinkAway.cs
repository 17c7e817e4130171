/*
 * Shrinks this object to nothing between startTime and endTime seconds after each enable, then
 * deactivates its parent; every enable restores the scale captured the first time.
 */
using UnityEngine;

public class ShrinkAway : MonoBehaviour 
{	
	public float startTime;
	public float endTime;
	float wakeTime;
	Vector3 localScale;
	bool initialized;

	public void OnEnable()
    {
		if (!initialized)
        {
			initialized = true;
			this.localScale = this.transform.localScale;
		}
		wakeTime = Time.time;
		transform.localScale = localScale;
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if (Time.time > wakeTime + startTime)
        {
			float timeSinceWakeTime = Mathf.Clamp(Time.time - wakeTime, startTime, endTime);
			// Example: startTime 1, endTime 3, two seconds after enabling gives InverseLerp(3, 1,
			// 2) = 0.5 of the original scale.
			float remainingScale = Mathf.InverseLerp(endTime, startTime, timeSinceWakeTime);
			transform.localScale = localScale * remainingScale;
			if (Time.time > wakeTime + endTime)
            {
				gameObject.transform.parent.gameObject.SetActive(false);
			}
		}
	}
}
