/*
 * Holds one movement profile for the goose; Lerp blends two profiles field by field so a state can
 * mix them, as NormalState does with walking and sneaking. Mathf.Lerp clamps t to 0..1, and t 0.25
 * between max speeds 4 and 2 gives 3.5.
 */
using UnityEngine;

[System.Serializable]
public struct GooseTuning
{
    public float maxSpeed;
    public float turnSpeedAtStationary;
    public float turnSpeedAtMaxSpeed;
    public float accelerationUp;
    public float accelerationDown;
    
    public static GooseTuning Lerp(GooseTuning tuningA, GooseTuning tuningB, float t)
    {
        return new GooseTuning
        {
            maxSpeed = Mathf.Lerp(tuningA.maxSpeed, tuningB.maxSpeed, t),
            turnSpeedAtStationary = Mathf.Lerp(tuningA.turnSpeedAtStationary, tuningB.turnSpeedAtStationary, t),
            turnSpeedAtMaxSpeed = Mathf.Lerp(tuningA.turnSpeedAtMaxSpeed, tuningB.turnSpeedAtMaxSpeed, t),
            accelerationUp = Mathf.Lerp(tuningA.accelerationUp, tuningB.accelerationUp, t),
            accelerationDown = Mathf.Lerp(tuningA.accelerationDown, tuningB.accelerationDown, t)

        };
    }
}
