/*
 * Running state: Enter stamps the time, flags a new run and applies the running tuning. It returns
 * to normal in one of three ways: on mouse-move release during a click-held run, on a Run press
 * when run is a toggle, or as soon as Run isn't held otherwise.
 */
using UnityEngine;

public class RunState : IGooseState
{
    public Goose goose;
    public RunState(Goose GooseScript) { goose = GooseScript; }

    public bool stayOnWhileClicked;

    /// <summary>
    /// timeInRunState gives seconds since the last Enter.
    /// </summary>
    public float timeEnteredRun;
    public float timeInRunState {  get {
            return Time.time - timeEnteredRun;
        } }

    #region IGooseState
    public void Enter() {
        timeEnteredRun = Time.time;
        goose.newRun = true;
        goose.mover.ApplyGooseTuningState(goose.tuningData.tuningSet.running);
    }
    public void Exit() { }
    public void Update()
    {
        if (goose.doubleClickToRun && goose.player.GetButtonDoublePressDown(RewiredConsts.Action.MouseMove))
        {
            // A double press mid-run switches to click-held running, so releasing mouse move ends
            // it.
            stayOnWhileClicked = true;
        }
        if (stayOnWhileClicked)
        {
            if (goose.player.GetButtonUp(RewiredConsts.Action.MouseMove))
            {
                // Cleared before leaving so a later entry by the Run button isn't treated as
                // click-held.
                stayOnWhileClicked = false;
                goose.SwapToState(goose.normalState);
            }
        }
        else
        {
            if (SettingsWardrobe.GetPerPlayerSetting(goose.playerNumber).RunIsToggle)
            {
                if (goose.player.GetButtonDown(RewiredConsts.Action.Run))
                {
                    goose.SwapToState(goose.normalState);
                }
            }
            else if (!goose.player.GetButton(RewiredConsts.Action.Run))
            {
                goose.SwapToState(goose.normalState);
            }
        }
        
        goose.gooseEngine.SetInteger("GooseState", 1);
    }
    #endregion
}
