using System;
using UnityEngine;

/// <summary>
/// Chooses what the MusicMachine plays: the main menu's music, the finale's, or the current
/// area's, in the mood that the contributors ask for, and the fixed runs (ending, credits) that
/// play through once before the normal choice resumes.
/// </summary>
[Serializable]
public class MusicDecider
{
    [Header("music")]
    public AreaMusic[] areas = new AreaMusic[0];
    public AreaMusic mainMenuMusic = new AreaMusic();
    public AreaMusic finaleMusic = new AreaMusic();
    public MusicMood mainMenuMood = MusicMood.Coasting;
    [Tooltip("mood when no contributor asks for one")]
    public MusicMood defaultMood = MusicMood.Coasting;
    [Tooltip("seconds a rest lasts, and a bite whose event has no length")]
    public float silentBiteLength = 2f;

    [Header("runs")]
    public MusicRun endingRun;
    public MusicRun creditsRun;

    /// <summary>
    /// True while the goose is inside a MusicZone; contributors tied to an area count only then.
    /// </summary>
    [HideInInspector] public bool isInArea;
    [NonSerialized] public AreaMusic currentArea = new AreaMusic();
    [NonSerialized] public MusicMood? interest;
    [NonSerialized] public MusicMood currentMood;

    MusicMachine machine;
    bool inMainMenu;
    bool finaleActive;
    bool hasAreaMusic;

    bool runIsPlaying;
    bool runIsCredits;
    MusicRun run;
    int runIndex;

    AreaMusic lastMusic;
    MusicMood lastMood;
    int biteIndex;

    public void Initialize(MusicMachine machine)
    {
        this.machine = machine;
        currentArea = FindArea(AreaTracker.mostRecentArea);
    }

    public void SetToMainMenu()
    {
        inMainMenu = true;
        RestartUnlessRunning();
    }

    public void SetToGameMusic()
    {
        inMainMenu = false;
        RestartUnlessRunning();
    }

    /// <summary>
    /// AreaTracker passes isStartup on the load of a game, which always restarts the music; a
    /// change to the area already playing keeps its bite going.
    /// </summary>
    public void OnAreaChange(GoalListArea area, bool isStartup = false)
    {
        if (!isStartup && hasAreaMusic && currentArea.area == area)
        {
            return;
        }
        hasAreaMusic = true;
        currentArea = FindArea(area);
        if (!inMainMenu && !finaleActive)
        {
            RestartUnlessRunning();
        }
    }

    public void OnActivateFinale()
    {
        if (finaleActive) return;
        finaleActive = true;
        RestartUnlessRunning();
    }

    /// <summary>
    /// Called often (every FinaleMusicSwitchEffect's OnDisable), so it does nothing unless the
    /// finale music is on.
    /// </summary>
    public void OnDeactivateFinale()
    {
        if (!finaleActive) return;
        finaleActive = false;
        RestartUnlessRunning();
    }

    public void PlayEndingRun()
    {
        StartRun(endingRun, false);
    }

    public void PlayCreditsRun()
    {
        StartRun(creditsRun, true);
    }

    /// <summary>
    /// The goose starting again cuts the credits run short; any other run plays on.
    /// </summary>
    public void StopCreditsRun()
    {
        if (runIsPlaying && runIsCredits)
        {
            runIsPlaying = false;
            Restart();
        }
    }

    public MusicBite ChooseNextBite()
    {
        interest = ChooseInterest();

        if (runIsPlaying)
        {
            MusicBite[] runBites = CurrentMusic().GetBites(run.mood);
            // A negative final index plays to the end of the list.
            int last = run.finalIndex < 0 ? runBites.Length - 1 : Mathf.Min(run.finalIndex, runBites.Length - 1);
            if (runIndex <= last)
            {
                currentMood = run.mood;
                return runBites[runIndex++];
            }
            runIsPlaying = false;
        }

        currentMood = inMainMenu ? mainMenuMood : (interest ?? defaultMood);
        AreaMusic music = CurrentMusic();
        MusicBite[] bites = music.GetBites(currentMood);
        if (bites.Length == 0)
        {
            return new MusicBite();
        }

        // Walks through the list in order, from the start again whenever the music or mood changes.
        if (music != lastMusic || currentMood != lastMood)
        {
            lastMusic = music;
            lastMood = currentMood;
            biteIndex = 0;
        }
        MusicBite bite = bites[biteIndex % bites.Length];
        biteIndex++;
        return bite;
    }

    /// <summary>
    /// A forced contributor decides alone; otherwise the most energetic interest wins. Silence is
    /// heard only when forced, so a contributor resting at Silence asks for nothing.
    /// </summary>
    MusicMood? ChooseInterest()
    {
        MusicMood? best = MusicInterest.nil;
        foreach (var contributor in MusicMachine.contributors)
        {
            if (contributor.interest == MusicInterest.nil)
            {
                continue;
            }
            if (contributor.hasSpecificArea && !(isInArea && currentArea.area == contributor.specificArea))
            {
                continue;
            }
            if (contributor.forceMyMood)
            {
                return contributor.interest;
            }
            if (contributor.interest == MusicMood.Silence)
            {
                continue;
            }
            if (best == MusicInterest.nil || Energy(contributor.interest.Value) > Energy(best.Value))
            {
                best = contributor.interest;
            }
        }
        return best;
    }

    static int Energy(MusicMood mood)
    {
        switch (mood)
        {
            case MusicMood.Coasting: return 1;
            case MusicMood.LowEnergy: return 2;
            case MusicMood.HighEnergy: return 3;
            default: return 0;
        }
    }

    AreaMusic CurrentMusic()
    {
        if (inMainMenu) return mainMenuMusic;
        if (finaleActive) return finaleMusic;
        return currentArea;
    }

    AreaMusic FindArea(GoalListArea area)
    {
        foreach (var areaMusic in areas)
        {
            if (areaMusic.area == area)
            {
                return areaMusic;
            }
        }
        // An area with no music of its own is silent, but still known as that area.
        var silentArea = new AreaMusic();
        silentArea.area = area;
        return silentArea;
    }

    void StartRun(MusicRun newRun, bool isCredits)
    {
        run = newRun;
        runIsCredits = isCredits;
        runIndex = Mathf.Max(0, newRun.startIndex);
        runIsPlaying = true;
        Restart();
    }

    void RestartUnlessRunning()
    {
        if (!runIsPlaying)
        {
            Restart();
        }
    }

    void Restart()
    {
        if (machine != null)
        {
            machine.PlayNextBite();
        }
    }
}
