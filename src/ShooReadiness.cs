/*
 * A time-based gate: BlockForTime sets a deadline from now, IsAllowed turns true only after
 * Time.time passes it, and Clear reopens it.
 */
using UnityEngine;

[System.Serializable]
public struct ShooReadiness
{
    public float timeAllowedToShooAgain;

    public void Clear()
    {
        timeAllowedToShooAgain = 0;
    }

    public bool IsAllowed()
    {
        return Time.time > timeAllowedToShooAgain;
    }

    public void BlockForTime(float seconds)
    {
        timeAllowedToShooAgain = Time.time + seconds;
    }
}
