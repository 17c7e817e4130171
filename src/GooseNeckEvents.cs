/*
 * Watches the bend amount GooseNeck produces and, on unpaused frames, raises onBend events. Full
 * fires when the bend drops below upLimit and then exceeds downLimit within quickBendMaxDuration
 * seconds. Little fires, with a sound, when the bend crosses downTrafficCopPos while bending
 * further or upTrafficCopPos while straightening, faster than soundMinSpeed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GooseNeckEvents
{
    Goose goose;

    float timeAtLastUp;

    [HideInInspector]
    public bool cleared;

    float previousBendAmount;

    float currentDirection;
    float valuePreviousDirectionChange;
    float previousMin;

    [Header("sound")]
    [FMODUnity.EventRef]
    public string neckDownSoundEvent;
    [FMODUnity.EventRef]
    public string neckUpSoundEvent;
    public float soundMinSpeed;
    public float downTrafficCopPos;
    public float upTrafficCopPos;

    public float upLimit = 0.1f;
    public float downLimit = 0.9f;

    public float quickBendMaxDuration = 1;
    public float littleBendRequiredRange = 0.4f;

    [Header("debug")]
    public bool logVerbose;

    public Action<Goose, GooseBendType> onBend;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
    }

    public void Update()
    {
        // With timeScale 0, deltaTime is also 0, so this return also keeps the velocity division
        // below from dividing by zero.
        if (Time.timeScale == 0)
        {
            return;
        }

        float neckExtendedAmount = goose.gooseNeck.headBobAmount;

        var bendDown = neckExtendedAmount > downLimit;
        var bendUp = neckExtendedAmount < upLimit;

        //quick bend
        if (bendDown && cleared && Time.time < timeAtLastUp + quickBendMaxDuration)
        {
            if (logVerbose)
            {
                Debug.Log(goose + " bended a \"full bend\"");
            }

            if (onBend != null)
            {
                onBend(goose, GooseBendType.Full);
            }

            // Clearing means each Full bend needs a fresh trip below upLimit before another can
            // fire.
            cleared = false;
        }
        if (bendUp)
        {
            timeAtLastUp = Time.time;
            cleared = true;
        }
        
        //little bended
        var velocity = (previousBendAmount - neckExtendedAmount) / Time.deltaTime;
        if (logVerbose)
        {
            Debug.Log("neck bend velocity: " + velocity);
        }

        // Speed in bend units per second with the sign dropped; e.g. going from 0.3 to 0.5 in a
        // 0.02 s frame gives 10.
        if (Mathf.Abs(velocity) > soundMinSpeed)
        {
            // Fires only on the frame the bend passes this position while increasing, with the
            // previous value below it and the current value above.
            if (downTrafficCopPos < neckExtendedAmount && downTrafficCopPos > previousBendAmount)
            {
                AudioManager.TriggerOneShotEvent(neckDownSoundEvent, goose.head);
                if (onBend != null)
                {
                    onBend(goose, GooseBendType.Little);
                }
            }
            if (upTrafficCopPos > neckExtendedAmount && upTrafficCopPos < previousBendAmount)
            {   
                AudioManager.TriggerOneShotEvent(neckUpSoundEvent, goose.head);
                if (onBend != null)
                {
                    onBend(goose, GooseBendType.Little);
                }
            }
        }

        previousBendAmount = neckExtendedAmount;
    }

}
