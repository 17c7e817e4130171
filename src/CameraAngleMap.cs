/*
 * While enabled, in edit mode too, adds its quads and triangles to the camera angle manager's
 * lists, and removes them when disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAngleMap : MonoBehaviour {
    public string label;
    public CameraAngleQuad[] quads;
    public CameraAngleTri[] tris;
    
    void OnEnable() {
        CameraAngleManager.AddMap(this);
    }
    void OnDisable() {
        CameraAngleManager.RemoveMap(this);
    }

}
