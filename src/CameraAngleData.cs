/*
 * Describes camera settings at one point and blends several of them: two with Lerp, four with
 * QuadLerp (which CameraAngleQuad uses), or three with barycentric weights.
 */
using System;
using UnityEngine;

[Serializable]
public struct CameraAngleData {
    public Vector3 angle;
    [Range(0f, 1f)]
    public float overrideCameraStrength;
    [Range(0f, 1f)]
    public float zoomLimit;
    [Range(0f, 1f)]
    // usually used by the follow position. 0 is super close to the main player, 1 is super loose.
    public float multiplayerSpread;

    /// <summary>
    /// Angles go through Mathf.LerpAngle, which takes the short way round, so 350 and 10 at t = 0.5
    /// give 360 rather than 180; like Mathf.Lerp it clamps t to 0..1.
    /// </summary>
    public static CameraAngleData Lerp(CameraAngleData a, CameraAngleData b, float t) {
        CameraAngleData newData = new CameraAngleData();
        Vector3 newCameraAnglesLerped = new Vector3();
        newCameraAnglesLerped.x = Mathf.LerpAngle(a.angle.x, b.angle.x, t);
        newCameraAnglesLerped.y = Mathf.LerpAngle(a.angle.y, b.angle.y, t);
        newCameraAnglesLerped.z = Mathf.LerpAngle(a.angle.z, b.angle.z, t);
        newData.overrideCameraStrength = Mathf.Lerp(a.overrideCameraStrength, b.overrideCameraStrength, t);
        newData.zoomLimit = Mathf.Lerp(a.zoomLimit, b.zoomLimit, t);
        newData.multiplayerSpread = Mathf.Lerp(a.multiplayerSpread, b.multiplayerSpread, t);
        newData.angle = newCameraAnglesLerped;

        return newData;
    }

    /// <summary>
    /// Here angle components are blended as plain numbers, not by LerpAngle, so corners at 350 and
    /// 10 degrees weighted equally meet at 180.
    /// </summary>
    public static CameraAngleData TriLerp(CameraAngleData a, CameraAngleData b, CameraAngleData c, Barycentric barycentric) {
        return new CameraAngleData() {
            angle = barycentric.Interpolate(a.angle, b.angle, c.angle),
            overrideCameraStrength = barycentric.Interpolate(a.overrideCameraStrength, b.overrideCameraStrength, c.overrideCameraStrength),
            zoomLimit = barycentric.Interpolate(a.zoomLimit, b.zoomLimit, c.zoomLimit),
            multiplayerSpread = barycentric.Interpolate(a.multiplayerSpread, b.multiplayerSpread, c.multiplayerSpread)
        };
    }

    /// <summary>
    /// Blends a to b and d to c by u, then those two results by v, so (0,0) gives a, (1,0) gives b,
    /// (1,1) gives c and (0,1) gives d.
    /// </summary>
    public static CameraAngleData QuadLerp(CameraAngleData a, CameraAngleData b, CameraAngleData c, CameraAngleData d, float u, float v) {
        CameraAngleData l1 = Lerp(a, b, u);
        CameraAngleData l2 = Lerp(d, c, u);
        return Lerp(l1, l2, v);
    }
}
