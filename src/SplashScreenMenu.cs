/*
 * Runs the splash sequence screen. Activation starts the splash animation, and accept, pause or
 * escape skip it through a fade. While the screen is faded, the hurried animation is swapped in,
 * and then control passes to the main menu.
 */
using UnityEngine;

public class SplashScreenMenu : MonoBehaviour, IMenuScreen
{
    public const string paramHurrySplashScreens = "HurrySplashScreens";
    public const string paramPlaySplashScreens = "PlaySplashScreens";
    bool initialized = false;
    private void Awake()
    {
        
    }

    public void Activate()
    {
        // The hurry trigger is reset so that one left over from an earlier skip does not shorten
        // this run.
        MainMenuBase.instance.UIWorldAnimator.SetTrigger(paramPlaySplashScreens);
        MainMenuBase.instance.UIWorldAnimator.ResetTrigger(paramHurrySplashScreens);
        enabled = true;
    }
    /// <summary>
    /// The first transition request calls back OnTransitionClose. That sets the hurry trigger while
    /// the screen is faded and requests a second transition, whose callback OnTransitionOpen ends
    /// the splash through MainMenuBase.SplashScreenIsOver.
    /// </summary>
    public void Hurry()
    {
        TransitionController.RequestTransition(true, OnTransitionClose, TransitionController.TransitionType.FadeToWhite, false); 
    }

    public void OnTransitionClose()
    {
        MainMenuBase.instance.UIWorldAnimator.SetTrigger(paramHurrySplashScreens);
        TransitionController.RequestTransition(false, OnTransitionOpen, TransitionController.TransitionType.FadeToWhite, false);
    }

    public void OnTransitionOpen()
    {
        MainMenuBase.instance.SplashScreenIsOver();
    }





    public void Left()
    {
        
    }

    public void Right()
    {
        
    }

    public void Up()
    {
        
    }

    public void Down()
    {
        
    }

    public void Accept()
    {
        Hurry();
    }

    public void Back()
    {
        
    }
    public void Tertiary()
    {
        
    }
    public void Pause()
    {
        Hurry();
    }
    public void Goals()
    {

    }
    public void Esc()
    {
        Hurry();
    }
    public void OnEnable()
    {
        UIInputManager.Subscribe(this);
    }

    public void OnDisable()
    {
        UIInputManager.Unsubscribe(this);
    }
}
