/*
 * Handles one goose's honk button each frame. A free beak plays the normal honk, animation trigger
 * and particles, while a held or dragged prop gives a muffled honk, the prop's own sound if it has
 * one, and tells the prop it was honked into. Either way it stores the time, sets justQuacked for
 * this frame, rumbles, alerts each brain whose closest known goose can hear it, and flashes the
 * light bar. Initialize must run before Update, since everything goes through the stored goose.
 */
using UnityEngine;

[System.Serializable]
public class GooseHonker
{
    Goose goose;

    [HideInInspector]
    public bool justQuacked;

    /// <summary>
    /// Updated at the start of each Update and requested true only on muffled honks.
    /// </summary>
    [HideInInspector]
    public SingleFrameValue<bool> justMuffledQuacked;
    public float timeAtLastHonk;

    [Header("Audio Events")]
    [FMODUnity.EventRef]
    public string honkAudioEvent;
    [FMODUnity.EventRef]
    public string muffledHonkAudioEvent;

    [HideInInspector]
    private static string honkParamName = "Honk";

    const int honkAction = RewiredConsts.Action.Honk;

    [Header("Particles")]
    public ParticleSystem honkParticleSystem;
    public ParticleSystem muffledHonkParticleSystem;

    [Header("Overrides")]
    public HonkOverrideZone honkOverrideZone;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
        goose.honkHearAtDistance.isAffectedByHonkBlockers = true;
    }

    /// <summary>
    /// Player number 1 gets its own orange; every other player number uses the default orange.
    /// </summary>
    public LightBarColor GetMyLightBarColor()
    {
        if (goose.playerNumber == 1)
        {
            return LightBarColor.LightBarOrangeGooseB;
        }
        return LightBarColor.LightBarOrange;
    }

    public void PlayHonkSound(bool muffled)
    {
        if(GameSettings.currentSettings.muteHonks)
        {
            return;
        }
        // An active override zone replaces both normal and muffled honks with its own sound.
        if (honkOverrideZone != null && honkOverrideZone.shouldOverride)
        {
            honkOverrideZone.PlaySound(goose);
            return;
        }
        if (muffled)
        {
            AudioManager.TriggerOneShotEvent(muffledHonkAudioEvent, goose.head);
        }
        else
        {
            AudioManager.TriggerOneShotEvent(honkAudioEvent, goose.head);
        }
    }

    public void PlayPropHonkSound(Prop prop)
    {
        // Both arrays are indexed by playerNumber, so they need an entry for each player; inside
        // sounds are used only when the prop has some and an override zone is active.
        if (prop.propSounds.customHonkInsideSounds.Length != 0 && honkOverrideZone != null && honkOverrideZone.shouldOverride)
        {
            AudioManager.TriggerOneShotEvent(prop.propSounds.customHonkInsideSounds[goose.playerNumber], goose.head);
        }
        else
        {
            AudioManager.TriggerOneShotEvent(prop.propSounds.customHonkSounds[goose.playerNumber], goose.head);

        }
    }

    public void PlayGlobalHonk()
    {
        if (GameSettings.currentSettings.muteHonks)
        {
            return;
        }
        AudioManager.TriggerOneShotEvent(goose.gooseSounds.pressHonkToStartEvent, goose.head);
        honkParticleSystem.Play();
        goose.gooseLightBarHelper.Flash(GetMyLightBarColor());
    }

    public void Update()
    {
        justMuffledQuacked.Update();
        // Presses while timeScale is 0 are ignored and treated as no honk.
        if (goose.player.GetButtonDown(honkAction) && Time.timeScale > 0)
        {
            if (goose.holder.holding || goose.dragger.active)
            {
                Prop prop;
                // The prop is taken from the dragger first, but the handle below is taken from the
                // holder first.
                if (goose.dragger.active)
                {
                    prop = goose.dragger.holdable;
                }
                else
                {
                    prop = goose.holder.holding;
                }
                if(!prop.muteHonkParticles)
                {
                    muffledHonkParticleSystem.Play();
                }

                justMuffledQuacked.request(true);
                BeakHandle handle;
                if (goose.holder.holding)
                {
                    handle = goose.holder.heldHandle;
                }
                else
                {
                    handle = goose.dragger.handle;
                }
                // forceNormalHonk on the handle replaces a prop's custom honk with the standard
                // muffled one.
                if (prop.propSounds.customHonkSounds.Length != 0 && !handle.forceNormalHonk)
                {
                    PlayPropHonkSound(prop);
                }
                else
                {
                    PlayHonkSound(true);
                }
                prop.propEvents.HonkInMouth(goose);
            }
            else
            {
                PlayHonkSound(false);
                goose.gooseEngine.SetTrigger(honkParamName);
                honkParticleSystem.Play();
            }
            timeAtLastHonk = Time.time;
            // True only on the frame of the press; the else branch clears it on every other frame.
            justQuacked = true;
            RumbleManager.TriggerRumbleHonk(goose.player);

            foreach (var b in GameCollections.Instance.allBrains)
            {
                if (goose.honkHearAtDistance.CanBeHeardBy(b))
                {
                    b.knows.closestKnowsGoose.HearHonk(goose.honkHearAtDistance);
                }
            }

            goose.gooseLightBarHelper.Flash(GetMyLightBarColor());
        }
        else
        {
            justQuacked = false;
        }
    }
}
