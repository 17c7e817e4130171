/*
 * Carries one sampled camera result: blended angle data, the shape's polygon data, and optionally
 * a copy of the quad or triangle it came from, flagged by cacheState. The shape constructors chain
 * to the two-argument one for the shared setup, then set the cache.
 */
using UnityEngine;

public struct CombinedCameraAngleData {
    public enum CacheState {
        NoCache, HasQuad, HasTri
    }
    public CameraAngleData cameraAngleData;
    public CameraAnglePolygonData cameraAnglePolygonData;
    public CameraAngleQuad cachedQuad;
    public CameraAngleTri cachedTri;
    public CacheState cacheState;

    public CombinedCameraAngleData(CameraAngleData cameraAngleData, CameraAnglePolygonData cameraAnglePolygonData, CameraAngleQuad quad) {
        this = new CombinedCameraAngleData(cameraAngleData, cameraAnglePolygonData);
        cachedQuad = quad;
        cacheState = CacheState.HasQuad;
    }
    public CombinedCameraAngleData(CameraAngleData cameraAngleData, CameraAnglePolygonData cameraAnglePolygonData, CameraAngleTri tri) {
        this = new CombinedCameraAngleData(cameraAngleData, cameraAnglePolygonData);
        cachedTri = tri;
        cacheState = CacheState.HasTri;
    }

    /// <summary>
    /// Each NaN angle component becomes 0; the other three blended fields pass through unchecked.
    /// </summary>
    public CombinedCameraAngleData(CameraAngleData cameraAngleData, CameraAnglePolygonData cameraAnglePolygonData) {
        // sometimes can make nans, so adding this in to recover if it happens.
        Vector3 localCameraAngles = cameraAngleData.angle;
        if (float.IsNaN(cameraAngleData.angle.x)) {
            localCameraAngles.x = 0f;
        }
        if (float.IsNaN(cameraAngleData.angle.y)) {
            localCameraAngles.y = 0f;
        }
        if (float.IsNaN(cameraAngleData.angle.z)) {
            localCameraAngles.z = 0f;
        }

        cameraAngleData.angle = localCameraAngles;
        this.cameraAngleData = cameraAngleData;
        this.cameraAnglePolygonData = cameraAnglePolygonData;
        // Empty shape copies with NoCache mean the manager skips the cached-shape retest for this
        // result.
        this.cachedQuad = new CameraAngleQuad();
        this.cachedTri = new CameraAngleTri();
        cacheState = CacheState.NoCache;
    }
}
