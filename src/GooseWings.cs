/*
 * Drives the wing animation from flap input each frame. The target comes from the flap axis, or is
 * forced to 1 while the toggle is on when the player's settings make flapping a toggle. A furl
 * value in 0..1 is then advanced linearly, eased, or read back from the animator depending on
 * furlMode, and mapped through flapLayerCurve to weight both flap layers. Separately, a smoothed
 * wings-out amount feeds the animator and sets isFlapping above 0.1.
 */
using UnityEngine;

[System.Serializable]
public class GooseWings
{

	private Goose goose;

	private float wingsOutAmount;
	private float wingsOutVelocity;

    [HideInInspector]
	public bool isFlapping;

	public bool buttonIsToggledOn;

	[Header("Tunings")]
	public float furlOutSpeed;

	public float furlInSpeed;

	public float normalizedFurlTime;

	public AnimationCurve flapLayerCurve;

	public const string flapLayerName = "SyncedFlapping";
	public const string dragFlapLayerName = "SyncedDragFlapping";
	public const string furlClipName = "Furl";
	public const string furlLayerName = "Furl";

    public enum FurlMode {Linear, Damped, FromAnimation }

    public FurlMode furlMode;

    public const string furlOutClipName = "FurlOutFinal";
    public const string furlFullClipName = "FurlFull";
    public const string furlInClipName = "FurlInFinal";

    public float smoothTime;

    float dampVel;

	/// <summary>
	/// Layer indices are looked up on the first unpaused Update; a flap index of 0 is read as not
	/// yet looked up.
	/// </summary>
	int flapLayerIndex;
	int dragFlapLayerIndex;
	int furlLayerIndex;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
    }

    public void Update()
	{
        // Skipped while paused, so toggles and furl progress freeze.
        if (Time.deltaTime > 0)
        {
            if (flapLayerIndex == 0)
            {
                flapLayerIndex = goose.gooseEngine.GetLayerIndex(flapLayerName);
                dragFlapLayerIndex = goose.gooseEngine.GetLayerIndex(dragFlapLayerName);
                furlLayerIndex = goose.gooseEngine.GetLayerIndex(furlLayerName);
            }

            float targetWingsAmount = goose.player.GetAxis(RewiredConsts.Action.FlapAxis);

            if (SettingsWardrobe.GetPerPlayerSetting(goose.playerNumber).FlapIsToggle)
            {
                if (goose.player.GetButtonDown(RewiredConsts.Action.FlapAxis))
                {
                    buttonIsToggledOn = !buttonIsToggledOn;
                }
                if (buttonIsToggledOn)
                {
                    targetWingsAmount = 1f;
                }
            }
            else
            {
                // Leaving toggle mode clears the toggle, so switching back doesn't start with
                // wings out.
                buttonIsToggledOn = false;
            }
            #region furl stuff
            
            if (furlMode == FurlMode.Linear)
            {
                // 0.1 is the input dead zone.
                if (targetWingsAmount > 0.1f)
                {
                    // Both branches add, so the furl only moves back in when furlInSpeed is
                    // negative; the clamp keeps it in 0..1. Example: furlOutSpeed 2 at 60 fps adds
                    // about 0.033 a frame and reaches 1 in 0.5 s.
                    normalizedFurlTime += Time.deltaTime * furlOutSpeed;
                }
                else
                {
                    normalizedFurlTime += Time.deltaTime * furlInSpeed;
                }
                normalizedFurlTime = Mathf.Clamp(normalizedFurlTime, 0f, 1f);
                // Playing the furl clip at normalizedFurlTime every frame scrubs it to that point.
                goose.gooseEngine.Play(furlClipName, furlLayerIndex, normalizedFurlTime);
            }
            else if(furlMode == FurlMode.Damped)
            {
                
                float target;
                if (targetWingsAmount > 0.1f) { target = 1f; } else { target = 0f; }

                // SmoothDamp eases toward fully out or fully in over roughly smoothTime.
                normalizedFurlTime = Mathf.SmoothDamp(normalizedFurlTime, target, ref dampVel, smoothTime);
                goose.gooseEngine.Play(furlClipName, furlLayerIndex, normalizedFurlTime);
            }
            else if (furlMode == FurlMode.FromAnimation)
            {
                // Here the animator owns the furl: the value is read from whichever furl state
                // plays, reversed for the furl-in clip, 1 for the full clip, and left at 0 for any
                // other state.
                normalizedFurlTime = 0f;
                var state = goose.gooseEngine.GetCurrentAnimatorStateInfo(furlLayerIndex);
                if (state.IsName(furlOutClipName))
                {
                    normalizedFurlTime = state.normalizedTime;
                }
                else if (state.IsName(furlInClipName))
                {
                    normalizedFurlTime = 1f - state.normalizedTime;
                }
                else if (state.IsName(furlFullClipName))
                {
                    normalizedFurlTime = 1f;
                }

                normalizedFurlTime = Mathf.Clamp(normalizedFurlTime, 0f, 1f);
            }
            #endregion
            // The curve shape decides how flap layer weight follows furl progress.
            float flapsAmount = flapLayerCurve.Evaluate(normalizedFurlTime);

            goose.gooseEngine.SetLayerWeight(flapLayerIndex, flapsAmount);
            goose.gooseEngine.SetLayerWeight(dragFlapLayerIndex, flapsAmount);

            // The wings-out amount eases over 0.1 s, independent of the furl.
            wingsOutAmount = Mathf.SmoothDamp(wingsOutAmount, targetWingsAmount, ref wingsOutVelocity, 0.1f);
            
            goose.gooseEngine.SetFloat(GooseAnimationParameters.wingsAmount, wingsOutAmount);
            if (wingsOutAmount > 0.1f)
            {
                isFlapping = true;
                goose.gooseEngine.SetBool(GooseAnimationParameters.wingsBool, true);
            }
            else
            {
                isFlapping = false;
                goose.gooseEngine.SetBool(GooseAnimationParameters.wingsBool, false);
            }
        }
        
    }
}
