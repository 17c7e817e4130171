/*
 * Turns Unity pointer events on a UI object into click and hover callbacks. A press fires
 * OnClickEvent at once. When repeatClick is set, Update keeps firing it every repeatClickRate
 * seconds after an initial repeatClickDelay, until the pointer is released, leaves, or the object
 * is disabled. Repeat timing is read from the controller manager's UI behaviour in Start, or later
 * when that manager reports it has initialised. Clicks and hovers are ignored while the button is
 * non-interactable, inactive, or the cursor is stale.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using Rewired;
using Rewired.UI.ControlMapper;

public class MouseableButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	public System.Action OnClickEvent;
	public System.Action<bool> OnHoverChangeEvent;

	/// <summary>
	/// Set only through SetInteractable; while false, presses, hovers and repeats do nothing.
	/// </summary>
	bool isInteractable = true;

	[SerializeField]
	bool repeatClick = false;
	private float repeatClickRate = 0.3f;
	private float repeatClickDelay = 1f;

	public bool RepeatClick {
		get { return repeatClick; }
		set { repeatClick = value; }
	}

	void Start() {
		if (ControllerManager.IsInitialized) {
			GetRepeatValues();
		} else {
			ControllerManager.ControllerManagerInitialisedEvent += GetRepeatValues;
		}
	}

	float nextRepeatTime;
	bool doRepeat = false;

	public void Update() {
		if (!isInteractable || !this.isActiveAndEnabled) return;
		// realtimeSinceStartup keeps repeats at the same pace even when Time.timeScale is zero.
		if (doRepeat && Time.realtimeSinceStartup > nextRepeatTime) {
			nextRepeatTime = Time.realtimeSinceStartup + repeatClickRate;
			ClickAction();
		}
	}

	void GetRepeatValues() {
		repeatClickDelay = ControllerManager.UIBehaviour.buttonRepeatDelay;
		// The rate is inverted into seconds between repeats, e.g. a rate of 4 gives 0.25 s.
		repeatClickRate = 1f / ControllerManager.UIBehaviour.buttonRepeatRate;
	}

	void ClickAction() {
		if (BaseManager.cursorIsStale) return;
		if (!isInteractable || !this.isActiveAndEnabled) return;
		OnClickEvent?.Invoke();
	}

	public void SetInteractable(bool state) {
		isInteractable = state;
	}

	public void OnPointerDown(PointerEventData data) {
		if (!isInteractable || !this.isActiveAndEnabled) return;
		if (repeatClick) {
			nextRepeatTime = Time.realtimeSinceStartup + repeatClickDelay;
			doRepeat = true;
		}
		ClickAction();
	}

	public void OnPointerUp(PointerEventData data) {
		doRepeat = false;
	}

	bool isHovering = false;
	public void OnPointerEnter(PointerEventData data) {
		if (!isInteractable || !this.isActiveAndEnabled) return;
		if (BaseManager.cursorIsStale) return;
		isHovering = true;
		OnHoverChangeEvent?.Invoke(true);
	}

	public void OnPointerExit(PointerEventData data) {
		// Repeat and hover state are cleared before the early returns, so a button that became
		// non-interactable mid-press does not keep repeating.
		doRepeat = false;
		isHovering = false;
		if (!isInteractable || !this.isActiveAndEnabled) return;
		
		if (BaseManager.cursorIsStale) return;
		OnHoverChangeEvent?.Invoke(false);
	}

	public void OnCursorChangeState(bool active)
	{

	}

	private void OnDisable() {
		// A button disabled while hovered still reports hover end, so listeners are not left with
		// a hovered option.
		if (isHovering) OnHoverChangeEvent?.Invoke(false);
		doRepeat = false;
	}
}
