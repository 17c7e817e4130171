/*
 * Drives the credits animation speed from held UI buttons and closes the credits when the
 * animation reports that it has reached an end. Each frame Update turns the fast-forward and back
 * input into one float on the animator. Animation events are expected to call CreditsOver or
 * CreditsOverBackwards, which deactivate the object and then raise the matching callback. OnEnable
 * resets the state kept for each showing.
 */
using UnityEngine;

public class CreditsMenu : MonoBehaviour
{
	public Animator myAnimator;

	private const string paramCreditsSpeed = "CreditsSpeed";
	
	private bool initialized;
	
	public float normalSpeed = 1.0f;
	public float fastForwardSpeed = 2.0f;
	public float rewindSpeed = -1.0f;
	
	private bool ignoreFirstBackwardsEvent;

	public CreditsMenu.FastForwardButtons fastForwardButtons;
	public enum FastForwardButtons{ Accept, Start, Both }
	private bool forwardCleared = false;
	private bool backcleared = false;
	
	public System.Action onCreditsOver;
	public System.Action onCreditsOverBackwards;
	
	public void Initialize()
	{
		// If no animator was assigned, Update writes to the shared UI world animator instead; one
		// of the two must exist before Update first runs.
		if(myAnimator == null)
		{
			UnityEngine.Debug.Log("swapping animator to UI world animator");
			myAnimator = MainMenuBase.instance.UIWorldAnimator;
		}

		initialized = true;
	}

	void OnEnable()
	{
		// A button still held when the credits open counts only after it has been released once;
		// e.g. holding confirm while opening them plays at normalSpeed until confirm is let go and
		// pressed again.
		ignoreFirstBackwardsEvent = true;
		forwardCleared = false;
		backcleared = false;
	}
	
	void Update()
	{
		float speed = normalSpeed;
		bool fastButtonPressed = false;
		
		if(fastForwardButtons == FastForwardButtons.Accept || fastForwardButtons == FastForwardButtons.Both)
		{
			if(UIInputManager.AnyHodlingAction(RewiredConsts.Action.UIConfirm))
			{
				fastButtonPressed = true;
			}
		}
		
		if(fastForwardButtons == FastForwardButtons.Start || fastForwardButtons == FastForwardButtons.Both)
		{
			if(UIInputManager.AnyHodlingAction(RewiredConsts.Action.pause))
			{
				fastButtonPressed = true;
			}
		}
		
		bool backwardsButtonPressed = UIInputManager.AnyHodlingAction(RewiredConsts.Action.UIBack);

		if(!fastButtonPressed) forwardCleared = true;
		if(!backwardsButtonPressed) backcleared = true;
		
		// Holding both directions at once cancels out to normal speed.
		if(fastButtonPressed && backwardsButtonPressed)
		{
			speed = normalSpeed;
		}
		else if(forwardCleared && fastButtonPressed)
		{
			speed = fastForwardSpeed;
		}
		else if(backcleared && backwardsButtonPressed)
		{
			speed = rewindSpeed;
		}
		
		myAnimator.SetFloat(CreditsMenu.paramCreditsSpeed, speed);
	}
	
	public void CreditsOver()
	{	
		gameObject.SetActive(false);

		if(onCreditsOver != null) onCreditsOver();
	}
	
	public void CreditsOverBackwards()
	{
		// The first backwards-end event after each enable is swallowed, so only a later one closes
		// the credits.
		if(ignoreFirstBackwardsEvent)
		{
			ignoreFirstBackwardsEvent = false;
			return;
		}
		
		gameObject.SetActive(false);
		
		if(onCreditsOverBackwards != null) onCreditsOverBackwards();
	}

	public void OnDisable()
	{
	}
}
