/*
 * Runs one looping event per entry in eventNames, all centred on this object. Each event's
 * parameter follows the distance from here to the goose with the same index in GameManager's goose
 * list. Instances are created on enable, ended on disable, and updated every frame.
 */
using FMODUnity;
using UnityEngine;

//sound which restricts to a loop which plays on all geese
public class GooseDistanceLoopingSound : MonoBehaviour
{
    FMOD.Studio.EventInstance[] eventInstances;

    public float distanceAt0;
    public float distanceAt1;

    [Header("legacy")]
    [EventRef]
    public string eventName;
    public string parameterName;

    [Header("new style")]
    [EventRef]

    public string[] eventNames;
    public string[] parameterNames;

    [Header("debug")]
    public bool logVerbose;

    private void OnEnable()
    {
        // The array is allocated only on the first enable, sized by eventNames at that time. Later
        // enables refill the same slots.
        if (eventInstances == null)
        {
            eventInstances = new FMOD.Studio.EventInstance[eventNames.Length];
        }

        for (int i = 0; i < eventNames.Length; i++) {
            eventInstances[i] = AudioManager.BeginEvent(eventNames[i], transform);
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < eventInstances.Length; i++) {
            AudioManager.EndEvent(eventInstances[i]);
        }
    }

    void Update()
    {
        // Stops at the shorter of parameterNames and the goose list. The same index is used into
        // eventInstances, so parameterNames should not be longer than eventNames.
        for (int i = 0; i < parameterNames.Length && i < GameManager.instance.allGeese.Count; i++)
        {
            var goose = GameManager.instance.allGeese[i];
            if (goose.isActiveAndEnabled)
            {
                var distance = (goose.transform.position - transform.position).magnitude;

                // Same clamped mapping as a single looping sound. With distanceAt0 = 0 and
                // distanceAt1 = 20, a goose 5 away gives 0.25.
                float value = Mathf.InverseLerp(distanceAt0, distanceAt1, distance);

                eventInstances[i].setParameterValue(parameterNames[i], value);

                if (logVerbose)
                {
                    Debug.Log(this + parameterNames[i] + value);
                }
            }
            else
            {
                // An inactive goose silences its own parameter by setting it to 0.
                eventInstances[i].setParameterValue(parameterNames[i], 0);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, distanceAt0);
        Gizmos.DrawWireSphere(transform.position, distanceAt1);
    }
}
