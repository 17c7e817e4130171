using UnityEngine;

/// This value is not set back to null at the end of the frame, so you must "Update" at the end of the frame
public struct SingleFrameValue<T>
{
	public T value;
	bool requested;
	public bool hasValue;

	/// <summary>
	/// A value survives one Update after each request; Update with no new request clears it to
	/// default.
	/// </summary>
	public void Update()
	{
		if(requested) {
			requested = false;
			return;
		}
		else if(hasValue) {
			hasValue = false;
			value = default(T);
		}
	}

	public void request(T newValue)
	{
		value = newValue;
		requested = true;
		hasValue = true;
	}
}
