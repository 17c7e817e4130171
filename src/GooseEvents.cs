/*
 * Measures how long the goose has kept cornering hard while running and raises onBadCorner once
 * that lasts longer than corneringMinTime. CheckBadCorner must be called each frame; the timer
 * grows by deltaTime while the conditions hold and resets to zero as soon as they fail.
 */
using System;
using UnityEngine;

/* GooseEvents
 * 
 * This component holds references to events that may
 * occur during gameplay and handles calculations leading
 * to those events, e.g. checking for bad cornering.
 */

[System.Serializable]
public class GooseEvents
{
    [HideInInspector]
    public Goose goose;

    [Header("cornering")]
    public Action onBadCorner;
    public float corneringMinStickMagnitude;
    public float corneringMaxDot;
    public float corneringMinTime;

    private float timeBadCorneringSoFar;


    [Header("debug")]
    public bool logVerbose;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
    }

    public void CheckBadCorner(float sitckMagnitude, float stickDot)
    {
        if (logVerbose) 
        {
            Debug.Log("stick magnitude: " + sitckMagnitude + " stick dot: " + stickDot);
        }
        if (goose.currentState == goose.runState
            && !goose.dragger.active
            && sitckMagnitude > goose.gooseEvents.corneringMinStickMagnitude
            && stickDot < goose.gooseEvents.corneringMaxDot)
        {
            timeBadCorneringSoFar += Time.deltaTime;

            // Once past the threshold the event fires on every call until the timer resets; with
            // 0.3 s at 60 fps it fires from about the 19th frame on.
            if (timeBadCorneringSoFar > corneringMinTime)
            {
                if (logVerbose) 
                {
                    Debug.Log("bad cornering event");
                }
                if (onBadCorner != null)
                {
                    onBadCorner();
                }
            }

            
        }
        else
        {
            timeBadCorneringSoFar = 0;
        }
    }

    
}
