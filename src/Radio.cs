/*
 * Plays a radio: any nonzero switch state tunes to the next station in a list, and state 0 stops
 * it. While playing, Update keeps the event at the object's 3D position, can drive a parameter
 * from how close a raycast hit is, and can force a silent music mood when the camera is near. The
 * music contributor is created on enable and released on destroy.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class Radio : MonoBehaviour, ISwitchEffect , ISwitchInitialEffect{
	[Header("fmod")]
	public int nextStation = 0;
	[EventRef] public string[] eventNames;
    public string parameterName;
	public EventInstance eventInstance;
	
    [EventRef] public string channelChangeEventName;
	
	[Header("raycast")]
	public bool hasRaycast;
	public Transform raycastOrigin;
	public float lowPassDistance;
	RaycastHit raycastHit;
	public float smoothTime;
	float dampValue;
	float dampVelocity;
	
	bool isPlaying;
	
	[Header("Music Machine Contributor")]
	MusicContributor musicContributor;
	public bool forceMusicSilence;
	public float musicSilenceDistance;

	void OnEnable()
	{
		if (musicContributor == null) {
			musicContributor = new MusicContributor();
			musicContributor.interest = MusicMood.Silence;
		}
	}

	private void Update() {
		if (isPlaying) {
			if(hasRaycast){
				float target;
				if (Physics.Raycast(raycastOrigin.position, raycastOrigin.forward, out raycastHit, lowPassDistance)) {
					// A hit at distance 0 gives 1 and a hit at lowPassDistance gives 0, so
					// distance 2 of 8 gives 0.75, which SmoothDamp then eases toward over
					// smoothTime.
					target = 1f - Mathf.InverseLerp(0f, lowPassDistance, raycastHit.distance);
				}
				else{target = 0f;}
		
				dampValue = Mathf.SmoothDamp(dampValue, target, ref dampVelocity, smoothTime);
				eventInstance.setParameterValue(parameterName, dampValue);
			}
			if (forceMusicSilence) {
				float dist = (transform.position - GameManager.instance.cameraManager.transform.position).sqrMagnitude;
				// Squared distances are compared, so a musicSilenceDistance of 5 is checked
				// against 25.
				musicContributor.forceMyMood = (dist < (musicSilenceDistance * musicSilenceDistance));
			}

            eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        }
    }

    public void SetState(int stateNumber, SwitchUser switchUser) {
	    if (stateNumber == 0) {
		    isPlaying = false;
		    AudioManager.EndEvent(eventInstance);
		    musicContributor.forceMyMood = false;
		    return;
	    }

	    // A nonzero state while already playing also changes the station and plays the change
	    // sound.
	    ChangeChannel();
	    isPlaying = true;
    }

    public void ChangeChannel() {
	    if (isPlaying) {
		    AudioManager.EndEvent(eventInstance);
		    if(!string.IsNullOrEmpty(channelChangeEventName)){AudioManager.TriggerOneShotEvent(channelChangeEventName, this.transform);}
	    }
	    else { isPlaying = true; }
	    
	    var nextStationName = eventNames[nextStation];
	    // The index wraps, so with 3 stations it goes 0, 1, 2, 0.
	    nextStation = (nextStation + 1) % eventNames.Length;
	    
	    eventInstance = AudioManager.BeginEvent(nextStationName, transform);

	    EventDescription eventDescription;
	    eventInstance.getDescription(out eventDescription);
	    int eventLength;
	    eventDescription.getLength(out eventLength);
	    // The cast applies to Time.time alone, so only whole seconds count: at 12.7 s with a 5000
	    // ms event, the start is 12000 % 5000 = 2000 ms.
	    int startPosition = (int) Time.time * 1000 % eventLength;
	    eventInstance.setTimelinePosition(startPosition);
    }

    public void SetInitialState(int stateNumber, SwitchUser switchUser) {
	    SetState(stateNumber, switchUser);
    }
    
    
    private void OnDisable()
	{
		AudioManager.EndEvent(eventInstance);
		musicContributor.forceMyMood = false;
	}

    private void OnDestroy(){musicContributor.OnDestroy();}

    private void OnDrawGizmosSelected()
	{
		if (!hasRaycast || !raycastOrigin) {
			return;
		}
		Gizmos.DrawLine(raycastOrigin.position, raycastOrigin.position + raycastOrigin.forward * lowPassDistance);
	}
}
