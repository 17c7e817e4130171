/*
 * Feeds a circular wipe shader with a centre and radius every frame. LateUpdate converts the
 * target's world position to viewport coordinates through the game's main camera for in-game
 * targets, or the canvas camera otherwise. It falls back to screen centre when there is no target
 * outside the game world, clamps into a padded range, and scales x by the aspect ratio before
 * setting _Position and _Radius. RefreshTarget only raises a flag that the next LateUpdate
 * applies.
 */
using UnityEngine;

public class ScreenWipe : MonoBehaviour {
	
	public Transform target;
	public bool targetIsInGameWorld;

	public Canvas myCanvas;
	public Renderer myRenderer;
    private Material material;
	
	[Range(0, 1)]
	public float radius;

	private bool targetRefreshRequested = false;

	[Header("debug")]
	public bool logVerbose = false;
	
	void Start() {
		// Renderer.material returns this renderer's own material instance, so the shader values
		// set here do not affect other renderers.
		material = myRenderer.material;
	}

	public void RefreshTarget() {
		targetRefreshRequested = true;
	}

	void LateUpdate() {

		if (targetRefreshRequested) {
			if (BaseManager.gameWorldActive) {
				// While the game world is active, the wipe centres on the camera manager's
				// transition target.
				target = GameManager.instance.cameraManager.cameraTargets.transitionTarget;
				targetIsInGameWorld = true;
			} else {
				target = null;
				targetIsInGameWorld = false;
			}

			if(logVerbose) Debug.Log(this + "setting circle wipe target to: " + target);

			targetRefreshRequested = false;
		}

		Vector3 targetWorldPos = Vector3.zero;
		if (logVerbose) Debug.Log(this + " has target: " + target);
		if (target) targetWorldPos = target.position;

		Camera referenceCamera;

		if(targetIsInGameWorld && BaseManager.gameWorldActive)
        {
			referenceCamera = GameManager.instance.mainCamera;
		}
		else
        {
			// If the game world has gone inactive, the flag is cleared so the canvas camera is
			// used from now on.
			targetIsInGameWorld = false;
			referenceCamera = myCanvas.worldCamera;

		}

		Vector3 targetPos = referenceCamera.WorldToViewportPoint(targetWorldPos);

		if (!target && !targetIsInGameWorld)
			targetPos = Vector3.one * .5f;

		// Keeps the centre at least 15% from each edge, e.g. x 0.05 becomes 0.15 and x 0.95
		// becomes 0.85.
		float pad = .15f;
		targetPos.x = Mathf.Clamp(targetPos.x, pad, 1 - pad);
		targetPos.y = Mathf.Clamp(targetPos.y, pad, 1 - pad);
		// Scaling x by aspect, e.g. 0.5 at 16:9 becomes about 0.889, puts x in the same units as
		// y.
		targetPos.x *= referenceCamera.aspect;

		radius = Mathf.Clamp(radius, 0, 1);
		material.SetVector("_Position", targetPos);
		material.SetFloat("_Radius", radius);
	}
}
