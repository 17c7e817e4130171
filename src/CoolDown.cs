/*
 * Time-based on and cool-down timer. Reset starts the on phase, and each Update call reclassifies
 * the status from Time.time.
 */
using UnityEngine;

public class CoolDown {
    private float onDuration;
    private float coolDownDuration;
    private float timeAtLastStart;

    public CoolDownStatus status;

    public enum CoolDownStatus { on, coolingDown, ready }

    public CoolDown(float timeOn, float coolDown) {
        this.onDuration = timeOn;
        this.coolDownDuration = coolDown;

    }

    public void Reset() {
        timeAtLastStart = Time.time;
    }

    public void SetToEnd() {
        // Moves the start back by onDuration, so the on phase has just ended and cooling begins
        // now.
        timeAtLastStart = Time.time - onDuration;
    }

    public void PauseThisFramesWorth(float frameValue) {
        // With deltaTime 0.02 and frameValue 0.25, the start moves forward 0.015, stopping three
        // quarters of this frame; frameValue 1 stops nothing.
        timeAtLastStart += Time.deltaTime * (1 - frameValue);
    }

    public void Update() {
        // status changes only when Update is called.
        if (Time.time < timeAtLastStart + onDuration) {
            status = CoolDownStatus.on;
            return;
        } else if (Time.time < timeAtLastStart + onDuration + coolDownDuration) {
            status = CoolDownStatus.coolingDown;
            return;
        }
        status = CoolDownStatus.ready;
    }
}
