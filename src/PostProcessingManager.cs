/*
 * Single-instance switch for post-processing quality. Refresh picks antialiasing and turns the
 * volume and ambient occlusion on or off from menu state and quality level. SetZoom then scales
 * ambient occlusion intensity with zoom while the custom scalar is in use.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessingManager : MonoBehaviour {
    public static PostProcessingManager instance;
    public PostProcessVolume postProcessVolume;
    public PostProcessLayer postProcessLayer;
    public bool disableWhenPaused;

    //This is for increasing the AO with zoom due to a bug in unity
    [Header("ao scaling")]
    public bool isUsingCustomAOScalar;
    /// <summary>
    /// Zoom values giving full and no ambient occlusion for SetZoom's interpolation.
    /// </summary>
    public float zoomFullAO;
    public float zoomNoAO;
    private AmbientOcclusion ambientOcclusion;
    private float customAOScalar;
    private float originalAOIntensity;

    void Awake() {
        instance = this;
        postProcessVolume.profile.TryGetSettings(out ambientOcclusion);
        // The authored intensity is kept so scaling always multiplies from it instead of
        // compounding.
        originalAOIntensity = ambientOcclusion.intensity.value;
        Refresh();
    }

    /// <summary>
    /// Static so callers need no reference; it does nothing until an instance has woken.
    /// </summary>
    public static void Refresh() {
        if (instance == null) {
            return;
        }
        if (instance.disableWhenPaused && BaseManager.instance.isInMenu) {
            instance.postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
            instance.postProcessVolume.enabled = false;
            instance.isUsingCustomAOScalar = false;
            return;
        }
        int currentQuality = QualitySettings.GetQualityLevel();
        // Levels 0 and 1 turn post-processing off, 2 and 3 use FXAA with zoom-scaled AO, and 4 and
        // up use TAA with fixed AO.
        if (currentQuality < 2) {
            instance.postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
            instance.postProcessVolume.enabled = false;
            instance.isUsingCustomAOScalar = false;
            // With the flag already false, this only records 0 as the cached scalar, so a later
            // nonzero value counts as a change.
            instance.SetCustomAOScalar(0);
        } else if (currentQuality < 4) {
            SetToFXA();
            instance.postProcessVolume.enabled = true;
            // The mid tier does not set a scalar here; SetZoom supplies it.
            instance.isUsingCustomAOScalar = true;
        } else {
            SetToTAA();
            instance.postProcessVolume.enabled = true;
            instance.isUsingCustomAOScalar = true;
            // The flag is raised just long enough for full intensity to be applied, then lowered
            // so SetZoom leaves it alone.
            instance.SetCustomAOScalar(1f);
            instance.isUsingCustomAOScalar = false;
        }
    }

    public static void SetToSMAA() {
        instance.postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
        instance.postProcessLayer.subpixelMorphologicalAntialiasing.quality = SubpixelMorphologicalAntialiasing.Quality.Low;
    }

    public static void SetToTAA() {
        instance.postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
        instance.postProcessLayer.temporalAntialiasing.jitterSpread = 0.75f;
        instance.postProcessLayer.temporalAntialiasing.stationaryBlending = 0.827f;
        instance.postProcessLayer.temporalAntialiasing.motionBlending = 0.733f;
        instance.postProcessLayer.temporalAntialiasing.sharpness = 0.0f;
    }

    public static void SetToFXA() {
        instance.postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
        instance.postProcessLayer.fastApproximateAntialiasing.fastMode = false;
    }


    public void SetZoom(float zoom) {
        // InverseLerp clamps to 0 to 1; with zoomNoAO 10 and zoomFullAO 5, a zoom of 7.5 gives
        // 0.5.
        float aoScalar = Mathf.InverseLerp(zoomNoAO, zoomFullAO, zoom);
        if (isUsingCustomAOScalar) {
            SetCustomAOScalar(aoScalar);
        }
    }

    //custom ao is to get around a bug in the unity post processing system
    public void SetCustomAOScalar(float aoScalar) {
        // Repeated values are skipped, so the volume and settings are touched only on a change.
        if (customAOScalar != aoScalar) {
            instance.customAOScalar = aoScalar;
            if (isUsingCustomAOScalar) {
                if (customAOScalar == 0) {
                    // A zero scalar turns off the whole volume, not just ambient occlusion.
                    postProcessVolume.enabled = false;
                    ambientOcclusion.enabled.value = false;
                } else {
                    postProcessVolume.enabled = true;
                    ambientOcclusion.enabled.value = true;
                    ambientOcclusion.intensity.value = originalAOIntensity * aoScalar;
                }
            }
        }
    }

    public void Update() {
        // Clears the depth-normals flag from the main camera every frame.
        GameManager.instance.mainCamera.depthTextureMode &= ~DepthTextureMode.DepthNormals;
    }
}
