using UnityEngine;

public class AlwaysHold : MonoBehaviour
{
	Holder holder;
	public Prop holdable;
	float timeSince;
	// Start is called before the first frame update
	void Start()
	{
		holder = GetComponent<Holder>();
	}
	void Update()
	{
		// Unscaled time keeps the re-grab every 0.1 s working while paused or slowed.
		timeSince += Time.unscaledDeltaTime;
		if (timeSince > 0.1f)
		{
			holder.PickUp(holdable.GetClosestHandleHuman(transform.position, false));
			timeSince = 0;
		}
	}
}
