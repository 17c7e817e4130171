/*
 * Drives a parameter of a looping event from the distance between this object and
 * transformToMeasure. The event is created in OnEnable and ended in OnDisable, and the target can
 * be looked up by name in Start.
 */
using FMODUnity;
using UnityEngine;

public class DistanceLoopingSound : MonoBehaviour
{
    FMOD.Studio.EventInstance eventInstance;

    public float distanceAt0;
    public float distanceAt1;

    public Transform transformToMeasure;
    [ManagedReferenceName]
    public string transformReference;

    [EventRef]
    public string eventName;

    public string parameterName;

    [Header("debug")]
    public bool logVerbose;

    private void OnEnable()
    {
        // Runs on every enable, so each re-enable creates a fresh instance after OnDisable ended
        // the previous one.
        eventInstance = AudioManager.BeginEvent(eventName, transform);
    }

    private void OnDisable()
    {
        AudioManager.EndEvent(eventInstance);
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(transformReference))
        {
            // A non-empty reference name overrides any transform assigned in the inspector.
            transformToMeasure = GameCollections.GetRegisteredObject<Transform>(transformReference);
        }
    }

    void Update()
    {
        var distance = (transformToMeasure.position - transform.position).magnitude;

        // Maps distance to 0–1 and clamps it. With distanceAt0 = 10, distanceAt1 = 2 and a
        // distance of 6, the value is (6 − 10) / (2 − 10) = 0.5. It is 0 at 10 or more and 1 at 2
        // or less.
        float value = Mathf.InverseLerp(distanceAt0, distanceAt1, distance);

        eventInstance.setParameterValue(parameterName, value);

        if (logVerbose)
        {
            Debug.Log(this + parameterName + value);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, distanceAt0);
        Gizmos.DrawWireSphere(transform.position, distanceAt1);
    }
}
