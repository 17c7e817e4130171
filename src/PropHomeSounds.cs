/*
 * Plays sounds for a home as props are placed in or unpinned from it, hooking the home's events in
 * Initialize. A custom place sound wins; otherwise kinematic homes use the prop's impact sound.
 */
using UnityEngine;
using FMODUnity;

[System.Serializable]
public struct PropHomeSounds {
    private PropHome propHome;
    [EventRef]
    public string placeInHomeAudioEvent;
    public bool playImpactForPlaceInHome;
    [EventRef]
    public string unpinAudioEvent;

    private bool hasCustomPutDownSound;

    public void Initialize(PropHome propHome) {
        this.propHome = propHome;

        hasCustomPutDownSound = !string.IsNullOrEmpty(placeInHomeAudioEvent);

        // Setup event listeners
        propHome.onPutInHome += OnPlaceInHome;
        // Unpin is hooked only when its event is set, so OnUnpin never plays an empty path.
        if (!string.IsNullOrEmpty(this.unpinAudioEvent)) {
			propHome.onUnpin += OnUnpin;
		}
    }

    void OnPlaceInHome(Prop prop) {
        if (propHome.pinType == PinType.Kinematic && !hasCustomPutDownSound) {
            prop.propSounds.TriggerImpactForPutInHome();
        } else if (hasCustomPutDownSound) {
            AudioManager.TriggerOneShotEvent(placeInHomeAudioEvent, propHome.transform);
        }
    }

	void OnUnpin(Prop prop) {
		AudioManager.TriggerOneShotEvent(unpinAudioEvent, propHome.transform);
	}
}
