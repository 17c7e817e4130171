/*
 * Holds scene-wide lists and lookup dictionaries that other components fill in, reached through a
 * static Instance that falls back to a scene search. Awake sets the instance and creates the
 * collections empty. Start then calls PreStart on each home, sorts the teleport points by their
 * order, and gives each brain its own update frame index. GetFolk and GetRegisteredObject read the
 * two registries and return null or default, not an exception, when an entry is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCollections : MonoBehaviour {
    public static GameCollections Instance {
        get {
            // Before Awake has assigned the field, the getter searches the scene. If nothing is
            // found it logs an error and returns null.
            if (__Instance == null) __Instance = FindObjectOfType<GameCollections>();
            if (__Instance == null) Debug.LogError("Need to add an instance to scene.");
            return GameCollections.__Instance;
        }
    }

    void Awake() {
        __Instance = this;
        allBeakHandles = new List<BeakHandle>();
        allPeckSwitches = new List<PeckSwitch>();
        allBeakablePeckSwitches = new List<PeckSwitch>();
        allOtherHomes = new List<PropHome>();
        allBrains = new List<Brain>();
        allProps = new List<Prop>();
        allPropJobs = new List<Job>();
        allHidingPlaces = new List<HidingPlace>();
        allGoosePoses = new List<GoosePose>();
        allGooseIdleLookTargets = new List<GooseIdleLookTarget>();
        gooseSpawns = new Dictionary<GoalListArea, GooseSpawn>();

        folkRegistry = new Dictionary<Folk, Brain>();
        objectRegistry = new Dictionary<string, GameObject>();
    }

    [HideInInspector] public List<BeakHandle> allBeakHandles;
    [HideInInspector] public List<PeckSwitch> allPeckSwitches;
    public List<PeckSwitch> allBeakablePeckSwitches;
    [HideInInspector] public List<PropHome> allOtherHomes;
    [HideInInspector] public List<Prop> allProps;
    [HideInInspector] public List<Job> allPropJobs;
    [HideInInspector] public List<Destination> allDestinations;
    [HideInInspector] public List<Brain> allBrains;
    [HideInInspector] public List<TeleportPoint> allTeleportPoints;
    [HideInInspector] public List<HidingPlace> allHidingPlaces;
    [HideInInspector] public List<GoosePose> allGoosePoses;
    [HideInInspector] public List<GooseIdleLookTarget> allGooseIdleLookTargets;
    [HideInInspector] public Dictionary<Folk, Brain> folkRegistry;
    [HideInInspector] public Dictionary<string, GameObject> objectRegistry;
    public Dictionary<GoalListArea,GooseSpawn> gooseSpawns;
    static GameCollections __Instance;

    public static Brain GetFolk(Folk folk) {
        Brain brainInRegistry;
        // TryGetValue leaves brainInRegistry null for a folk that was never registered, so a
        // missing entry yields null.
        Instance.folkRegistry.TryGetValue(folk, out brainInRegistry);
        return brainInRegistry;
    }

    public static T GetRegisteredObject<T>(string registeredName) {
        if (string.IsNullOrEmpty(registeredName)) {
            Debug.LogWarning("can't get regestered objected for string that is null or empty");
            return default(T);
        }

        GameObject o;
        Instance.objectRegistry.TryGetValue(registeredName, out o);
        // This catches both a missing key and a registered object that has since been destroyed,
        // because Unity's null check treats destroyed objects as null.
        if (o == null) {
            Debug.LogWarning("failed to find registered object: " + registeredName);
            return default(T);
        }

        // Only components on the registered object itself are searched. A missing component is
        // logged, but the empty result is still returned.
        T obj = o.GetComponent<T>();
        if (obj == null) {
            Debug.LogWarning("registered object: " +  o + " has no component of the type: " + typeof(T));
        }
        return obj;
    }

    void Start() {
        foreach (PropHome pr in allOtherHomes) {
            pr.PreStart();
        }
        allTeleportPoints.Sort(
          delegate(TeleportPoint teleport1, TeleportPoint teleport2) {
              return teleport1.order.CompareTo(teleport2.order);
          }
        );

        // Each brain gets the next index in list order, so three brains get 0, 1 and 2.
        int frame = 0;
        foreach (Brain b in allBrains) {
            b.myUpdateFrame = frame;
            frame += 1;
        }
    }
}
