/*
 * Keeps this object pinned to a viewport anchor of the parent camera as the aspect ratio changes.
 * Awake records the offset from where the anchor would sit at 16:9, using the size from the
 * camera's UICameraResizer. LateUpdate then re-places the object at the live viewport anchor plus
 * that offset whenever the camera's aspect differs from the last one applied. The gizmos draw the
 * live view, the 16:9 reference view and the anchor point.
 */
using System;
using UnityEngine;

public class ScreenAnchor : MonoBehaviour
{
    /// <summary>
    /// Anchors are in viewport units, where (0.5, 0.5) is the centre of the view.
    /// </summary>
    [Range(0, 1)] public float anchorX = 0.5f;
    [Range(0, 1)] public float anchorY = 0.5f;
    Vector3 offset;
    Camera myCamera;

    float aspect;
    private float originalSize;

    private void Awake()
    {
        myCamera = transform.GetComponentInParent<Camera>();
        // The parent camera must carry a UICameraResizer. Its sizeAt169 is the size passed in to
        // compute the 16:9 anchor.
        originalSize = GetComponentInParent<Camera>().GetComponent<UICameraResizer>().sizeAt169;
        // Computed once, so moving the object later in play does not change the offset.
        offset = transform.position - GetAnchorWorldPosAtSixteenNine(myCamera, originalSize);
    }

    private void Reposition()
    {
        // A viewport z of 0 puts the anchor at the camera's own depth. The stored offset restores
        // the depth and displacement the object had in Awake.
        transform.position = myCamera.ViewportToWorldPoint(new Vector3(anchorX, anchorY, 0)) + offset;
        aspect = myCamera.aspect;
    }

    private void OnEnable()
    {
        // Resetting the stored aspect to 0 makes the next LateUpdate reposition the object after
        // it is re-enabled.
        aspect = 0;
    }

    void LateUpdate()
    {
        // This is an exact float comparison, so any change in aspect triggers a reposition.
        if (myCamera.aspect != aspect)
        {
            Reposition();
        }
    }

    /// <summary>
    /// Builds a camera-local point, with x = (anchorX - 0.5) * 16/9 and y = anchorY - 0.5, both
    /// scaled by twice the size. For example, anchorX = 1, anchorY = 0.5 and size 5 give local
    /// (8.89, 0), the right edge of a 16:9 view. A size of 0 falls back to the camera's
    /// orthographicSize.
    /// </summary>
    Vector3 GetAnchorWorldPosAtSixteenNine(Camera cam, float originalSize = 0)
    {
        if (originalSize == 0)
        {
            originalSize = cam.orthographicSize;
        }

        Vector3 sixteenNineViewportPoint = new Vector3((anchorX - 0.5f) * 1.7777778f, anchorY - 0.5f, 0);
        return cam.transform.TransformPoint(sixteenNineViewportPoint * originalSize * 2);
    }

    private void OnDrawGizmosSelected()
    {
        Camera myCamera = this.GetComponentInParent<Camera>();
        Matrix4x4 oldGizmosMatrix = Gizmos.matrix;
        // Draws in camera space, so the box and frustum are centred on the camera.
        Gizmos.matrix = Matrix4x4.TRS(myCamera.transform.position, myCamera.transform.rotation, Vector3.one);

        if (myCamera.orthographic)
			{
            // The orthographic box spans 2·size·aspect by 2·size, with its depth centred between
            // the near and far clip planes.
            float spread = myCamera.farClipPlane - myCamera.nearClipPlane;
            float center = (myCamera.farClipPlane + myCamera.nearClipPlane) * 0.5f;
            Gizmos.DrawWireCube(new Vector3(0, 0, center), new Vector3(myCamera.orthographicSize * 2 * myCamera.aspect, myCamera.orthographicSize * 2, spread));
        }
        else
		{
            Gizmos.DrawFrustum(Vector3.zero, myCamera.fieldOfView, myCamera.farClipPlane, myCamera.nearClipPlane, myCamera.aspect);
        }

        // Restoring the matrix stops the camera-space transform from leaking into later gizmo
        // calls.
        Gizmos.matrix = oldGizmosMatrix;

        float sixteenNineAspect = 16f / 9f;

        // A second pass in blue draws the same view at a fixed 16:9 aspect as the reference frame.
        // The sphere below also stays blue.
        Gizmos.color = Color.blue;
        oldGizmosMatrix = Gizmos.matrix;
        Gizmos.matrix = Matrix4x4.TRS(myCamera.transform.position, myCamera.transform.rotation, Vector3.one);

        if (myCamera.orthographic)
        {
            float spread = myCamera.farClipPlane - myCamera.nearClipPlane;
            float center = (myCamera.farClipPlane + myCamera.nearClipPlane) * 0.5f;
            Gizmos.DrawWireCube(new Vector3(0, 0, center), new Vector3(myCamera.orthographicSize * 2 * sixteenNineAspect, myCamera.orthographicSize * 2, spread));
        }
        else
        {
            Gizmos.DrawFrustum(Vector3.zero, myCamera.fieldOfView, myCamera.farClipPlane, myCamera.nearClipPlane, sixteenNineAspect);
        }

        Gizmos.matrix = oldGizmosMatrix;

        // This call passes no size, so the sphere uses the camera's current orthographicSize
        // rather than sizeAt169.
        Gizmos.DrawSphere(GetAnchorWorldPosAtSixteenNine(myCamera), 0.1f);
    }
}
