/*
 * Keeps a second camera matching the main one while it renders its own layers. While the main
 * camera's blur is on, those layers are merged into the main camera instead.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class HandDrawnCamera : MonoBehaviour {
    public Camera mainCamera;
    public Camera myCamera;

    public BlurOptimized mainCamerablur;

    private LayerMask cullingMask;

    public void Start() {
        // The layers this camera draws alone, captured before anything changes them.
        cullingMask = myCamera.cullingMask;
    }

    public void LateUpdate() {
        if (mainCamerablur.enabled) {
            myCamera.enabled = false;
            mainCamera.cullingMask |= cullingMask;
        } else {
            if (!myCamera.enabled) {
                myCamera.enabled = true;
                // XOR removes the bits the earlier OR added; it runs only on the first frame after
                // blur turns off.
                mainCamera.cullingMask ^= cullingMask;
            }
            var clearFlags = myCamera.clearFlags;
            // CopyFrom also copies clear flags and culling mask, so both are put back straight
            // after.
            myCamera.CopyFrom(mainCamera);
            myCamera.clearFlags = clearFlags;
            myCamera.cullingMask = cullingMask;
        }
    }
}
