/*
 * Each PostIKUpdate, drives the depth-of-field settings from the camera's focus range. Focus
 * distance goes to the range's middle, and aperture and focal length can follow its width.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DepthOfFieldController : MonoBehaviour, IPostIKUpdatable {

    private CameraManager cameraManager;
    private PostProcessProfile profile;
    private DepthOfField depthOfFieldSettings;
    public bool multiplyApertureValue;
    public bool multiplyFocalLengthValue;
    public float scalar;

    private void Awake() {
        cameraManager = GetComponentInParent<CameraManager>();
        PostProcessVolume postProcessVolume = GetComponent<PostProcessVolume>();
        profile = postProcessVolume.profile;
        depthOfFieldSettings = profile.GetSetting<DepthOfField>();
        QualitySettings.GetQualityLevel();
    }

    public void PostIKUpdate() {
        // Range width times scalar: min 2, max 6 and scalar 0.5 give 2.
        float focalValue = (cameraManager.cameraDistances.focusAreaMax - cameraManager.cameraDistances.focusAreaMin) * scalar;
        if (multiplyApertureValue) {
            // Override sets both the value and its override flag on the profile's setting.
            depthOfFieldSettings.aperture.Override(focalValue);
        }
        if (multiplyFocalLengthValue) {
            depthOfFieldSettings.focalLength.Override(focalValue);
        }
        // The midpoint of the same range, 4 in that example.
        depthOfFieldSettings.focusDistance.Override((cameraManager.cameraDistances.focusAreaMax + cameraManager.cameraDistances.focusAreaMin) / 2);
    }
}
