using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PropXray
{
    [HideInInspector]
    public PropXraySharedData sharedData;
    [HideInInspector]
    public List<Goose> allGeese;
    [HideInInspector]
    public Camera myCamera;
    [HideInInspector]
    public CameraManager cameraManager;
    [HideInInspector]
    public Prop prop;

    // the positional data
    public bool dontShowXray;
    public bool useCustomPosition;
    public Vector3 localPosition;

    // whether the icon is on 
    [HideInInspector]
    public bool iconOn;

    // the hidden icon is cloned and turned on, when appropriately
    [HideInInspector]
    public GameObject myIcon;

    // timers so state doesn't toggle too often
    float timeAboveSpeed;
    float timeBelowSpeed;
    bool isBelowSpeed;

    public bool isBlockedBySwitchEffects;

    public bool hasStoredHomePostion;
    Vector3 storedHomePosition;

    public void Initialize(Prop prop)
    {
        sharedData = GameManager.instance.propXraySharedData;
        allGeese = GameManager.instance.allGeese;
        cameraManager = GameManager.instance.cameraManager;
        myCamera = GameManager.instance.cameraManager.myCamera;

        this.prop = prop;

        if ( ! useCustomPosition)
        {
           localPosition = prop.localRenderCenter;
        }

        // The icon is parented to the prop, so it follows the prop at localPosition.
        myIcon = Object.Instantiate(sharedData.iconPrefab, prop.transform);
        myIcon.transform.localPosition = localPosition;
        myIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true when the icon should show. The distance rule depends on isAlreadyOn, and speed
    /// changes are debounced.
    /// </summary>
    public bool ShouldTurnOn(bool isAlreadyOn)
    {
        // these are conditions that are so matter-of-fact that we return early - it's not based on a timer / does not need to be debounced
        if (prop.isDistant || dontShowXray || isBlockedBySwitchEffects || sharedData.xrayMode == PropXraySharedData.XrayMode.NeverShow || prop.rb.isKinematic || prop.heldBy
        || prop.propPhysics.isBeingDragged || cameraManager.cameraButtons.blocksPropXray)
        {
            // Clear the timers
            timeAboveSpeed = 0;
            timeBelowSpeed = 0;
            isBelowSpeed = false;

            return false;
        }

        // Squared values are compared to skip a square root. A limit of 2 means a threshold of 4
        // on sqrMagnitude.
        if (sharedData.hideWhenAtSpeed && prop.cachedVelocity.sqrMagnitude > (sharedData.showWhenBelowThisSpeed * sharedData.showWhenBelowThisSpeed))
        {
            timeAboveSpeed += Time.deltaTime;
            timeBelowSpeed = 0;
        }
        else
        {
            timeBelowSpeed += Time.deltaTime;
            timeAboveSpeed = 0;
        }

        // determine if we've reached a new threshold

        if (isBelowSpeed && timeAboveSpeed > sharedData.timeBeforeChangingDueToSpeed)
        {
            isBelowSpeed = false;
        }
        else if ( ! isBelowSpeed && timeBelowSpeed > sharedData.timeBeforeChangingDueToSpeed)
        {
            isBelowSpeed = true;
        }

        if (!isBelowSpeed)
        {
            return false;
        }

        // see if we've moved from the stored home - that will count as well
        float minDistFromHome = 0.2f;
        if (hasStoredHomePostion)
        {            
            // A prop still within 0.2 units of its stored home never shows the icon.
            if ((prop.cachedPositon - storedHomePosition).sqrMagnitude < minDistFromHome * minDistFromHome)
            {
                return false;
            }
        }

        // Check if we're close enough to a goose
        float minDistanceToGoose = System.Single.PositiveInfinity;
        Vector3 xrayPosition = prop.transform.TransformPoint(localPosition);
        foreach (var goose in allGeese)
        {
            if (goose.isActiveAndEnabled)
            {
                var distance = (xrayPosition - goose.transform.position).sqrMagnitude;
                minDistanceToGoose = Mathf.Min(minDistanceToGoose, distance);                
            }
        }

        // Using separate on and off distances stops the icon from flickering at the edge.
        if (isAlreadyOn)
        {
            // use the "turn off" distance
            if (minDistanceToGoose > sharedData.minDistanceFromGooseToTurnOff * sharedData.minDistanceFromGooseToTurnOff)
            {
                return false;
            }
        }
        else
        {
            // use the "turn on" distance
            if (minDistanceToGoose > sharedData.minDistanceFromGooseToTurnOn * sharedData.minDistanceFromGooseToTurnOn)
            {
                return false;
            }
        }

        if (sharedData.xrayMode == PropXraySharedData.XrayMode.AlwaysShow)
        {
            return true;
        }

        // check if something is blocking us from the camera
        Vector3 cameraPosition = myCamera.transform.position;
        Vector3 toPropPosition = xrayPosition - cameraPosition;
        
        // The icon is shown only if a blocking layer lies between the camera and the icon point.
        // Triggers are ignored.
        if (!Physics.Raycast(cameraPosition, toPropPosition, toPropPosition.magnitude, (int)sharedData.blockingLayers, QueryTriggerInteraction.Ignore))
        {
            return false;
        }

        return true;
    }

    public void Update()
    {
        bool desiredIconState = ShouldTurnOn(iconOn);

        // if things are blocked, turn off
        if (!desiredIconState && iconOn)
        {
            myIcon.SetActive(false);
            iconOn = false;
            return;
        }

        // if things are NOT blocked, and we're NOT on, then turn on
        if (desiredIconState && !iconOn)
        {
            myIcon.SetActive(true);
            iconOn = true;
        }
    }

    public void SetStoredHome(Vector3 position)
    {
        hasStoredHomePostion = true;
        storedHomePosition = position;
    }

    public void ClearStoredHome()
    {
        hasStoredHomePostion = false;
    }
}
