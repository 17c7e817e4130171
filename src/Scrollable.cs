using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Scrollable : MonoBehaviour {
	[SerializeField]
	float bottomOffset = -3.5f;
	[SerializeField]
	float topOffset = 0;

	[SerializeField]
	float smoothness = 0.1f;

	[SerializeField]
	float topScrollThreshold = 3.5f;
	[SerializeField]
	float bottomScrollThreshold = -0.50f;


	[SerializeField]
	float mouseScrollSpeed = 2.0f;
	[SerializeField]
	float mouseScrollThreshold = 0.3f;
	[SerializeField]
	float mouseScrollWheelMultiplier = 4.0F;
	RectTransform rt;

	private float targetHeight = 0;
	private float topBoundary;

	private float bottomBoundary;

	[HideInInspector]
	public List<RectTransform> elements;

	private float scrollVelocity = 0;

	bool mouseOverride = false;
	float mouseOverrideSpeed = 0;

	public void Awake() {
		rt = GetComponent<RectTransform>();
		topBoundary = rt.anchoredPosition.y;
		elements = new List<RectTransform>();
	}

	public void SetToTop(bool snap = false) {
		SetScrollTarget(topBoundary, snap);
	}

	public void SetToBottom(bool snap = false) {
		SetScrollTarget(bottomBoundary + bottomOffset, snap);
	}

	public void Refresh() {
		if (elements == null) return;
		if (elements.Count <= 0) return;
		//The list of elements are from the VLG, use the first element to find the bottom
		bottomBoundary = elements[0].anchoredPosition.y;
		//Use UIList data to find the new position for bottom as you add elements below the screen
		for (int m = 1; m < elements.Count; m++) {
			float f = -elements[m].anchoredPosition.y;
			if (f > bottomBoundary) {
				bottomBoundary = f;
			}
		}
	}

	public void SetScrollTargetButton(float newHeight) {
		if (!mouseOverride || BaseManager.cursorIsStale) SetScrollTarget(newHeight, false);
	}

	/// <summary>
	/// Without snap, the target moves only when the item lies outside the window set by the two
	/// thresholds; it may be adjusted by both checks in turn.
	/// </summary>
	public void SetScrollTarget(float newHeight, bool snap = false) {
		if (snap) {
			targetHeight = newHeight;
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, targetHeight);
		} else {
			float dif = newHeight - rt.anchoredPosition.y;
			if (dif > topScrollThreshold) {
				targetHeight = newHeight - topScrollThreshold;
			}
			if (dif < bottomScrollThreshold) {
				targetHeight = newHeight - bottomScrollThreshold;
			}
		}
	}

	void Update() {

		CheckMouseOverride();

		if (mouseOverride) {
			targetHeight += mouseOverrideSpeed * Time.unscaledDeltaTime;
		}

		// Clamped every frame, bottom first then top, so when content is shorter than the view the
		// top limit wins.
		targetHeight = Mathf.Min(bottomBoundary + bottomOffset, targetHeight);
		targetHeight = Mathf.Max(topBoundary + topOffset, targetHeight);

		// Unscaled time keeps scrolling smooth while the game is paused.
		float newLoc = Mathf.SmoothDamp(rt.anchoredPosition.y, targetHeight, ref scrollVelocity, smoothness, Mathf.Infinity, Time.unscaledDeltaTime);
		rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, newLoc);
	}

	public void AddElement(RectTransform ele) {
		if (!elements.Contains(ele)) {
			elements.Add(ele);
		}
	}

	public void RemoveElement(RectTransform ele) {
		if (elements.Contains(ele)) {
			elements.Remove(ele);
		}
	}

	void CheckMouseOverride() {
		mouseOverride = false;
		if (BaseManager.cursorIsStale) return;
		//Mouse overriding of scroll
		float scroll = Rewired.ReInput.players.GetPlayer(0).GetAxis(RewiredConsts.Action.UIScroll);
		if (scroll != 0) {
			mouseOverride = true;
			mouseOverrideSpeed = -mouseScrollSpeed * scroll * mouseScrollWheelMultiplier;
		} else {
			//Position 0 is at the bottom of the screen, position 1 is at the top.
			//We use the position of the mouse to move the list up and down while
			//hovering near the very bottom and top of the screen.
			float hScrnPos = Input.mousePosition.y / Screen.height;
			hScrnPos = Mathf.Clamp01(hScrnPos);

			// Inside the edge band speed rises linearly from 1x to 2x mouseScrollSpeed; e.g.
			// threshold 0.3 and mouse at 0.85 gives dif 0.5, speed 1.5x.
			if (hScrnPos > 1 - mouseScrollThreshold) {
				float dif = (hScrnPos - 1 + mouseScrollThreshold) / mouseScrollThreshold;
				mouseOverrideSpeed = -mouseScrollSpeed * (dif + 1f);
				mouseOverride = true;
			} else if (hScrnPos < mouseScrollThreshold) {
				float dif = (mouseScrollThreshold - hScrnPos) / mouseScrollThreshold;
				mouseOverrideSpeed = +mouseScrollSpeed * (dif + 1f);
				mouseOverride = true;
			}
		}
	}
}
