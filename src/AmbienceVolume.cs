/*
 * Switches an ambience area on while the camera is inside this trigger. Unity trigger callbacks
 * are forwarded to a TriggerTracker typed on CameraManager. Its add and remove events set the area
 * active or inactive in AmbienceManager and mirror that in hasCamera.
 */
using UnityEngine;

using FMODUnity;

//ambiance volume: a trigger tracker that will regulate ambiances
public class AmbienceVolume : MonoBehaviour
{
    public GoalListArea area;

    public TriggerTracker<CameraManager> triggerTracker;

    [Header("read only")]
    public bool hasCamera;

    private void Awake()
    {
        // Created in Awake so the tracker and its handlers exist before any trigger callback
        // arrives.
        triggerTracker = new TriggerTracker<CameraManager>();

        triggerTracker.onAdd += OnAdd;
        triggerTracker.onRemove += OnRemove;
    }

    private void OnTriggerEnter(Collider col)
    {
        triggerTracker.OnTriggerEnter(col);
    }
    private void OnTriggerExit(Collider col)
    {
        triggerTracker.OnTriggerExit(col);
    }

    void OnAdd(CameraManager cameraManager)
    {
        AmbienceManager.SetArea(area, true);
        hasCamera = true;
    }

    void OnRemove(CameraManager cameraManager)
    {
        AmbienceManager.SetArea(area, false);
        hasCamera = false;
    }
}
