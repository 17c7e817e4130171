/*
 * Registers the quads and triangles of every enabled camera map in shared static lists, and finds
 * which shape contains a world position, returning that shape's blended camera data. Maps add and
 * remove their shapes as they are enabled and disabled. A lookup first retests the shape cached in
 * the previous result, then scans quads, then triangles, and falls back to the caller's data when
 * nothing matches. Containment works on the x/z plane, with optional height limits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct CameraAngleHeightBounds {
    public bool hasHeightRestrictions;
    public float minHeight;
    public float maxHeight;

    public bool IsInBounds(float height) {
        if (!hasHeightRestrictions) {
            return true;
        }
        // Both limits are inclusive.
        if (height >= minHeight && height <= maxHeight) {
            return true;
        }

        return false;


    }
}
public class CameraAngleManager : MonoBehaviour {
    private static CameraAngleManager __Instance;
    private CombinedCameraAngleData currentData;
    public bool logVerbose;

    /// <summary>
    /// Finds a scene instance on first use and logs an error on each call while none exists; a
    /// newly awakened manager replaces the cached one.
    /// </summary>
    public static CameraAngleManager Instance {
        get {
            if (__Instance == null) {
                __Instance = FindObjectOfType<CameraAngleManager>();
            }

            if (__Instance == null) {
                Debug.LogError("Need to add an instance of camera manager to scene.");
            }

            return __Instance;
        }
    }

    private void Awake() {
        __Instance = this;
    }

    // need a list of quads to use to test "are we in a quad"


    private static List<CameraAngleQuad> _allQuads;
    /// <summary>
    /// Static, so they are shared by every manager and can be filled by maps before any manager
    /// exists.
    /// </summary>
    private static List<CameraAngleTri> _allTris;

    private static List<CameraAngleQuad> allQuads {
        get {
            if (_allQuads == null) {
                _allQuads = new List<CameraAngleQuad>();
            }
            return _allQuads;
        }
    }

    private static List<CameraAngleTri> allTris {
        get {
            if (_allTris == null) {
                _allTris = new List<CameraAngleTri>();
            }

            return _allTris;
        }
    }

    /// <summary>
    /// Appends without checking, so a map enabled twice contributes its shapes twice.
    /// </summary>
    public static void AddMap(CameraAngleMap map) {
        allQuads.AddRange(map.quads);
        allTris.AddRange(map.tris);
    }

    /// <summary>
    /// List.Remove drops only the first entry equal to each shape, matching by the struct's default
    /// equality.
    /// </summary>
    public static void RemoveMap(CameraAngleMap map) {
        foreach (CameraAngleQuad quad in map.quads) {
            allQuads.Remove(quad);
        }
        foreach (CameraAngleTri tri in map.tris) {
            allTris.Remove(tri);
        }
    }


    /// <summary>
    /// s and t are the weights of p1 and p2 over the signed area alpha, so either winding works;
    /// for p0=(0,0), p1=(1,0), p2=(0,1), p=(0.25,0.25), alpha is 0.5, s and t are 0.25 and the
    /// third weight is 0.5, so the point is inside. Points on an edge count as inside.
    /// </summary>
    public static bool IsInTriangle (Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p) {
        // https://math.stackexchange.com/a/4305017
        float alpha = 0.5f * (-p1.y * p2.x + p0.y * (-p1.x + p2.x) + p0.x * (p1.y - p2.y) + p1.x * p2.y);
        float s = 1 / (2 * alpha) * (p0.y * p2.x - p0.x * p2.y + (p2.y - p0.y) * p.x + (p0.x - p2.x) * p.y);
        float t = 1 / (2 * alpha) * (p0.x * p1.y - p0.y * p1.x + (p0.y - p1.y) * p.x + (p1.x - p0.x) * p.y);

        return s >= 0 && t >= 0 && (1 - s - t) >= 0;
    }

    /// <summary>
    /// Splits along the p0-p2 diagonal, so it matches the quad's outline only when that diagonal
    /// lies inside it.
    /// </summary>
    public static bool IsInQuad(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p) {
        return IsInTriangle(p0, p1, p2, p) || IsInTriangle(p0, p3, p2, p);
    }
    
    /// <summary>
    /// The shape cached in fallback is tried first, so a point that stays in one shape skips the
    /// scan; otherwise the first containing quad wins over any later quad or triangle. With no
    /// match, fallback comes back unchanged, cache included.
    /// </summary>
    public CombinedCameraAngleData GetCameraAngleDataForPoint(Vector3 point, CombinedCameraAngleData fallback) {
        if (fallback.cacheState == CombinedCameraAngleData.CacheState.HasQuad && fallback.cachedQuad.Contains(point)) {
            return fallback.cachedQuad.GetCameraAngleDataForPoint(point);
        } else if (fallback.cacheState == CombinedCameraAngleData.CacheState.HasTri && fallback.cachedTri.Contains(point)) {
            return fallback.cachedTri.GetCameraAngleDataForPoint(point);
        }
        foreach (CameraAngleQuad quad in allQuads) {
            if (quad.Contains(point)) {
                return quad.GetCameraAngleDataForPoint(point);
            }
        }

        foreach (CameraAngleTri tri in allTris) {
            if (tri.Contains(point)) {
                return tri.GetCameraAngleDataForPoint(point);
            }
        }

        if (logVerbose) {
            Debug.Log("No camera polygon found for this location, using default");
        }
        return fallback;
    }

    public CombinedCameraAngleData SamplePosition(Vector3 position, CombinedCameraAngleData fallback) {
        currentData = GetCameraAngleDataForPoint(position, fallback);
        return currentData;
    }

    /// <summary>
    /// Copies the component's position with y replaced, for drawing the height-limit lines.
    /// </summary>
    private Vector3 PositionAtHeight(MonoBehaviour component, float height) {
        Vector3 baseForLine = component.transform.position;
        baseForLine.y = height;
        return baseForLine;
    }

    public void OnDrawGizmosSelected() {
        foreach (CameraAngleQuad quad in allQuads) {
            Gizmos.color = Color.yellow;
            // A quad with a missing corner is logged each time gizmos draw and is skipped;
            // triangles are drawn without this check.
            if (quad.cornerA == null || quad.cornerB == null || quad.cornerC == null || quad.cornerD == null) {
                Debug.Log(quad + " is missing a corner");
                Debug.Log(quad.cornerA + " " + quad.cornerB + " " + quad.cornerC + " " + quad.cornerD);
            } else {
                // looks like x/z
                Gizmos.DrawLine(quad.cornerA.transform.position, quad.cornerB.transform.position);
                Gizmos.DrawLine(quad.cornerB.transform.position, quad.cornerC.transform.position);
                Gizmos.DrawLine(quad.cornerC.transform.position, quad.cornerD.transform.position);
                Gizmos.DrawLine(quad.cornerA.transform.position, quad.cornerD.transform.position);
                if (quad.heightBounds.hasHeightRestrictions) {
                    Gizmos.DrawLine(PositionAtHeight(quad.cornerA, quad.heightBounds.minHeight), PositionAtHeight(quad.cornerA, quad.heightBounds.maxHeight));
                    Gizmos.DrawLine(PositionAtHeight(quad.cornerB, quad.heightBounds.minHeight), PositionAtHeight(quad.cornerB, quad.heightBounds.maxHeight));
                    Gizmos.DrawLine(PositionAtHeight(quad.cornerC, quad.heightBounds.minHeight), PositionAtHeight(quad.cornerC, quad.heightBounds.maxHeight));
                    Gizmos.DrawLine(PositionAtHeight(quad.cornerD, quad.heightBounds.minHeight), PositionAtHeight(quad.cornerD, quad.heightBounds.maxHeight));
                }

                quad.polygonData.cameraFence.DrawGizmos();
            }
        }
        foreach(CameraAngleTri tri in allTris) {
            Gizmos.color = Color.Lerp(Color.yellow, Color.red, .5f);
            // looks like x/z
            Gizmos.DrawLine(tri.cornerA.transform.position, tri.cornerB.transform.position);
            Gizmos.DrawLine(tri.cornerB.transform.position, tri.cornerC.transform.position);
            Gizmos.DrawLine(tri.cornerC.transform.position, tri.cornerA.transform.position);

            tri.polygonData.cameraFence.DrawGizmos();
        }
    }

    private void OnDrawGizmos() {
    }
}
