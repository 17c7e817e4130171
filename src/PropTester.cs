/*
 * When dumpSlowly is set, moves the scene's props one at a time to this object's position, one
 * every interval seconds, in the order of allProps, and stops after the last one.
 */
using UnityEngine;

public class PropTester : MonoBehaviour
{
	public float flingStrength = 4;
	public int currentIndex = 0;
	public bool dumpSlowly;
	public float timeAtLastDump;
	public float interval;
	public void Update()
	{
		if (dumpSlowly)
		{
			if (currentIndex < GameCollections.Instance.allProps.Count && Time.time > timeAtLastDump + interval)
			{
				Prop p = GameCollections.Instance.allProps[currentIndex];
				p.PutDown();
				p.MoveBodiesTogether(p.rb, transform.position);
				timeAtLastDump = Time.time;
				currentIndex++;
			}
		}
	}
}
