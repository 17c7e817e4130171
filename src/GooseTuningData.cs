/*
 * Asset holding the goose's movement tuning: multiplayer bond limits, whether and how strongly a
 * pushed goose turns, and the tuning set the movement states pick from.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GooseTuningData", menuName = "GooseData/GooseTuningData", order = 1)]
public class GooseTuningData : ScriptableObject
{
    [Header("multiplayer bond")]
    public float maxUpwardVelocity;

    public float maxMultiplayerDistance;

    public float multiplayerTurningBuffer;

    [Header("multiplayer other")]
    public bool turnWhenPushed;

    public float multiplayerPushedTurningFactor;

    [Header("main tunings")]
    public GooseTuningSet tuningSet;
}
