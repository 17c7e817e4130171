using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

/// <summary>
/// Scene singleton that plays the music as a chain of short bites. When a bite's event has run its
/// length the decider chooses the next one from the area, the mood and what the contributors ask
/// for; the decider can also cut in at once (menu, area change, finale, runs).
/// </summary>
public class MusicMachine : MonoBehaviour
{
    public static MusicMachine instance;
    /// <summary>
    /// Every live contributor; each adds itself when created and removes itself in OnDestroy.
    /// </summary>
    public static List<MusicContributor> contributors = new List<MusicContributor>();

    public MusicDecider musicDecider;
    [HideInInspector] public MusicBite currentlyPlayingBite;

    EventInstance currentInstance;
    float biteTimeLeft;

    void Awake()
    {
        instance = this;
        musicDecider.Initialize(this);
    }

    void Update()
    {
        // Unscaled, so the music keeps its own tempo when the game speed changes.
        biteTimeLeft -= Time.unscaledDeltaTime;
        if (biteTimeLeft <= 0f)
        {
            PlayNextBite();
        }
    }

    /// <summary>
    /// Ends the bite that is playing and starts the one the decider chooses now.
    /// </summary>
    public void PlayNextBite()
    {
        AudioManager.EndEvent(currentInstance);
        currentInstance = new EventInstance();
        currentlyPlayingBite = musicDecider.ChooseNextBite();

        // A silent bite is a rest of the decider's silent length.
        biteTimeLeft = musicDecider.silentBiteLength;
        if (!currentlyPlayingBite.isSilent)
        {
            currentInstance = AudioManager.BeginEvent(currentlyPlayingBite.eventName, transform);

            EventDescription description;
            currentInstance.getDescription(out description);
            int lengthMs;
            description.getLength(out lengthMs);
            if (lengthMs > 0)
            {
                biteTimeLeft = lengthMs / 1000f;
            }
        }
    }

    void OnDestroy()
    {
        AudioManager.EndEvent(currentInstance);
        if (instance == this)
        {
            instance = null;
        }
    }
}

/// <summary>
/// One short piece of music. A bite with no event is a rest.
/// </summary>
[Serializable]
public struct MusicBite
{
    [FMODUnity.EventRef] public string eventName;

    public bool isSilent => string.IsNullOrEmpty(eventName);
}

/// <summary>
/// The bites of one area (or of the menu or the finale), one list per mood. Silence has no list.
/// </summary>
[Serializable]
public class AreaMusic
{
    public GoalListArea area;
    public MusicBite[] coasting = new MusicBite[0];
    public MusicBite[] lowEnergy = new MusicBite[0];
    public MusicBite[] highEnergy = new MusicBite[0];

    public MusicBite[] GetBites(MusicMood mood)
    {
        switch (mood)
        {
            case MusicMood.Coasting: return coasting;
            case MusicMood.LowEnergy: return lowEnergy;
            case MusicMood.HighEnergy: return highEnergy;
            default: return new MusicBite[0];
        }
    }
}
