/*
 * Drives screen transitions through an Animator. RequestTransition sets the animator's type
 * integer and closed flag, stores one callback, and shows or hides the loading throbber.
 * OnWipeFinish later runs that callback and clears it. The static instance is the controller that
 * registered itself with BaseManager in Awake, so it must have woken before any request is made.
 */
using UnityEngine;

public class TransitionController : MonoBehaviour
{
    /// <summary>
    /// These values are cast to int for the animator's transitionType parameter, so renumbering
    /// them changes what the animator receives.
    /// </summary>
    public enum TransitionType
    {
        CircleWipe = 0,
        FadeToWhite = 1,
        FadeToBlackFast = 2,
        FadeToBlackSlow = 3,
        FadeToWhiteSlow = 4,
    }

    public static TransitionController instance { get { return BaseManager.instance.transitionController; } }
    public static string paramTransitionType = "transitionType";
    public static string paramTransitionClosed = "transitionClosed";

    public Animator myAnimator;
    public ScreenWipe screenWipe;
    public Transform loadingThrobber;

    [Header("debug")]
    public bool logVerbose = false;

    public System.Action onWipeFinish;

    public static void RequestTransition(bool shouldBeClosed, System.Action callback, TransitionType transitionType = TransitionType.CircleWipe, bool displayLoadingMessages = false)
    {
        if(instance.logVerbose) Debug.Log("requesting transition. to closed?: " + shouldBeClosed + " callback: "+ callback);
        instance.loadingThrobber.gameObject.SetActive(displayLoadingMessages);
        // A new request replaces any pending callback, so only the latest one runs.
        instance.onWipeFinish = callback;
        instance.myAnimator.SetInteger(paramTransitionType, (int)transitionType);
        instance.myAnimator.SetBool(paramTransitionClosed, shouldBeClosed);
        instance.screenWipe.RefreshTarget();
    }

    void Awake()
    {
 	    BaseManager.instance.transitionController = this;
        screenWipe = GetComponentInChildren<ScreenWipe>(true);
    }

    public void OnWipeFinish()
    {
        if(logVerbose) Debug.Log(this + " on wipe finish" + onWipeFinish);
        if(onWipeFinish != null)
        {
            // The callback is cleared before it runs, so a callback that requests another
            // transition keeps its new callback instead of having it wiped.
            System.Action del = onWipeFinish;
            onWipeFinish = null;
            del();
        }
    }
}
