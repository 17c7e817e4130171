/*
 * While a goose is inside the required GooseZone, points that goose's honker at this zone so its
 * honk can be replaced by the entry in honkEventNames for the goose's player number; exit sets the
 * honker's reference back to null.
 */
using UnityEngine;

[RequireComponent(typeof(GooseZone))]
public class HonkOverrideZone : MonoBehaviour
{
    GooseZone gooseZone;
    [Header("depricated - reference only")]
    [FMODUnity.EventRef]
    public string honkEventName;
    [Header("new format")]
    [FMODUnity.EventRef]
    public string[] honkEventNames;
    public SwitchConditionOtherSwitch condition;

    [Header("debug")]
    public bool logVerbose;
    public void Start() {
        gooseZone = GetComponent<GooseZone>();
        gooseZone.AddEnterListener(OnEnter);
        gooseZone.AddExitListener(OnExit);
    }

    /// <summary>
    /// With no condition the override always applies; otherwise it follows the other switch's
    /// condition, queried with null.
    /// </summary>
    public bool shouldOverride { get {
        if (condition == null) {
            return true;
        }
        return condition.IsConditionMet(null);
    }}
    public void PlaySound(Goose goose) {
        if (logVerbose) {
            Debug.Log("playing zone overriden honk event: " + honkEventNames[goose.playerNumber]);
        }
        // honkEventNames needs an entry at each playerNumber index in use, since the number is
        // used directly as the array index.
        AudioManager.TriggerOneShotEvent(honkEventNames[goose.playerNumber], goose.transform);
    }
    void OnEnter(Goose goose) {
        goose.gooseHonker.honkOverrideZone = this;
    }
    void OnExit(Goose goose) {
        goose.gooseHonker.honkOverrideZone = null;
    }
}
