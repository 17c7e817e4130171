/*
 * Debug control of Time.timeScale, read from the Rewired player named "System". It acts only while
 * the current settings allow cheats.
 */
using UnityEngine;
using Rewired;

public class GameSpeedManager : MonoBehaviour {
    const int speedUpAction = RewiredConsts.Action.turbo;
    const int slowDownAction = RewiredConsts.Action.slowmo;
    const int debugPositiveAction = RewiredConsts.Action.Plus;
    const int debugNegativeAction = RewiredConsts.Action.Minus;

    Player player;

    void Start() {
        player = ReInput.players.GetPlayer("System");
    }

    void Update() {
        if (GameSettings.currentSettings.allowCheats) {
            if (player.GetButton(speedUpAction)) {
                // Holding turbo keeps the scale at 8, and releasing it returns the scale to 1
                // whatever it was before.
                Time.timeScale = 8f;
            }
            if (player.GetButtonUp(speedUpAction)) {
                Time.timeScale = 1f;
            }

            if (player.GetButtonDown(slowDownAction)) {
                // The first press drops the scale to 0.1, and a press at or below 0.1 pauses the
                // game at 0.
                if (Time.timeScale > .1f) {
                    Time.timeScale = .1f;
                } else {
                    Time.timeScale = 0f;
                }
            }
            if (player.GetButtonDown(debugPositiveAction)) {
                StepSpeed(1f);
            }
            if (player.GetButtonDown(debugNegativeAction)) {
                StepSpeed(-1f);
            }
        }
    }

    void StepSpeed(float delta) {
        // Each step multiplies or divides the scale by 1.1 and clamps it to the range 0 to 8, so 1
        // becomes 1.1 and then 1.21. From 0, stepping up stays at 0.
        Time.timeScale = Mathf.Clamp(Time.timeScale * Mathf.Pow(1.1f, delta), 0, 8f);
        Debug.Log("stepped speed to: " + Time.timeScale);
    }
}
