/*
 * On each switch state, plays a honk after a delay: particles, an optional one-shot sound, and a
 * heard honk for every brain in hearing range.
 */
using UnityEngine;
using FMODUnity;

public class HonkSoundEffect : MonoBehaviour, ISwitchEffect{
	public bool hasAudioEvent = true;
	[HideInInspector]public ParticleSystem particleSys;
	
	[EventRef]public string audioEvent;
	
	[HideInInspector]public HearAtDistance hearAtDistance;
	public float delayInSeconds;

	public void Start() {
		particleSys = GetComponentInChildren<ParticleSystem>();
		hearAtDistance = GetComponent<HearAtDistance>();
		hearAtDistance.isAffectedByHonkBlockers = true;
	}
	
	public void Honk() {
		if(particleSys) {particleSys.Play();}

		if (hasAudioEvent) {AudioManager.TriggerOneShotEvent(audioEvent, transform.position);}

		foreach (var brain in GameCollections.Instance.allBrains) {
			if(hearAtDistance.IsInHearingRange(brain)) {
				brain.knows.closestKnowsGoose.HearHonk(hearAtDistance);
			}
		}
	}


	/// <summary>
	/// Invoke calls Honk by its name string, so renaming Honk breaks the delayed call.
	/// </summary>
	public void SetState(int state, SwitchUser user){Invoke("Honk", delayInSeconds);}

}
