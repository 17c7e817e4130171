/*
 * Keeps a quad's corners projected onto x/z so containment can be tested against that outline,
 * ignoring height.
 */
using UnityEngine;

public struct FlatQuad {
    public Vector2 cornerA;
    public Vector2 cornerB;
    public Vector2 cornerC;
    public Vector2 cornerD;

    /// <summary>
    /// Set only by the constructor, so a default FlatQuad reads false.
    /// </summary>
    public bool isSet;

    public static Vector2 Flatten(Vector3 point) {
        return new Vector2(point.x, point.z);
    }

    public bool Contains(Vector3 position) {
        Vector2 flattened = Flatten(position);
        // Uses the diagonal split of IsInQuad, corner A to corner C.
        return CameraAngleManager.IsInQuad(cornerA, cornerB, cornerC, cornerD, flattened);
    }

    public FlatQuad(CameraAngleQuad cameraAngleQuad) {
        cornerA = Flatten(cameraAngleQuad.cornerA.transform.position);
        cornerB = Flatten(cameraAngleQuad.cornerB.transform.position);
        cornerC = Flatten(cameraAngleQuad.cornerC.transform.position);
        cornerD = Flatten(cameraAngleQuad.cornerD.transform.position);
        isSet = true;
    }
}
