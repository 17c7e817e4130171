/*
 * Plays the goose's sounds through AudioManager using FMOD event paths set in the inspector.
 * Update drives the looping water movement sound: while swimming, lateral speed is mapped to a 0
 * to 1 volume. SetWaterSound starts or ends that loop, with a one-shot head or tail sound, only
 * when its on or off state changes. Initialize must run first, as the methods read the goose.
 */
using UnityEngine;

[System.Serializable]
public class GooseSounds
{
    private Goose goose;

	[Header("Events")]
	[FMODUnity.EventRef]
	public string eventWaterMovement;
	[FMODUnity.EventRef]
	public string eventWaterMovementHead;
	[FMODUnity.EventRef]
	public string eventWaterMovementTail;


	
	[FMODUnity.EventRef]
	public string pressHonkToStartEvent;
	[FMODUnity.EventRef]
	public string beakEvent;
	[FMODUnity.EventRef]
	public string targetHideEvent;
	[FMODUnity.EventRef]
	public string targetShowEvent;
	[FMODUnity.EventRef]
	public string fallInWaterEvent;


	/// <summary>
	/// Tracks whether the loop is running so SetWaterSound, called every frame, acts only on
	/// changes instead of restarting the event each frame.
	/// </summary>
	bool waterMovementSoundPlaying;
	public float waterMovementMinCutoff;
	public float waterMovementMaxVelocity;
	public FMOD.Studio.EventInstance waterMovementInstance;

	public bool muteTargetHighlighterSounds;

    public FootstepType GetFootstepType()
    {
        // Running wins over sneaking when both are set.
        if (goose.isRunning)
        {
            return FootstepType.Run;
        }

        if (goose.isSneaking)
        {
            return FootstepType.Sneak;
        }

        return FootstepType.Walk;

    }

	public void PlayBeakSound()
	{
        AudioManager.TriggerOneShotEvent(beakEvent, goose.head);
	}

	public void PlayTargetHideSound(Transform targetHighlighter)
	{
        if (!muteTargetHighlighterSounds)
        {
            AudioManager.TriggerOneShotEvent(targetHideEvent, targetHighlighter);
        }
	}

	public void PlayTargetShowSound(Transform targetHighlighter)
	{
        if (!muteTargetHighlighterSounds)
        {
            AudioManager.TriggerOneShotEvent(targetShowEvent, targetHighlighter);
        }
	}

	public void SetWaterSound(bool setting)
	{
		// A true call while already playing, or a false call while silent, only rewrites the flag.
		if (setting && !waterMovementSoundPlaying)
		{
			AudioManager.TriggerOneShotEvent(eventWaterMovementHead, goose.transform);
			waterMovementInstance = AudioManager.BeginEvent(eventWaterMovement, goose.transform, true);
        
		}
		else if (!setting && waterMovementSoundPlaying)
		{
			AudioManager.TriggerOneShotEvent(eventWaterMovementTail, goose.transform);
			AudioManager.EndEvent(waterMovementInstance);
		}
		waterMovementSoundPlaying = setting;
	}

    public void Initialize(Goose goose)
    {
        this.goose = goose;
    }

    public void PlayFallInWaterSound()
    {
        AudioManager.TriggerOneShotEvent(fallInWaterEvent, goose.transform);
    }

    public void Update()
	{
		if (goose.isSwimming)
		{
			float speedLateral = Lateral.LateralVector(goose.rb.velocity).magnitude;

			// InverseLerp clamps, so speeds at or below the cutoff give 0 and silence, and speeds
			// above the max give 1. Example: cutoff 0.5, max 2.5 and speed 1.5 give volume 0.5.
			float volume = Mathf.InverseLerp(waterMovementMinCutoff, waterMovementMaxVelocity, speedLateral);
			if (volume > 0f)
			{
				SetWaterSound(true);
				waterMovementInstance.setParameterValue(SharedAudioEvents.paramWaterSpeed, volume);
                // The position is pushed every frame so the 3D loop follows the goose.
                waterMovementInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(goose.transform.position));
				
			}
			else
			{
				SetWaterSound(false);
			}
		}
		else
		{
			SetWaterSound(false);
		}
	}

	public void OnDisable()
	{
		AudioManager.EndEvent(waterMovementInstance);
	}
}
