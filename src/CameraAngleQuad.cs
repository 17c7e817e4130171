/*
 * One four-cornered camera area on the x/z plane, with corner samples, optional height limits and
 * polygon data. Contains checks height and then the outline. GetCameraAngleDataForPoint turns the
 * point into quad coordinates u and v, blends the corners' transformed camera data with them, and
 * caches this quad in the result for the manager to retest first.
 */
using System;
using UnityEngine;

// use by storing a reference to the CameraAngleManager in your scene and passing it the character camera values. 


[Serializable]
public struct CameraAngleQuad {
    public CameraAngleSample cornerA;
    public CameraAngleSample cornerB;
    public CameraAngleSample cornerC;
    public CameraAngleSample cornerD;
    public CameraAngleHeightBounds heightBounds;
    public CameraAnglePolygonData polygonData;

    /// <summary>
    /// Rebuilt from the live corner positions on every Contains call, so moved corners are
    /// followed.
    /// </summary>
    public FlatQuad flatQuad;



    private Vector2 Flatten(Vector3 point) {
        return new Vector2(point.x, point.z);
    }

    /// <summary>
    /// Inverse bilinear mapping: finds u where the point lies on the segment from a+(b-a)u to
    /// d+(c-d)u by solving A + Bu + Cu^2 = 0, then takes v from x along that segment. For a=(0,0),
    /// b=(0,2), c=(-1,2), d=(-2,0), p=(-1,1): A=2, B=-5, C=2, u=(5-3)/4=0.5, xa=0, xb=-1.5, v=2/3.
    /// </summary>
    private Vector2 GetCoordinatesOfQuad(Vector2 a, Vector2 b, Vector2 c, Vector2 d, Vector2 p) {
        float A = (a.y - p.y) * (d.x - p.x) - (a.x - p.x) * (d.y - p.y);
        float B = (a.y - p.y) * (c.x - d.x) + (b.y - a.y) * (d.x - p.x) - (a.x - p.x) * (c.y - d.y) - (b.x - a.x) * (d.y - p.y);
        float C = (b.y - a.y) * (c.x - d.x) - (b.x - a.x) * (c.y - d.y);

        // quadratic formula, 2 halves at end but we're operating in the first one.
        float determinant = B * B - 4 * C * A;
        // Only the -sqrt root is taken, so whether u lands in 0..1 depends on the corners'
        // winding, as the warning below reports.
        float u = (-B - Mathf.Sqrt(determinant)) / (2 * C);

        float xa = a.x + (b.x - a.x) * u;
        float xb = d.x + (c.x - d.x) * u;

        float v = (p.x - xa) / (xb - xa);

        return new Vector2(u, v);
    }

    public Vector3 QuadLerpPosition(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float u, float v) {
        Vector3 l1 = Vector3.Lerp(a, b, u);
        Vector3 l2 = Vector3.Lerp(d, c, u);
        return Vector3.Lerp(l1, l2, v);
    }

    public CombinedCameraAngleData GetCameraAngleDataForPoint(Vector3 point) {
        // flatten points
        Vector2 uv = GetCoordinatesOfQuad(Flatten(cornerA.transform.position), Flatten(cornerB.transform.position), Flatten(cornerC.transform.position), Flatten(cornerD.transform.position),
            Flatten(point));

        // Out-of-range values are only reported and drawn; the blend still uses them, and the Lerp
        // calls in QuadLerp clamp u and v to 0..1.
        if (uv.x > 1f || uv.y > 1f || uv.x < 0f || uv.y < 0f) {
            Debug.LogWarning("camera uv is out of range: " + uv.ToString("F4") + " this is most likely caused by bad winding in the quad: \n "
                + this.cornerA + " "
                + this.cornerB + " "
                + this.cornerC + " "
                + this.cornerD + "\n"
                + " the flattened point is" + Flatten(point).ToString("F4"));
            var uvPosition = QuadLerpPosition(cornerA.transform.position, cornerB.transform.position, cornerC.transform.position, cornerD.transform.position, uv.x, uv.y);
            Debug.DrawLine(point, uvPosition, Color.black);
            Debug.DrawLine(point, point + Vector3.up * .1f, Color.red);
        }

        // standard camera angle quad lerp
        return new CombinedCameraAngleData(CameraAngleData.QuadLerp(
            cornerA.GetTransformedCameraAngleData(),
            cornerB.GetTransformedCameraAngleData(),
            cornerC.GetTransformedCameraAngleData(),
            cornerD.GetTransformedCameraAngleData(),
            uv.x,
            uv.y), polygonData, this);
    }

    /// <summary>
    /// Height is tested before the outline, so points outside the bounds skip the flat test.
    /// </summary>
    public bool Contains(Vector3 point) {
        if (!heightBounds.IsInBounds(point.y)) {
            return false;
        }
        flatQuad = new FlatQuad(this);
        return flatQuad.Contains(point);
    }
}
