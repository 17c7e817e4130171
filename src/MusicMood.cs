/*
 * Music moods, serializable runs of track indices played in a mood, and movement tags that drive
 * music.
 */
using System;
using UnityEngine;

public enum MusicMood
{
    Silence,
    LowEnergy,
    HighEnergy,
    Coasting
}

[Serializable]
public struct MusicRun
{
    public MusicMood mood;
    public int startIndex;
    [Header("negative value will play to end")]
    public int finalIndex;
}

public enum MusicTag
{
    Still,
    walking,
    Sneaking,
    Running,
    Chased
}
