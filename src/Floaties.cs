/*
 * Makes a rigidbody float while it is inside one or more FloatieZone volumes. Start builds a set
 * of sample points (eight CustomFloatPoint children if present, otherwise the corners of mesh or
 * collider bounds snapped onto the body's colliders) and disables the component unless a zone was
 * already registered through SetInFloatieZone. Each FixedUpdate tests every point against a
 * wave-shaped water level taken from the registered zones, pushes submerged points upward, applies
 * each zone's currents, caps rising speed and swaps drag. Bodies far from the camera centre are
 * skipped, and on coming back into range they are lifted to the surface first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Floaties : MonoBehaviour
{
    /// <summary>
    /// Multiplies the upward velocity change of each submerged point; 2 doubles the lift.
    /// </summary>
    public float floatScalar = 1f;
    /// <summary>
    /// Scales only the wave amplitude; the fixed 0.02 shift in WaterLevelAtPoint is not scaled, so
    /// 0 gives flat water at the zone level plus 0.06.
    /// </summary>
    public float waveScalar = 1f;

    /// <summary>
    /// Sample points in this object's local space, filled by SetFloatiesPositions; stays null when
    /// custom float points are used or no bounds source is found.
    /// </summary>
    private Vector3[] localSamples;

    const float upImpulse = 0.4f;
    const float waterDrag = 1f;
    const float waterAngularDrag = 1f;
    const float waterLevelOffset = 0.08f;

    /// <summary>
    /// Lets the lazy getter below build the list on first use, which can come before Start when a
    /// zone registers this body early.
    /// </summary>
    bool floatieZoneListCreated;


    List<FloatieZone> _currentFloatieZones;
    List<FloatieZone> currentFloatieZones
    {
        get
        {
            if(floatieZoneListCreated == false)
            {
                _currentFloatieZones = new List<FloatieZone>();
                floatieZoneListCreated = true;
            }

            return _currentFloatieZones;
        }
    }

    Rigidbody rb;
    /// <summary>
    /// Rigidbodies shifted by the same offset when Refloat lifts this body; null means none.
    /// </summary>
    [HideInInspector] public Rigidbody[] siblings;
    /// <summary>
    /// Captured in Start and restored by SetDrag when no point is in water.
    /// </summary>
    float originalDrag;
    float originalAngularDrag;

    float longestCornerFromOrigin;
    /// <summary>
    /// Remembers which drag is applied so SetDrag writes to the rigidbody only on a change.
    /// </summary>
    bool currentlyInWaterDragMode = false;

    /// <summary>
    /// When set, FixedUpdate reads the live world positions of floatPoints each step instead of
    /// localSamples.
    /// </summary>
    bool useCustomFloatPoints;
    CustomFloatPoint[] floatPoints;

    /// <summary>
    /// Set by SetInFloatieZone and read by Start to decide whether the component stays enabled.
    /// </summary>
    bool enteredFloatieZoneOnce;

    /// <summary>
    /// True after a physics step in which at least one point was under the surface; cleared when
    /// kinematic, distant or out of every zone.
    /// </summary>
    public bool floating;

    public bool logVerbose;

    private void Start()
    {
        // Needs a Rigidbody on this object; drag must be saved before any zone can switch it to
        // water drag.
        rb = GetComponent<Rigidbody>();
        SetFloatiesPositions();
        originalDrag = rb.drag;
        originalAngularDrag = rb.angularDrag;

        // Without an earlier zone registration the component sleeps until SetInFloatieZone turns
        // it on.
        if (enteredFloatieZoneOnce == false)
        {
            enabled = false;
        }
        else
        {
            Debug.LogWarning($"{this} pay attention to this object, it starts in a float zone");
        }
    }

    /// <summary>
    /// Picks the sample source in priority order: exactly eight CustomFloatPoint children, then
    /// combined bounds of all child meshes including inactive ones, then combined bounds of child
    /// colliders; with none the component turns itself off. Bounds corners are then snapped onto
    /// the nearest collider surface.
    /// </summary>
    public void SetFloatiesPositions()
    {
        Bounds bounds;

        CustomFloatPoint[] customFloatPoints = GetComponentsInChildren<CustomFloatPoint>();

        // Any other count, including more than eight, falls through to bounds sampling.
        if (customFloatPoints.Length == 8)
        {
            useCustomFloatPoints = true;
            floatPoints = customFloatPoints;
            return;
        }

        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>(true);

        if (meshFilters.Length > 0)
        {
            bounds = GetBoundsFromMeshFilters(meshFilters);
        } else {
            Collider[] colliders = GetComponentsInChildren<Collider>(true);

            if (colliders.Length > 0)
            {
                bounds = GetBoundsFromColliders(colliders);
            } else {
                Debug.Log($"no way to get bounds filter for {gameObject} turning floaties off");
                enabled = false;
                return;
            }

        }

        //From the 8 corners of the mesh filter, find the 8 samples on the surface of the mesh collider of the shovel
        localSamples       = new Vector3[] {MeshSpaceToLocalSpace(new Vector3(bounds.min.x, bounds.min.y, bounds.min.z)), 
                                            MeshSpaceToLocalSpace(new Vector3(bounds.min.x, bounds.min.y, bounds.max.z)), 
                                            MeshSpaceToLocalSpace(new Vector3(bounds.min.x, bounds.max.y, bounds.min.z)), 
                                            MeshSpaceToLocalSpace(new Vector3(bounds.min.x, bounds.max.y, bounds.max.z)), 
                                            MeshSpaceToLocalSpace(new Vector3(bounds.max.x, bounds.min.y, bounds.min.z)), 
                                            MeshSpaceToLocalSpace(new Vector3(bounds.max.x, bounds.min.y, bounds.max.z)), 
                                            MeshSpaceToLocalSpace(new Vector3(bounds.max.x, bounds.max.y, bounds.min.z)), 
                                            MeshSpaceToLocalSpace(new Vector3(bounds.max.x, bounds.max.y, bounds.max.z))}; // The eight corners of the bounding mesh
        // Overwrites localSamples in place with the snapped positions.
        ColliderSamplesPass(localSamples);
    }

    /// <summary>
    /// Returns the closest point on the nearest qualifying collider at its current pose; wheel
    /// colliders, disabled colliders and triggers are skipped. If none qualifies, the input point
    /// comes back unchanged, and a point already inside a collider stays where it is.
    /// </summary>
    private Vector3 SampleColliders(Vector3 point, Collider[] colliders, bool log)
    {
        Vector3 closest = point;
        float distance = float.PositiveInfinity;

        foreach (Collider collider in colliders)
        {
            if (collider.GetType() == typeof(WheelCollider)) continue;
            if (!collider.enabled || collider.isTrigger) continue;
                    
            Vector3 tempEffectPoint = Physics.ClosestPoint(
                point, 
                collider, 
                collider.transform.position, 
                collider.transform.rotation
            );

            float tempEffectDistance = (tempEffectPoint - point).magnitude;
            if (log)
            {
                Debug.Log($"{point} on the new collider is : {tempEffectPoint} and the distance is {tempEffectDistance}");
            }
            // Strict comparison keeps the first collider on ties.
            if (tempEffectDistance < distance) {
                closest = tempEffectPoint;
                distance = tempEffectDistance;
            }
        }
        return closest;
    }

    void ColliderSamplesPass(Vector3[] points)
    {
        bool log = false;
     
        // Unlike the bounds search, this skips colliders on inactive objects; disabled ones are
        // filtered later in SampleColliders.
        Collider[] colliders = GetComponentsInChildren<Collider>();
        if (log)
        {
            Debug.Log($"shovel collider count: {colliders.Length}");
        }

        for (int i = 0; i < points.Length; i++)
        {
            // Snapping runs in world space so ClosestPoint sees each collider's own transform,
            // then the result is brought back to local space.
            Vector3 position = transform.TransformPoint(points[i]);
            Vector3 sample = SampleColliders(position, colliders, log);
            if (log)
            {
                Debug.Log($"world pos: {position} collider pos: {sample}");
            }
            //offset the floaties so they are at the collider layer
            points[i] = transform.InverseTransformPoint(sample);

        }
    }

    private float GetLongestCornerFromOrigin(List<Vector3> corners)
    {
        float longest = 0;

        foreach (Vector3 corner in corners)
        {
            if (corner.magnitude > longest)
            {
                longest = corner.magnitude;
            }
        }

        return longest;
    }

    /// <summary>
    /// Returns a mesh's bounds in this object's local space; a mesh on this object already is,
    /// while a child's corners are carried through both transforms.
    /// </summary>
    private Bounds GetMeshBoundsAtCorrectRotation(MeshFilter meshFilter)
    {
        Bounds idealBounds = meshFilter.mesh.bounds;

        if (meshFilter.gameObject == gameObject)
        {
            return idealBounds;
        }

        // Carries the eight mesh corners into this object's local space and encloses them, so the
        // child's position, rotation and scale are all taken into account.
        Vector3 min = idealBounds.min;
        Vector3 max = idealBounds.max;
        // Starting from a zero-size box at the transformed centre makes the result exactly the box
        // around the eight transformed corners.
        Bounds rotatedBounds = new Bounds(transform.InverseTransformPoint(meshFilter.transform.TransformPoint(idealBounds.center)), Vector3.zero);
        for (int i = 0; i < 8; i++)
        {
            // Bits 0, 1 and 2 of i choose max over min for x, y and z, so i = 5 (binary 101) gives
            // (max.x, min.y, max.z) and the loop covers all eight corners.
            Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            rotatedBounds.Encapsulate(transform.InverseTransformPoint(meshFilter.transform.TransformPoint(corner)));
        }

        return rotatedBounds;
    }

    private Bounds GetBoundsFromMeshFilters(MeshFilter[] meshFilters)
    {
        // Index 0 is read before the loop, so callers must pass a non-empty array.
        Bounds boundsEncompassingMeshFilters = GetMeshBoundsAtCorrectRotation(meshFilters[0]);

        foreach(MeshFilter mF in meshFilters)
        {
            boundsEncompassingMeshFilters.Encapsulate(GetMeshBoundsAtCorrectRotation(mF));
        }

        return boundsEncompassingMeshFilters;
    }

    /// <summary>
    /// Builds bounds from the collider's own center and dimensions. A capsule takes its height on
    /// the axis set by direction (0 is X, 1 is Y, otherwise Z) and its radius on the other two; any
    /// other type yields a 0.1 cube at the origin.
    /// </summary>
    private Bounds GetBoundsFromCollider(Collider collider)
    {
        if (collider.GetType() == typeof(BoxCollider))
        {
            BoxCollider boxCollider = collider as BoxCollider;

            return new Bounds(boxCollider.center, boxCollider.size);
        }
        else if (collider.GetType() == typeof(CapsuleCollider))
        {
            CapsuleCollider capsuleCollider = collider as CapsuleCollider;
            
            Vector3 size;

            if (capsuleCollider.direction == 0)
            {
                size = new Vector3(capsuleCollider.height, capsuleCollider.radius, capsuleCollider.radius);
            }
            else if (capsuleCollider.direction == 1)
            {
                size = new Vector3(capsuleCollider.radius, capsuleCollider.height, capsuleCollider.radius);
            }
            else
            {
                size = new Vector3(capsuleCollider.radius, capsuleCollider.radius, capsuleCollider.height);
            }

            return new Bounds(capsuleCollider.center, size);
        } else {
            Debug.LogWarning("this type of collider can't be used for a floaties bounds, but i'll give it a shot (this is broken)");

            Bounds bounds = new Bounds(Vector3.zero, Vector3.one * .1f);

            Debug.Log($"the bounds i made up were {bounds}");
            return bounds;
        }
    }

    private Bounds GetBoundsFromColliders(Collider[] colliders)
    {
        // Index 0 is read before the loop, so at least one collider is required.
        Bounds boundsEncompassingColliders = GetBoundsFromCollider(colliders[0]);

        foreach(Collider c in colliders)
        {
            boundsEncompassingColliders.Encapsulate(GetBoundsFromCollider(c));
        }

        return boundsEncompassingColliders;
    }

    Vector3 MeshSpaceToLocalSpace(Vector3 meshPoint)
    {
        return meshPoint; //this is lacking a transform, but that is done in the loop.
    }

    /// <summary>
    /// Called only for gizmo colouring; the water table output is discarded.
    /// </summary>
    bool IsInWater(Vector3 worldPos)
    {
        float waterTable;
        return worldPos.y < WaterLevelAtPoint(worldPos, out waterTable);
    }

    /// <summary>
    /// Surface height at a point: the highest level among registered zones plus a travelling sine
    /// wave. With waveScalar 1 and a zone level of 0 it runs from 0.04 to 0.08 (sine times 0.02,
    /// minus 0.02, plus 0.08). With no zones the table stays negative infinity, so nothing is
    /// submerged.
    /// </summary>
    float WaterLevelAtPoint(Vector3 worldPos, out float waterTable)
    {
        waterTable = float.NegativeInfinity;

        float waveHeight = .02f;

        foreach (FloatieZone floatieZone in currentFloatieZones)
        {
            float waterLevel = floatieZone.GetWaterLevel(worldPos);

            waterTable = Mathf.Max(waterLevel, waterTable);
        }

        float scaledWaveHeight = waveHeight * waveScalar;

        // The phase mixes time with x and z, so separate points rise and fall out of step and the
        // body rocks.
        return Mathf.Sin(Time.timeSinceLevelLoad + (worldPos.z * 2) + (worldPos.x * 1.5f)) * scaledWaveHeight - waveHeight + waterTable + waterLevelOffset;
    }




    void SetDrag(bool anyInWater)
    {
        if (currentlyInWaterDragMode == anyInWater)
            return;

        currentlyInWaterDragMode = anyInWater;
    
        if (anyInWater)
        {
            rb.drag = waterDrag;
            rb.angularDrag = waterAngularDrag;
        } else {
            rb.drag = originalDrag;
            rb.angularDrag = originalAngularDrag;
        }
    }

    /// <summary>
    /// Handles one sample: below the surface it adds an upward velocity change at that point, which
    /// can also turn the body, and applies every registered zone's currents there.
    /// </summary>
    void UpdateFloatPoint(Vector3 worldPos, out bool inWater)
    {
        inWater = false;

        float waterTable;

        // The currents receive the water table.
        float waterLevel = WaterLevelAtPoint(worldPos, out waterTable);

        if (worldPos.y < waterLevel)
        {
            inWater = true;

            //impulse depending on distance under water
            float depth = waterLevel - worldPos.y;
            // Example: 0.5 under with floatScalar 1 gives 0.2 * 0.4 = 0.08 of velocity change from
            // this point; VelocityChange ignores mass.
            depth = Mathf.Min(.2f, depth); //cap off how much depth we use for the impulse
            rb.AddForceAtPosition(Vector3.up * (depth * upImpulse * floatScalar), worldPos, ForceMode.VelocityChange);

            //apply currents
            foreach (FloatieZone floatieZone in currentFloatieZones)
            {
                floatieZone.floatieZoneCurrents.ApplyForce(rb, worldPos, waterTable);
            }
        }
    }

    /// <summary>
    /// List.Add allows duplicates and Remove drops one match, so a zone added twice must be removed
    /// twice. Removal turns the component off first, and SetInAnyFloatieZone turns it back on while
    /// any zone remains.
    /// </summary>
    public void SetInFloatieZone(bool inFloatieZone, FloatieZone floatieZone)
    {
        if (inFloatieZone)
        {
            enteredFloatieZoneOnce = true;
            currentFloatieZones.Add(floatieZone);
        } else {
            currentFloatieZones.Remove(floatieZone);
            enabled = false;
            SetDrag(false); //Don't know if this is necessary
            floating = false; //don't know if this is necessary
        }

        SetInAnyFloatieZone(currentFloatieZones.Count > 0);
    }

    /// <summary>
    /// Leaving the last zone also restores dry drag and clears floating, since FixedUpdate no
    /// longer runs.
    /// </summary>
    void SetInAnyFloatieZone(bool inFloatieZone)
    {

        if (inFloatieZone)
        {
            enabled = true;
        } else {
            enabled = false;
            SetDrag(false); //Don't know if this is necessary
            floating = false; //don't know if this is necessary
        }
    }

    private bool isDistant;

    /// <summary>
    /// True beyond 18 units from CameraManager.currentCenter, compared as squared lengths (324).
    /// </summary>
    bool isNowDistant
    {
        get {
            Vector3 delta = CameraManager.currentCenter - transform.position;

            float threshold = 18f;
            
            return delta.sqrMagnitude > threshold*threshold;
        }
    }

    private void FixedUpdate()
    {
        //Only move the floaties when in view
        bool wasDistant = isDistant;
        isDistant = isNowDistant;

        // isDistant is updated before this early return, so the step that comes back into range
        // sees wasDistant.
        if (rb.isKinematic || isDistant)
            {
                floating = false;
                return;
            }

        // Coming back into range, the body is raised to the surface first if it sits below it.
        if (wasDistant)
        {
            Refloat();
        }

        bool inWater = false;

        if (useCustomFloatPoints)
        {
            foreach (var floatPoint in floatPoints)
            {
                bool pointInWater;
                UpdateFloatPoint(floatPoint.transform.position, out pointInWater);

                // One submerged point is enough to put the whole body in water mode.
                inWater |= pointInWater;
            }
        } else {
            foreach (var localSample in localSamples)
            {
                Vector3 worldPos = transform.TransformPoint(localSample);

                bool sampleInWater;
                UpdateFloatPoint(worldPos, out sampleInWater);

                inWater |= sampleInWater;
            }
        }

        if (inWater)
        {
            Vector3 velocity = rb.velocity;
            // Only upward speed above 2.6 is clamped, and only while in water; other velocity
            // components are untouched.
            float blubMaxVelocity = 2.6f;

            if (velocity.y > blubMaxVelocity)
            {
                velocity.y = blubMaxVelocity;
                rb.velocity = velocity;
            }
        }

        SetDrag(inWater);

        floating = inWater;
    }

    /// <summary>
    /// Moves the body up to the water level at its origin, never down, and shifts each sibling by
    /// the same offset so the group keeps its layout.
    /// </summary>
    private void Refloat()
    {
        Vector3 position = transform.position;
            
        float waterTable;

        float height = Mathf.Max(WaterLevelAtPoint(position, out waterTable), position.y); 


        Vector3 targetPos = new Vector3 (position.x, height, position.z);

        rb.MovePosition(targetPos);

        if (siblings != null)
        {
            Vector3 positionDelta = targetPos - position;

            foreach (Rigidbody sibling in siblings)
            {
                sibling.MovePosition(sibling.transform.position + positionDelta);
            }
        }
    }

    /// <summary>
    /// Grey when the component is off, blue under water, yellow above; nothing is drawn with custom
    /// float points because localSamples is then null.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (localSamples == null)
        {
            return;
        }
        foreach (var localSample in localSamples)
        {
            Vector3 worldPos = transform.TransformPoint(localSample);

            if (enabled == false)
            {
                Gizmos.color = Color.grey;
            } else if (IsInWater(worldPos))
            {
                Gizmos.color = Color.blue;
            } else {
                Gizmos.color = Color.yellow;
            }
            Gizmos.DrawSphere(worldPos, .025f);
            Gizmos.DrawLine(transform.position, worldPos);
        }
    }
}
