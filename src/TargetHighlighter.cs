/*
 * Shows one highlight object at whatever a goose is targeting this frame. Callers request a handle
 * or a switch before Update. Update moves the highlight there, shows or hides it with a sound only
 * when its state changes, then clears the request, so the highlight hides unless it is requested
 * again next frame.
 */
using UnityEngine;

public class TargetHighlighter
{
	public bool active;
	private GameObject gameObject;
	public Goose goose;
	BeakHandle targetHandle;
	PeckSwitch targetSwitch;
	enum TargetType { none, beakHandle, peckSwitch }
	TargetType requested;

	public TargetHighlighter(Goose useThisGoose)
	{
		goose = useThisGoose;
		gameObject = GameObject.Instantiate(goose.targetHighlightPrefab);
	}

	public void RequestHere(BeakHandle handle) 
	{
		targetHandle = handle;
		requested = TargetType.beakHandle;
	}

	public void RequestHere(PeckSwitch peckSwitch)
	{
		targetSwitch = peckSwitch;
		requested = TargetType.peckSwitch;
	}

	/// <summary>
	/// Hides without a sound, unlike the hide path in Update.
	/// </summary>
	public void Hide() {
		if(active && gameObject)
		{
			gameObject.SetActive(false);
			active = false;
		}
	}

	public void Update() 
	{
		if(requested == TargetType.beakHandle)
		{
			// Props flagged highlightFromCenter use their render center instead of the handle
			// position.
			if(targetHandle.prop.highlightFromCenter)
				gameObject.transform.position = targetHandle.prop.GetRenderCenter();
			else
				gameObject.transform.position = targetHandle.transform.position;
		}
		else if(requested == TargetType.peckSwitch)
		{
			gameObject.transform.position = targetSwitch.transform.position;
		}

		

		if(requested == TargetType.none && active)
		{
			gameObject.SetActive(false);
			goose.gooseSounds.PlayTargetHideSound(gameObject.transform);
			active = false;
		}
		else if(requested != TargetType.none && !active)
		{
			gameObject.SetActive(true);
			goose.gooseSounds.PlayTargetShowSound(gameObject.transform);
			active = true;
		}
		requested = TargetType.none;
	}
}
