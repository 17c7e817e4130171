/*
 * Pairs an override camera with a camera fence, and lists the camera zoom preferences.
 */
using System;
using UnityEngine;

[Serializable]
public struct CameraAnglePolygonData
{
    public OverrideCamera overrideCamera;
    public CameraFence cameraFence;
}

public enum CameraZoomPreference
{
    Default,
    ZoomedOut,
    ZoomedIn
}
