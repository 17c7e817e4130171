/*
 * Collects the world points the camera should frame and writes them into a list the caller owns.
 * AddPrimaryTargets runs first. It adds an override position, or the most recent honker plus every
 * other active goose within co-op range, or a fallback person or transform. It also reports the
 * mid height of those points and whether the co-op tether broke. AddSecondaryTargets then adds
 * nearby people, world camera targets and goose helpers, using that tether result.
 * GetCenterOfPoints turns such a list into one centre. Initialize must run before any call reaches
 * peopleInFocus or pointCache, since both start null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CameraTargets {

    /// <summary>
    /// Static registry shared by every CameraTargets instance; WorldCameraTarget adds itself on
    /// enable and removes itself on disable.
    /// </summary>
    public static List<WorldCameraTarget> _worldCameraTargets;
    /// <summary>
    /// Creating the list on first access lets a WorldCameraTarget register from OnEnable before
    /// anything else has touched it.
    /// </summary>
    public static List<WorldCameraTarget> worldCameraTargets { get {
            if (_worldCameraTargets == null) {
                _worldCameraTargets = new List<WorldCameraTarget>();
            }
            return _worldCameraTargets; } }


    /// <summary>
    /// Added to a person's imagined ideal position before it becomes a point in AddPointsForBrain.
    /// </summary>
    public Vector3 idealOffset;
    /// <summary>
    /// Horizontal distance from the honker past which another goose breaks the tether; it is
    /// compared squared.
    /// </summary>
    public float maxCoopDistance;
    /// <summary>
    /// How far from the honker, toward a goose that broke the tether, the hint point is placed.
    /// </summary>
    public float coopHintDistance;
    /// <summary>
    /// When false, a nearby person only has to pass the radius test from measureFrom, not the
    /// distance to each primary point.
    /// </summary>
    public bool measureHumanFromAllPrimaryTargets;
    /// <summary>
    /// When set, AddSecondaryTargets returns at once, so peopleInFocus and pointCache keep whatever
    /// the previous call left in them.
    /// </summary>
    public bool ignoreSecondaryTargets;

    //Tuning
    [Header("Tunings")]
    public float firstNearbyDistance = 4;
    /// <summary>
    /// The zoomed radii are used only for CameraZoomPreference.ZoomedOut; other preferences use the
    /// plain ones.
    /// </summary>
    public float firstNearbyDistanceZoomed = 6;
    public float otherNearbyDistance = 4;
    public float otherNearbyDistanceZoomed = 6;
    /// <summary>
    /// Height above the goose root of the extra point added with the head point.
    /// </summary>
    public float includeGooseAboveDistance = 1;

    //backup
    private Brain fallbackBrain;

    //inclusion rules
    [Header("Settings")]
    public bool includeGooseHelper = true;
    public bool includeGooseHead = true;
    public bool includeHumanHeads = true;
    public bool includeHumanIdealsWhenOn = true;
    public bool includeHumanIdealsAlways = true;

    /// <summary>
    /// Cleared at the start of each AddPrimaryTargets call, then set to the current menu player's
    /// goose head or to the fallback target.
    /// </summary>
    public Transform transitionTarget;

    public bool hasOverrideTarget;
    //Save the position at the time of measurement to avoid chasing a moving target
    private Vector3 overrideTargetPosition;

    /// <summary>
    /// People added during the latest pass; cleared at the start of AddSecondaryTargets and filled
    /// by AddPointsForBrain.
    /// </summary>
    [HideInInspector]
    public List<Brain> peopleInFocus;

    /// <summary>
    /// Copy of the primary points, taken before people are added, that the range checks compare
    /// against.
    /// </summary>
    [HideInInspector]
    private List<CameraTargetPoint> pointCache;

    public void Initialize() {
        peopleInFocus = new List<Brain>();
        pointCache = new List<CameraTargetPoint>();
    }

    /// <summary>
    /// While set, AddPrimaryTargets emits only this point and AddSecondaryTargets adds nothing
    /// after caching it.
    /// </summary>
    public void SetOverrideTarget(Vector3 position) {
        hasOverrideTarget = true;
        overrideTargetPosition = position;
    }

    /// <summary>
    /// Only the flag is cleared; the stored position stays until the next SetOverrideTarget.
    /// </summary>
    public void ClearOverrideTarget() {
        hasOverrideTarget = false;
    }

    //calulated in world space but output is in the space of the provided rotation
    public static Vector3 GetCenterOfPoints(List<CameraTargetPoint> points, Quaternion rotation, bool isForAngleSample = false) {
        // Points are rotated first so the axis-aligned bounds line up with that rotation. An empty
        // list throws, and the first point is always included even when sampling for angle. The
        // result is the midpoint of the extremes, not an average: x values 0, 0 and 4 give 2, not
        // 1.33.
        Bounds bounds = new Bounds(rotation * points[0].position, Vector3.zero);
        for (int i = 1; i < points.Count; i++) {
            if (!isForAngleSample || points[i].contributesToAngleSampling) {
                bounds.Encapsulate(rotation * points[i].position);
            }
        }
        // The inverse rotation takes the bounds centre back out of the rotated frame into world
        // orientation.
        return Quaternion.Inverse(rotation) * bounds.center;
    }

    /// <summary>
    /// Callers start with +infinity and -infinity, so the first point sets both ends.
    /// </summary>
    private void SetMaxAndMin(ref float minHeight, ref float maxHeight, Vector3 point) {
        minHeight = Mathf.Min(minHeight, point.y);
        maxHeight = Mathf.Max(maxHeight, point.y);
    }

    /// <summary>
    /// Only the goose root affects the height range; the head point and the raised point add
    /// framing but are not measured.
    /// </summary>
    public void AddGoose(Goose goose, List<CameraTargetPoint> pointsOfInterest, ref float minHeight, ref float maxHeight) {
        pointsOfInterest.Add(new CameraTargetPoint(goose.transform.position, true, true));
        SetMaxAndMin(ref minHeight, ref maxHeight, goose.transform.position);
        if (includeGooseHead) {
            pointsOfInterest.Add(new CameraTargetPoint(goose.head.position, true, true));
            pointsOfInterest.Add(new CameraTargetPoint(goose.transform.position + Vector3.up * includeGooseAboveDistance, true, true));
        }
    }

    //Does not modify the transform
    public void AddPrimaryTargets(List<CameraTargetPoint> pointsOfInterest, out float cameraAngleHeight, out bool hasBrokenTether, Folk fallbackTarget, Transform nonHumanFallbackTarget) {
        // Reset so a target from an earlier call is not kept when nothing sets it this time.
        transitionTarget = null;
        float minHeight = float.PositiveInfinity;
        float maxHeight = float.NegativeInfinity;
        hasBrokenTether = false;
        //Override target
        if (hasOverrideTarget) {
            pointsOfInterest.Add(new CameraTargetPoint(overrideTargetPosition, true, true));
            SetMaxAndMin(ref minHeight, ref maxHeight, overrideTargetPosition);
            // With a single point, min equals max, so the angle height is just that point's y.
            cameraAngleHeight = (minHeight + maxHeight) / 2;
            return;
        }
        Goose honker = GameManager.instance.GetMostRecentActiveHonker();
        if (honker != null) {
            AddGoose(honker, pointsOfInterest, ref minHeight, ref maxHeight);

            // The honker is also visited; it is skipped for tethering but can still become
            // transitionTarget.
            foreach (Goose g in GameManager.instance.allGeese) {
                if (g != honker && g.isActiveAndEnabled) {
                    Vector3 distToHonker = g.transform.position - honker.transform.position;
                    // Height is ignored, so a goose 8 units east and 8 up, with maxCoopDistance
                    // 10, gives 64 ≤ 100 and stays tethered.
                    distToHonker.y = 0;
                    if (distToHonker.sqrMagnitude > maxCoopDistance * maxCoopDistance) {
                        //No co-op allowed, the goose or honker is not close enough to keep tethered
                        hasBrokenTether = true;
                        //Add some points to let the camera settle into position early. Enough so that these points dominate the center.
                        Vector3 breakageHintPoint = honker.transform.position + (distToHonker.normalized * coopHintDistance);
                        // Honker at the origin, goose at (30,0,0) and coopHintDistance 5 put the
                        // hint at (5,0,0), at the honker's height.
                        pointsOfInterest.Add(new CameraTargetPoint(breakageHintPoint, false, true));
                        SetMaxAndMin(ref minHeight, ref maxHeight, breakageHintPoint); 
                    } else {
                        AddGoose(g, pointsOfInterest, ref minHeight, ref maxHeight);
                    }
                }
                
                // If several geese match, the last one visited wins; tether state does not matter
                // here.
                if (g.isActiveAndEnabled && g.player == UIInputManager.currentMenuPlayer) {
                    transitionTarget = g.head;
                }
            }
        } else {
            // Folk.none means the fallback is a plain transform, so nonHumanFallbackTarget must be
            // set in this case.
            if (fallbackTarget == Folk.none) {
                Vector3 nonFolkPosition = nonHumanFallbackTarget.position;
                transitionTarget = nonHumanFallbackTarget;
                pointsOfInterest.Add(new CameraTargetPoint(nonFolkPosition, true, true));
                SetMaxAndMin(ref minHeight, ref maxHeight, nonFolkPosition);
            } else {
                // The cached brain is looked up again only when it is missing or belongs to a
                // different person.
                if (fallbackBrain == null || fallbackBrain.specificPerson.who != fallbackTarget) {
                    fallbackBrain = GameCollections.GetFolk(fallbackTarget);
                }
                transitionTarget = fallbackBrain.head;
                // Only the brain's root counts toward cameraAngleHeight; its head and ideal points
                // are added without being measured.
                SetMaxAndMin(ref minHeight, ref maxHeight, fallbackBrain.transform.position);
                AddPointsForBrain(fallbackBrain, pointsOfInterest);
            }
        }
        // For example, a min of 0 and a max of 2 give an angle height of 1.
        cameraAngleHeight = (minHeight + maxHeight) / 2;
    }

    //Brain is valid if it's not set to ignore the camera or if it's within a certain distance from any primary target
    private bool BrainIsInRangeOfAllPoints(Brain brain, List<CameraTargetPoint> points, float maxDistanceForNearbys) {
        //never ignore camera targets in non multiplayer games
        if (!BaseMultiplayerManager.isMultiplayer) {
            return true;
        }

        //don't worry about being near the other target points
        if (!measureHumanFromAllPrimaryTargets) {
            return true;
        }


        //Note, this is going to ignore the adjustments for people that have ideals
        Vector3 brainPosition = brain.transform.position;
        // Every point must lie within range, measured in 3D: with a radius of 4, points 3 and 5
        // away give false. An empty list gives true.
        foreach (CameraTargetPoint point in points) {

            if ((brainPosition - point.position).sqrMagnitude > (maxDistanceForNearbys * maxDistanceForNearbys)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Expects the list that AddPrimaryTargets filled and the hasBrokenTether value it reported.
    /// </summary>
    public void AddSecondaryTargets(Vector3 measureFrom, List<CameraTargetPoint> pointsOfInterest, CameraZoomPreference zoomPreference, bool hasBrokenTether) {
        if (ignoreSecondaryTargets) {
            return;
        }

        peopleInFocus.Clear();

        //use this as scratch paper for centering
        pointCache.Clear();
        // Taken before any person is added, so people are judged against the primary targets only,
        // not against each other.
        pointCache.AddRange(pointsOfInterest);

        // With an override active the cache is still refreshed, but no people, world targets or
        // goose helpers are added.
        if (hasOverrideTarget) {
            return;
        }

        // ZoomedIn skips people and world targets, but goose helpers are still added below.
        if (zoomPreference != CameraZoomPreference.ZoomedIn) {
            if (!SettingsWardrobe.CameraIsIgnoringPeople) {
                float nearDistance;
                if (zoomPreference == CameraZoomPreference.ZoomedOut) {
                    nearDistance = firstNearbyDistanceZoomed;
                } else {
                    nearDistance = firstNearbyDistance;
                }
                float bestDistnace;
                // bestDistnace is compared with the squared radius. Other people are considered
                // only if this closest one qualifies.
                Brain closest = Closest.GetClosest(GameCollections.Instance.allBrains, measureFrom, out bestDistnace, false);
                if (closest.isActiveAndEnabled && !closest.ignoreAsCameraTarget && bestDistnace < (nearDistance * nearDistance) && BrainIsInRangeOfAllPoints(closest, pointCache, nearDistance)) {
                    AddPointsForBrain(closest, pointsOfInterest);

                    // The second radius is also measured from measureFrom, not from the closest
                    // person.
                    if (zoomPreference == CameraZoomPreference.ZoomedOut) {
                        nearDistance = otherNearbyDistanceZoomed;
                    } else {
                        nearDistance = otherNearbyDistance;
                    }
                    foreach (Brain b in GameCollections.Instance.allBrains) {
                        if (!b.isActiveAndEnabled || b == closest || b.ignoreAsCameraTarget) {
                            continue;
                        }
                        if ((b.transform.position - measureFrom).sqrMagnitude < (nearDistance * nearDistance) && BrainIsInRangeOfAllPoints(b, pointCache, nearDistance)) {
                            AddPointsForBrain(b, pointsOfInterest);
                        }
                    }
                }
            }

            // World targets are added even while the camera is set to ignore people.
            foreach (WorldCameraTarget worldCameraTarget in worldCameraTargets) {
                Vector3 blendedPosition;
                if (worldCameraTarget.ShouldInclude(measureFrom, out blendedPosition)) {
                    pointsOfInterest.Add(new CameraTargetPoint(blendedPosition, true, true));
                }
            }
        }
        if (includeGooseHelper) {
            // Include geese in the center calculations
            foreach (Goose goose in GameManager.instance.allGeese) {
                if (goose.isActiveAndEnabled) {
                    // With a broken tether only the honker's helper is added; otherwise every
                    // active goose's helper is.
                    if (!hasBrokenTether || goose == GameManager.instance.GetMostRecentActiveHonker()) {
                        if (BaseMultiplayerManager.isMultiplayer) {
                            pointsOfInterest.Add(new CameraTargetPoint(goose.gooseCameraHelper.position, true, true));
                        } else {
                            pointsOfInterest.Add(new CameraTargetPoint(goose.gooseCameraHelper.position, true, true));
                        }
                    }
                }
            }
        }
    }

    //Add somewhat arbitrary points to add more definition in the name of out cool aspect ratio and angle checks
    private void AddPointsForBrain(Brain brain, List<CameraTargetPoint> points) {
        points.Add(new CameraTargetPoint(brain.transform.position, true, true));
        peopleInFocus.Add(brain);
        if (includeHumanHeads) {
            points.Add(new CameraTargetPoint(brain.head.position, true, true));
        }
        // includeHumanIdealsAlways adds the ideal point even when the brain has no ideal.
        if (includeHumanIdealsAlways || (includeHumanIdealsWhenOn && brain.imagines.hasIdeal)) {
            Vector3 idealPosition = brain.imagines.idealPosition + idealOffset;
            points.Add(new CameraTargetPoint(idealPosition, true, true));
        }
    }
}
