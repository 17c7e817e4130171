/*
 * Walking state: each frame it blends the mover's tuning between walking and sneaking by the
 * neck's head bob amount, lowers walk loudness by the same amount, and switches to running on the
 * Run button or on a mouse-move double press when double-click running is on. Exit resets walk
 * loudness to full so the next state doesn't inherit a sneak value.
 */
using UnityEngine;

public class NormalState : IGooseState
{
    public Goose goose;
    public NormalState(Goose GooseScript) { goose = GooseScript;  }

    float turningSpeedHeadUp = 260f;
    float turningSpeedHeadDown = 100f;

    #region IGooseState
    public void Enter() { }

    public void Exit()
    {
        goose.walkLoudness = 1f;
    }

    public void Update()
    {
        if (goose.doubleClickToRun && goose.player.GetButtonDoublePressDown(RewiredConsts.Action.MouseMove))
        {
            // Setting stayOnWhileClicked first makes RunState end this run on mouse release
            // instead of by the Run button.
            goose.runState.stayOnWhileClicked = true;
            goose.SwapToState(goose.runState);
            return;
        }
        goose.mover.ApplyGooseTuningState(
            GooseTuning.Lerp(
                goose.tuningData.tuningSet.walking,
                goose.tuningData.tuningSet.sneaking,
                goose.gooseNeck.headBobAmount));
        goose.walkLoudness = 1f - goose.gooseNeck.headBobAmount;

        
        if (goose.player.GetButtonDown("Run"))
        {
            goose.SwapToState(goose.runState);
        }
        // This state writes 0 for GooseState; RunState writes 1.
        goose.gooseEngine.SetInteger("GooseState", 0);
    }
    #endregion
}
