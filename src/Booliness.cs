/*
 * Eases a float toward 1 or 0 to follow a bool using SmoothDamp, and holds still while the time
 * scale is zero.
 */
using UnityEngine;

[System.Serializable]
public struct Booliness
{ 
	public bool boolValue;
	public float dampedValue;
	public float smoothTime;
	float velocity;

	public void Update()
	{
		if(Time.timeScale == 0) {
			return;
		}

		float goal = 0f;
		if(boolValue)
		{
			goal = 1f;
		}
		else
		{
			goal = 0f;
		}
		dampedValue = Mathf.SmoothDamp(dampedValue, goal, ref velocity, smoothTime);
	}
}
