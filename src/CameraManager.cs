/*
 * Positions and rotates a camera rig each LateUpdate. It builds a target Frame from the tracked
 * points, eases the current Frame toward it, and then pushes the rig back inside its bounds and a
 * fence. GetFrame collects primary and secondary points of interest and picks a view angle from
 * per-position angle caches, blending two players' angles when both are active. It then offsets
 * the center in camera space and chooses a back distance large enough for both the zoom preference
 * and every zooming point. GetDampedFrame smooths each Frame field with its own persistent
 * velocity, and CameraShepherd casts rays from four screen-edge midpoints onto the y = 0 plane to
 * keep the view within the active CameraFence. Awake must run first: it registers the manager and
 * camera with GameManager and creates the list and cache group that Start and GetFrame use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.ImageEffects;
using Facepunch.Steamworks;
using Rewired;
using FMODUnity;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Idle-follow target, chosen once in Start from the most recent area and passed to
    /// AddPrimaryTargets every frame.
    /// </summary>
    [HideInInspector]
    public Folk followWhenIdle;

    /// <summary>
    /// Frame produced by GetFrame this frame, after NaN cleanup; drawn as a green sphere in gizmos.
    /// </summary>
    public Frame targetFrame;
    /// <summary>
    /// Smoothed Frame actually applied to the rig; it carries over between frames as the starting
    /// point for damping.
    /// </summary>
    public Frame currentFrame;

    /// <summary>
    /// Holds the main angle cache and one cache per goose, indexed by player number; sized in Awake
    /// from the goose count.
    /// </summary>
    public CameraAngleCacheGroup cameraAngleCacheGroup;

    /// <summary>
    /// Rebuilt from empty in every GetFrame call; read by the center and zoom-fit computations and
    /// by gizmo drawing.
    /// </summary>
    public List<CameraTargetPoint> pointsOfInterest;

    /// <summary>
    /// Smooth time for the three centers; distanceBack uses a fixed 0.1 and the angles use
    /// angleDampTime.
    /// </summary>
    public float dampTime = 0.15f;
    public float angleDampTime = 0.15f;

    public float defaultDistanceZoomedIn = 15f;
    public float defaultDistanceStandard = 22.5f;
    /// <summary>
    /// Farthest default distance, used by ZoomedOut when zoomLimit is 0.
    /// </summary>
    public float defaultDistanceZoom = 50f;

    [Header("Tunings")]
    public Vector3 offset;
    /// <summary>
    /// Used in place of offset when the zoom preference is ZoomedIn.
    /// </summary>
    public Vector3 offsetZoomedIn;

    /// <summary>
    /// SmoothDamp velocity for Frame.center; each damped Frame field keeps its own velocity here so
    /// easing stays continuous across frames.
    /// </summary>
    Vector3 positionVelocity;
    Vector3 targetPositionVelocity;
    Vector3 goosePositionVelocity;
    /// <summary>
    /// Per-axis velocities for SmoothDampAngle on the three Euler angles.
    /// </summary>
    Vector3 angleVelocity;
    float distanceBackVelocity;

    [Header("Object References")]
    public CameraButtons cameraButtons;
    public Camera myCamera;

    /// <summary>
    /// Consulted for point sampling and rig clamping only while useBounds is set.
    /// </summary>
    [HideInInspector]
    public CameraBounds cameraBounds;

    /// <summary>
    /// Written by AddPrimaryTargets in each GetFrame; when true, the view angle comes from one
    /// goose's cache instead of the shared blend.
    /// </summary>
    [HideInInspector]
    public bool hasBrokenTether;

    /// <summary>
    /// Replaced in Start with a new instance bound to this manager, and updated once per LateUpdate
    /// after the rig is placed.
    /// </summary>
    public CameraDistances cameraDistances;
    public CameraTargets cameraTargets;
    public CameraShepherd cameraShepherd;

    /// <summary>
    /// Takes pitch and roll, while this object takes yaw.
    /// </summary>
    public Transform rotationPivot;

    public BlurOptimized blurEffect;

    /// <summary>
    /// Made the FMOD listener parent while this component is enabled.
    /// </summary>
    public Transform fmodListenerParent;

    /// <summary>
    /// Filled by FolkMap.GetRandomPersonFor in Start alongside followWhenIdle.
    /// </summary>
    public Transform nonHumanFallbackTarget;

    /// <summary>
    /// Fence of the main angle cache after the latest GetFrame; handed to the shepherd each
    /// LateUpdate.
    /// </summary>
    CameraFence activeFence;

    [Header("Margins")]
    public float marginScalar = 1.2f;

    [Header("Camera Settings")]
    public bool useBounds;

    [Range(0, 1)]
    public float angleSpreadInfluence;
    public bool updatePosition = true;
    public bool updateRotation = true;
    public bool useMargins = true;
    /// <summary>
    /// When set, GetDampedFrame returns the target unchanged every frame.
    /// </summary>
    public bool dontDamp;
    /// <summary>
    /// When set, SetBlurred does nothing, leaving the blur component as it is.
    /// </summary>
    public bool dontBlurDuringPause;

    [HideInInspector]
    bool dontDampThisFrame;
    /// <summary>
    /// Last applied Frame.center, shared statically.
    /// </summary>
    public static Vector3 currentCenter;

    [Header("Debug")]
    public bool logVerbose;
    public bool logZoomLimit;
    public bool drawExtraGizmos;

    /// <summary>
    /// Has to run before Start and GetFrame, which rely on the list and cache group created here.
    /// </summary>
    private void Awake()
    {
        GameManager.instance.cameraManager = this;
        GameManager.instance.mainCamera = myCamera;
        pointsOfInterest = new List<CameraTargetPoint>();
        cameraAngleCacheGroup = new CameraAngleCacheGroup(GameManager.instance.allGeese.Count);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Targets are initialized before GetFrame, which calls into them.
        cameraTargets.Initialize();
        cameraButtons.Initialize();
        followWhenIdle = FolkMap.GetRandomPersonFor(AreaTracker.mostRecentArea, out nonHumanFallbackTarget);
        cameraDistances = new CameraDistances(this);

        // Seeds currentFrame so the first damped frame starts near the targets; the distance is
        // then forced to the standard value rather than the fitted one.
        currentFrame = GetFrame(CameraZoomPreference.Default);
        currentFrame.distanceBack = defaultDistanceStandard;
    }

    /// <summary>
    /// Passes the point through cameraBounds.Sample only when bounds are enabled and assigned;
    /// otherwise it is returned unchanged.
    /// </summary>
    Vector3 GetPositionOnBounds(Vector3 point)
    {
        if (useBounds && cameraBounds != null)
        {
            return cameraBounds.Sample(point);
        }
        else
        {
            return point;
        }
    }

    /// <summary>
    /// Returns how far back the camera must sit for pos to stay in view around center. The offset
    /// is rotated into camera space, and the horizontal extent is divided by the aspect to compare
    /// it with the vertical extent; depth is ignored. Example: fov 60, aspect 16/9, offset x 4, y
    /// 5. Then 4 / 1.78 = 2.25, the max with 5 is 5, and 5 / tan 30° ≈ 8.66, which times margin 1.2
    /// gives ≈ 10.4.
    /// </summary>
    float DistanceBackToFit(Vector3 center, Quaternion cameraRotation, Vector3 pos, float marginScalar)
    {
        // The point is fitted where the bounds place it, not where it really is.
        pos = GetPositionOnBounds(pos);

        Vector3 centerOffset = center - pos;

        Vector3 cameraSpacePos = Quaternion.Inverse(cameraRotation) * centerOffset;

        float distanceToFitVertically = Mathf.Abs(cameraSpacePos.y);
        float distanceToFitHorizontally = Mathf.Abs(cameraSpacePos.x);

        distanceToFitVertically = Mathf.Max(distanceToFitVertically, distanceToFitHorizontally / myCamera.aspect);

        // Half the visible height at distance d is d × tan(fov / 2), so this solves for d.
        float distanceBack = distanceToFitVertically / Mathf.Tan(myCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);

        if (useMargins)
        {
            distanceBack *= marginScalar;
        }

        return distanceBack;
    }

    /// <summary>
    /// Largest fit distance over the points flagged contributesToZoom; 0 for an empty list or when
    /// none are flagged, so the caller's default distance wins.
    /// </summary>
    float DistanceBackToFit(Vector3 center, Quaternion cameraRotation, List<CameraTargetPoint> pointsOfInterest)
    {
        float result = 0;

        foreach (var point in pointsOfInterest)
        {
            if (point.contributesToZoom)
            {
                result = Mathf.Max(result, DistanceBackToFit(center, cameraRotation, point.position, marginScalar));
            }
        }

        return result;
    }

    /// <summary>
    /// Builds this frame's target. Order matters: primary targets give the point for angle
    /// sampling, the angle gives the rotation, and only then are secondary targets added and the
    /// center, offset and distance computed from the full list.
    /// </summary>
    Frame GetFrame(CameraZoomPreference zoomPreference)
    {
        // Fence before the caches update, kept only to detect and log a fence change.
        CameraFence originalFence = cameraAngleCacheGroup.mainCache.cameraAnglePolygonData.cameraFence;

        Frame result = new Frame();

        // Clearing first means the list holds only this frame's targets.
        pointsOfInterest.Clear();

        float yOffset;
        cameraTargets.AddPrimaryTargets(pointsOfInterest, out yOffset, out hasBrokenTether, followWhenIdle, nonHumanFallbackTarget);

        // Stored with the identity rotation, so this center is in world axes; it is passed on to
        // AddSecondaryTargets.
        result.centerOfPrimaryTargets = CameraTargets.GetCenterOfPoints(pointsOfInterest, Quaternion.identity);

        // A second center, taken with the extra flag and with y replaced by yOffset, is the point
        // the angle caches sample.
        Vector3 centerOfPrimaryTargets = CameraTargets.GetCenterOfPoints(pointsOfInterest, Quaternion.identity, true);
        centerOfPrimaryTargets.y = yOffset;

        cameraAngleCacheGroup.Update(centerOfPrimaryTargets, GameManager.instance.allGeese);

        // A broken tether makes the main cache follow the most recent active goose, indexed by its
        // playerNumber.
        if (hasBrokenTether)
        {
            int playerNumber = GameManager.instance.GetMostRecentActiveHonker().playerNumber;
            cameraAngleCacheGroup.mainCache = cameraAngleCacheGroup.cachePerGoose[playerNumber];
        }

        else if (angleSpreadInfluence > 0 && !cameraTargets.hasOverrideTarget)
        {
            // The two-player blend runs only with exactly two active geese; each goose's own cache
            // is resampled at its position first.
            if (GameManager.instance.activeGooseCount == 2)
            {
                Vector3 goosePositionP0 = GameManager.instance.allGeese[(int)PlayerID.PlayerOne].transform.position;
                Vector3 goosePositionP1 = GameManager.instance.allGeese[(int)PlayerID.PlayerTwo].transform.position;

                cameraAngleCacheGroup.cachePerGoose[0] = CameraAngleManager.Instance.SamplePosition(goosePositionP0,
                    cameraAngleCacheGroup.cachePerGoose[0]);

                cameraAngleCacheGroup.cachePerGoose[1] = CameraAngleManager.Instance.SamplePosition(goosePositionP1,
                    cameraAngleCacheGroup.cachePerGoose[1]);

                // Midpoint of the two players' angle data.
                var averageAngleData = CameraAngleData.Lerp(
                    cameraAngleCacheGroup.cachePerGoose[0].cameraAngleData,
                    cameraAngleCacheGroup.cachePerGoose[1].cameraAngleData,
                    0.5f
                );

                // Weight of that midpoint: angleSpreadInfluence when multiplayerSpread is 0,
                // rising to 1 as it reaches 1; for example, 0.3 with spread 0.5 gives 0.65.
                float influence = Mathf.Lerp(angleSpreadInfluence, 1,
                    cameraAngleCacheGroup.mainCache.cameraAngleData.multiplayerSpread);

                // The blend is written back into the main cache, so every later read in this call
                // sees it.
                cameraAngleCacheGroup.mainCache.cameraAngleData = CameraAngleData.Lerp(
                    cameraAngleCacheGroup.mainCache.cameraAngleData,
                    averageAngleData,
                    influence
                );
            }
        }

        result.angle = cameraAngleCacheGroup.mainCache.cameraAngleData.angle;

        Vector3 angle = cameraAngleCacheGroup.mainCache.cameraAngleData.angle;
        // Rotation from the final angle, used for the offset, the inverse-space center and the fit
        // distances.
        Quaternion cameraRotation = Quaternion.Euler(angle.x, angle.y, angle.z);

        // Secondary targets receive the primary center, the zoom preference and the tether state.
        cameraTargets.AddSecondaryTargets(result.centerOfPrimaryTargets, pointsOfInterest, zoomPreference,
            hasBrokenTether);

        Quaternion inverseCameraRotation = Quaternion.Inverse(cameraRotation);

        result.centerOfTargets = CameraTargets.GetCenterOfPoints(pointsOfInterest, inverseCameraRotation);

        Vector3 finalOffset = offset;
        if (zoomPreference == CameraZoomPreference.ZoomedIn)
        {
            finalOffset = offsetZoomedIn;
        }

        // Rotating the offset makes it camera-relative, so the same offset frames the targets
        // alike from any angle.
        result.center = result.centerOfTargets + (cameraRotation * finalOffset);

        // With field defaults, Default uses 22.5, ZoomedIn 15, and ZoomedOut a value between 50
        // and 22.5.
        float distance = defaultDistanceStandard;
        if (zoomPreference == CameraZoomPreference.ZoomedOut)
        {
            if (logZoomLimit)
            {
                Debug.Log("zoom limit: " + cameraAngleCacheGroup.mainCache.cameraAngleData.zoomLimit);
            }

            // zoomLimit slides ZoomedOut from defaultDistanceZoom at 0 to defaultDistanceStandard
            // at 1; 0.4 gives 50 + (22.5 − 50) × 0.4 = 39. Mathf.Lerp clamps the weight to 0..1.
            distance = Mathf.Lerp(defaultDistanceZoom, defaultDistanceStandard,
                cameraAngleCacheGroup.mainCache.cameraAngleData.zoomLimit);
        }
        else if (zoomPreference == CameraZoomPreference.ZoomedIn)
        {
            distance = defaultDistanceZoomedIn;
        }

        // Screens narrower than 16:9 push the camera back to keep the same horizontal coverage: at
        // 4:3 the ratio is 0.75, so 22.5 becomes 30.
        float minAspectRatio = 16f / 9f;

        if (myCamera.aspect < minAspectRatio)
        {
            distance /= (myCamera.aspect / minAspectRatio);
        }

        // The larger of the preferred distance and the distance needed to fit every zooming point.
        result.distanceBack = Mathf.Max(distance, DistanceBackToFit(result.center, cameraRotation, pointsOfInterest));

        activeFence = cameraAngleCacheGroup.mainCache.cameraAnglePolygonData.cameraFence;

        // Logging runs only when verbose is on and the fence object changed during this call.
        if (logVerbose && originalFence != activeFence)
        {
            Debug.Log("------NEW FENCE---------");
            Debug.Log("active fence mode: " + activeFence.fenceMode);

            foreach (var collider in activeFence.cameraFenceColliders)
            {
                Debug.Log("active collider: " + collider + activeFence);
            }

            if (cameraAngleCacheGroup.mainCache.cacheState == CombinedCameraAngleData.CacheState.HasQuad)
            {
                Debug.Log("active quad: " +
                    cameraAngleCacheGroup.mainCache.cachedQuad.cornerA + " " +
                    cameraAngleCacheGroup.mainCache.cachedQuad.cornerB + " " +
                    cameraAngleCacheGroup.mainCache.cachedQuad.cornerC + " " +
                    cameraAngleCacheGroup.mainCache.cachedQuad.cornerD + " ");
            }

            if (cameraAngleCacheGroup.mainCache.cacheState == CombinedCameraAngleData.CacheState.HasTri)
            {
                Debug.Log("active tri: " +
                          cameraAngleCacheGroup.mainCache.cachedTri.cornerA + " " +
                          cameraAngleCacheGroup.mainCache.cachedTri.cornerB + " " +
                          cameraAngleCacheGroup.mainCache.cachedTri.cornerC + " ");
            }
        }

        // With a positive strength and an override camera present, the computed Frame is blended
        // toward the override's Frame by that strength, clamped to 0..1 by the Lerps.
        if (cameraAngleCacheGroup.mainCache.cameraAngleData.overrideCameraStrength > 0
            && cameraAngleCacheGroup.mainCache.cameraAnglePolygonData.overrideCamera != null)
        {
            // ToFrame is told whether the zoomed-out view is preferred.
            var overrideFrame = cameraAngleCacheGroup.mainCache.cameraAnglePolygonData.overrideCamera.ToFrame(
                zoomPreference == CameraZoomPreference.ZoomedOut);

            return Frame.Lerp(result, overrideFrame, cameraAngleCacheGroup.mainCache.cameraAngleData.overrideCameraStrength);
        }

        return result;
    }

    /// <summary>
    /// Eases currentFrame toward targetFrame; the velocity fields persist across calls and carry
    /// the motion between frames.
    /// </summary>
    Frame GetDampedFrame(Frame currentFrame, Frame targetFrame)
    {
        if (dontDamp)
        {
            return targetFrame;
        }

        // On a zero-time frame, such as while time scale is 0, the current Frame and all
        // velocities stay as they are.
        if (Time.deltaTime == 0f)
        {
            return currentFrame;
        }

        // SmoothDampAngle wraps at 360, so easing from 350 to 10 travels 20 degrees rather than
        // 340.
        Frame result = new Frame
        {
            center = Vector3.SmoothDamp(currentFrame.center, targetFrame.center, ref positionVelocity, dampTime),
            centerOfTargets = Vector3.SmoothDamp(currentFrame.centerOfTargets, targetFrame.centerOfTargets, ref targetPositionVelocity, dampTime),
            centerOfPrimaryTargets = Vector3.SmoothDamp(currentFrame.centerOfPrimaryTargets, targetFrame.centerOfPrimaryTargets, ref goosePositionVelocity, dampTime),
            distanceBack = Mathf.SmoothDamp(currentFrame.distanceBack, targetFrame.distanceBack, ref distanceBackVelocity, 0.1f),
            angle = new Vector3
            {
                x = Mathf.SmoothDampAngle(currentFrame.angle.x, targetFrame.angle.x, ref angleVelocity.x, angleDampTime),
                y = Mathf.SmoothDampAngle(currentFrame.angle.y, targetFrame.angle.y, ref angleVelocity.y, angleDampTime),
                z = Mathf.SmoothDampAngle(currentFrame.angle.z, targetFrame.angle.z, ref angleVelocity.z, angleDampTime)
            }
        };

        return result;
    }

    /// <summary>
    /// The next LateUpdate copies the target straight into currentFrame; the damping velocities are
    /// not reset.
    /// </summary>
    public void CatchUp()
    {
        dontDampThisFrame = true;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // With no active geese or with an override target, the buttons are told not to loosen.
        bool preventLoosen = false;

        if (GameManager.instance.activeGooseCount == 0 || cameraTargets.hasOverrideTarget)
        {
            preventLoosen = true;
        }

        // Buttons update before GetFrame so this frame's zoom preference is used.
        cameraButtons.Update(preventLoosen);
        CameraZoomPreference zoomPreference = cameraButtons.cameraZoomPreference;

        targetFrame = GetFrame(zoomPreference);
        // A NaN in the target is cleaned before it is fed into damping, and one in the damped
        // result before it reaches the transforms; the string only tags the warning.
        targetFrame.ClenseNaNs("penguin");

        if (dontDampThisFrame)
        {
            currentFrame = targetFrame;
            dontDampThisFrame = false;
        }
        else
        {
            currentFrame = GetDampedFrame(currentFrame, targetFrame);
        }

        currentFrame.ClenseNaNs("ballroom");

        if (updatePosition)
        {
            // The camera's local position is distanceBack units along negative z, so rotating the
            // rig swings it around the center.
            myCamera.transform.localPosition = new Vector3(0, 0, -currentFrame.distanceBack);
            transform.position = currentFrame.center;
        }

        if (updateRotation)
        {
            SetRotation(currentFrame.angle);
        }

        cameraDistances.Update();

        // Bounds clamp the view after the Frame is applied; the shepherd correction is then added
        // on top.
        if (useBounds && cameraBounds != null)
        {
            transform.position = cameraBounds.PutFullViewInBounds(this);
        }

        // With this manager registered in Awake, passing its own position makes the shepherd's ray
        // offset zero, so its rays start where the camera is.
        transform.position += cameraShepherd.GetCorrectionForCamera(transform.position, activeFence);

        // Taken from the Frame, so it excludes the bounds and fence adjustments above.
        currentCenter = currentFrame.center;
        PostProcessingManager.instance.SetZoom(currentFrame.distanceBack);
    }

    /// <summary>
    /// Quaternion.Euler applies z, then x, then y. Yaw on this transform times pitch and roll on
    /// the pivot therefore gives the same orientation as Quaternion.Euler of all three.
    /// </summary>
    public void SetRotation(Vector3 eulerAngles)
    {
        transform.localEulerAngles = new Vector3(0, eulerAngles.y, 0);

        rotationPivot.localRotation = Quaternion.Euler(eulerAngles.x, 0, eulerAngles.z);
    }

    /// <summary>
    /// Applies only the angle sampled at the rig position with the camera-space offset removed;
    /// position and damping are untouched, and fallback is passed to the sampler.
    /// </summary>
    public void PreviewAngle(CombinedCameraAngleData fallback)
    {
        Vector3 offsetPoint = transform.position - myCamera.transform.rotation * offset;
        Vector3 trackedAngle = CameraAngleManager.Instance.SamplePosition(offsetPoint, fallback).cameraAngleData.angle;

        SetRotation(trackedAngle);
    }

    /// <summary>
    /// A green sphere marks the target center; points are red if they count toward zoom and magenta
    /// otherwise.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        if (cameraTargets != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(targetFrame.center, 0.1f);
        }

        if (pointsOfInterest != null)
        {
            Gizmos.color = Color.red;

            foreach (var point in pointsOfInterest)
            {
                if (!point.contributesToZoom)
                {
                    Gizmos.color = Color.magenta;
                }
                else
                {
                    Gizmos.color = Color.red;
                }

                Gizmos.DrawWireSphere(point.position, 0.02f);
            }
        }

        if (cameraBounds)
        {
            cameraBounds.DrawGizmosSelected();
        }

        cameraShepherd.DrawGizmos();
    }

    /// <summary>
    /// Goes through the manager registered in GameManager; with dontBlurDuringPause set, blur is
    /// neither enabled nor disabled.
    /// </summary>
    public static void SetBlurred(bool blurred)
    {
        if (!GameManager.instance.cameraManager.dontBlurDuringPause)
        {
            GameManager.instance.cameraManager.blurEffect.enabled = blurred;
        }
    }

    void OnEnable()
    {
        BaseManager.SetListenerParent(this.fmodListenerParent);
    }

    /// <summary>
    /// Hands the listener back to BaseManager's transform; Unity's object bool check skips this
    /// when that manager is gone.
    /// </summary>
    void OnDisable()
    {
        if (BaseManager.instance)
        {
            BaseManager.SetListenerParent(BaseManager.instance.transform);
        }
    }

    /// <summary>
    /// Camera state: rig center, center of all targets, center of primary targets, distance back,
    /// and Euler angles in degrees.
    /// </summary>
    public struct Frame
    {
        public Vector3 center;
        public Vector3 centerOfTargets;
        public Vector3 centerOfPrimaryTargets;
        public float distanceBack;
        public Vector3 angle;

        /// <summary>
        /// Blends field by field, with t clamped to 0..1. Angles use LerpAngle for the shortest way
        /// round, so 350 and 10 at 0.5 give 360, the same as 0, rather than 180.
        /// </summary>
        public static Frame Lerp(Frame a, Frame b, float t)
        {
            Frame result = new Frame
            {
                center = Vector3.Lerp(a.center, b.center, t),
                centerOfTargets = Vector3.Lerp(a.centerOfTargets, b.centerOfTargets, t),
                centerOfPrimaryTargets = Vector3.Lerp(a.centerOfPrimaryTargets, b.centerOfPrimaryTargets, t),
                distanceBack = Mathf.Lerp(a.distanceBack, b.distanceBack, t),
                angle = new Vector3
                {
                    x = Mathf.LerpAngle(a.angle.x, b.angle.x, t),
                    y = Mathf.LerpAngle(a.angle.y, b.angle.y, t),
                    z = Mathf.LerpAngle(a.angle.z, b.angle.z, t)
                }
            };

            return result;
        }

        /// <summary>
        /// Mutates the struct in place, so the change sticks only when called on a variable or
        /// field, as LateUpdate does. A NaN angle or center resets to zero and a NaN distance to
        /// 10, each logged with codeName.
        /// </summary>
        public void ClenseNaNs(string codeName)
        {
            if (float.IsNaN(angle.x) || float.IsNaN(angle.y) || float.IsNaN(angle.z))
            {
                Debug.LogWarning("warning code " + codeName + ": camera's target angle x is nan");
                angle = Vector3.zero;
            }

            if (float.IsNaN(center.x) || float.IsNaN(center.y) || float.IsNaN(center.z))
            {
                Debug.LogWarning("warning code " + codeName + ": camera's center is nan");
                center = Vector3.zero;
            }

            if (float.IsNaN(distanceBack))
            {
                Debug.LogWarning("warning code " + codeName + ": camera's distance back is nan");
                distanceBack = 10f;
            }
        }
    }
}

/// <summary>
/// Corrects the rig so the ground under four screen-edge midpoints lies within the active
/// CameraFence; the correction is computed and recorded for gizmos even while shepherdActive is
/// off.
/// </summary>
[System.Serializable]
public class CameraShepherd
{
    public bool shepherdActive;

    /// <summary>
    /// Plane through the origin facing up, rebuilt on every ray cast.
    /// </summary>
    Plane horizontalZero;

    /// <summary>
    /// Fence from the latest GetCorrectionForCamera call; GetCorrectionFor and DrawGizmos read it.
    /// </summary>
    CameraFence activeFence;

    /// <summary>
    /// Debug marker: a sphere and, when built with otherEnd, a line to it.
    /// </summary>
    struct GizmoPoint
    {
        Vector3 position;
        Color color;

        public bool hasLine;
        public Vector3 otherEnd;

        public GizmoPoint(Vector3 position, Color color)
        {
            this.position = position;
            this.color = color;
            this.hasLine = false;
            this.otherEnd = Vector3.zero;
        }

        public GizmoPoint(Vector3 position, Color color, Vector3 otherEnd)
        {
            this.position = position;
            this.color = color;
            this.hasLine = true;
            this.otherEnd = otherEnd;
        }

        public void Draw()
        {
            Gizmos.color = color;
            Gizmos.DrawSphere(position, 0.05f);

            if (hasLine)
            {
                Gizmos.DrawLine(position, otherEnd);
            }
        }
    }

    /// <summary>
    /// Created lazily and cleared per call; holds each sample point in white and its allowed point
    /// in red, with a line between them.
    /// </summary>
    List<GizmoPoint> gizmoPoints;

    Camera myCamera
    {
        get { return GameManager.instance.mainCamera; }
    }

    /// <summary>
    /// Casts the ray through screen pixel (x, y), shifted by rayOffset to stand for a camera moved
    /// by that amount, onto y = 0 and returns the hit point.
    /// </summary>
    Vector3 GetPointOnHorizontalZero(float x, float y, Camera camera, Vector3 rayOffset)
    {
        horizontalZero = new Plane(Vector3.up, Vector3.zero);

        Ray ray = camera.ScreenPointToRay(new Vector3(x, y, 0f));

        ray.origin += rayOffset;

        float distance;
        horizontalZero.Raycast(ray, out distance);

        return ray.GetPoint(distance);
    }

    Vector3 GetCameraPoint(float x, float y, Vector3 rayOffset)
    {
        return GetPointOnHorizontalZero(x, y, myCamera, rayOffset);
    }

    /// <summary>
    /// Offset from the sample point to the fence's closest allowed point; both points are recorded
    /// for gizmos.
    /// </summary>
    Vector3 GetCorrectionFor(Vector3 samplePoint)
    {
        gizmoPoints.Add(new GizmoPoint(samplePoint, Color.white));

        Vector3 closestAllowedPoint = activeFence.GetClosestAllowedPoint(samplePoint);

        gizmoPoints.Add(new GizmoPoint(closestAllowedPoint, Color.red, samplePoint));

        return closestAllowedPoint - samplePoint;
    }

    /// <summary>
    /// Samples the left, right, bottom and top edge midpoints in turn. Each ray is shifted by the
    /// correction gathered so far, so later samples see the camera as already moved. NaNs are only
    /// logged, and the sum is returned only when shepherdActive is set.
    /// </summary>
    public Vector3 GetCorrectionForCamera(Vector3 originalPosition, CameraFence activeFence)
    {
        if (gizmoPoints == null)
        {
            gizmoPoints = new List<GizmoPoint>();
        }
        gizmoPoints.Clear();

        // Offset of the passed position from the registered manager's rig.
        Vector3 originalOffset = originalPosition - GameManager.instance.cameraManager.transform.position;

        Vector3 newCorrection = Vector3.zero;

        this.activeFence = activeFence;
        newCorrection += GetCorrectionFor(GetCameraPoint(0, myCamera.pixelHeight / 2, originalOffset + newCorrection));
        newCorrection += GetCorrectionFor(GetCameraPoint(myCamera.pixelWidth, myCamera.pixelHeight / 2, originalOffset + newCorrection));
        newCorrection += GetCorrectionFor(GetCameraPoint(myCamera.pixelWidth / 2, 0, originalOffset + newCorrection));
        newCorrection += GetCorrectionFor(GetCameraPoint(myCamera.pixelWidth / 2, myCamera.pixelHeight, originalOffset + newCorrection));

        if (float.IsNaN(originalOffset.x) || float.IsNaN(originalOffset.y) || float.IsNaN(originalOffset.z))
        {
            Debug.LogWarning("fence input nan issue");
        } else if (float.IsNaN(newCorrection.x) || float.IsNaN(newCorrection.y) || float.IsNaN(newCorrection.z))
        {
            Debug.LogWarning("fence output nan issue");
        }

        if (shepherdActive)
        {
            return newCorrection;
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Draws nothing until a fence has been recorded.
    /// </summary>
    public void DrawGizmos()
    {
        if (activeFence != null)
        {
            activeFence.DrawGizmos();

            Gizmos.color = Color.red;

            if (gizmoPoints != null)
            {
                foreach (var gizmoPoint in gizmoPoints)
                {
                    gizmoPoint.Draw();
                }
            }
        }
    }
}

/// <summary>
/// Point the camera may track; both flags default to true, and only contributesToZoom is read here,
/// for distance fitting and gizmo colour.
/// </summary>
public struct CameraTargetPoint
{
    public Vector3 position;
    public bool contributesToAngleSampling;
    public bool contributesToZoom;

    public CameraTargetPoint(Vector3 position, bool contributesToAngleSampling = true, bool contributesToZoom = true)
    {
        this.position = position;
        this.contributesToAngleSampling = contributesToAngleSampling;
        this.contributesToZoom = contributesToZoom;
    }
}
