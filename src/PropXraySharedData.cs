/*
 * Asset holding shared x-ray icon settings: the mode, icon prefab, blocking layers, separate on
 * and off distances to the goose, and speed-based hiding options. It can be created from the asset
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "XraySharedData", menuName = "GooseData/XraySharedData", order = 1)]
public class PropXraySharedData : ScriptableObject
{
    public XrayMode xrayMode;

    public GameObject iconPrefab;

    public LayerMask blockingLayers;

    public float minDistanceFromGooseToTurnOn;
    public float minDistanceFromGooseToTurnOff;

    public bool hideWhenAtSpeed;
    public float showWhenBelowThisSpeed;
    public float timeBeforeChangingDueToSpeed;

    public enum XrayMode
    {
        NeverShow,
        AlwaysShow,
        TestWithRaycast,
    }
}
