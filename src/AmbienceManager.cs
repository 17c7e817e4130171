/*
 * Blends one looping FMOD ambience event across gameplay areas by how close the camera is to each
 * area. Sample points register into per-area buckets, built lazily from the areaParameters table,
 * and ambience volumes switch areas active or inactive through the static helpers. Each Update
 * measures the camera's distance to the closest sample of every active area and sums those
 * distances. It then gives each area a strength equal to its share of that total and writes it to
 * the area's event parameter. The event instance is created unstarted in Start and is started only
 * at the end of the first Update, after parameters are written.
 */
using System.Collections.Generic;
using UnityEngine;

using FMODUnity;

/// <summary>
/// Holds one area's sample points, whether the area is active, and the strength and distance that
/// the manager's Update computes for it.
/// </summary>
public class AmbienceArea
{
    public List<AmbienceSample> samples;

    public bool active;

    public float strength;
    public float distanceToClosestSample;

    public string parameterName;

    public AmbienceArea(string parameterName)
    {
        samples = new List<AmbienceSample>();
        this.parameterName = parameterName;
    }

    /// <summary>
    /// The squared distance to the chosen sample comes back through sqrDistance; the caller takes
    /// its square root.
    /// </summary>
    public AmbienceSample GetClosestSample(Vector3 position, out float sqrDistance)
    {
        return (Closest.GetClosest(samples, position, out sqrDistance));
    }
}

[System.Serializable]
public class AmbienceManager : MonoBehaviour
{
    public static string parameter = "amb_distance";

    /// <summary>
    /// Only areas listed here get a bucket in Initialize, so any area passed to AddSample or
    /// SetArea must appear in this table or the dictionary lookup throws.
    /// </summary>
    public static Dictionary<GoalListArea, string> areaParameters = new Dictionary<GoalListArea, string>
    {
        { GoalListArea.Intro, "distance_intro" },
        { GoalListArea.Garden, "distance_garden" },
        { GoalListArea.Shops, "distance_shop" },
        { GoalListArea.Backyards, "distance_backyard" },
        { GoalListArea.Pub, "distance_pub" },
    };

    /// <summary>
    /// Resolved through GameManager on every access rather than cached here.
    /// </summary>
    public static AmbienceManager instance
    {
        get {
            return (GameManager.instance.ambienceManager);
        }
    }
    
    public static void AddSample(AmbienceSample sample)
    {
        // Builds the buckets on demand, so samples can register whether or not the manager's Start
        // has already run.
        if (instance.areas == null) {
            instance.Initialize();
        }
        instance.areas[(int)sample.area].samples.Add(sample);
    }

    public static void SetArea(GoalListArea area, bool value) {
        instance.areas[(int)area].active = value;
    }



    /// <summary>
    /// Keyed by the GoalListArea value cast to int.
    /// </summary>
    public Dictionary<int, AmbienceArea> areas;


    [EventRef]
    public string eventName;
    public FMOD.Studio.EventInstance eventInstance;

    public bool logVerbose;

    void Initialize()
    {
        areas = new Dictionary<int, AmbienceArea>();
        foreach (GoalListArea area in System.Enum.GetValues(typeof(GoalListArea)))
        {
            string areaParameter;
            if (areaParameters.TryGetValue(area, out areaParameter))
            {
                areas.Add((int)area, new AmbienceArea(areaParameter));
            }
        }
    }

    void Update()
    {
        //how to decide which we're closest to?
        float totalDistance = 0;
        //first, measure everyones' distance
        Vector3 cameraPosition = GameManager.instance.cameraManager.transform.position;
        foreach (var pair in areas)
        {
            var area = pair.Value;

            if (area.active)
            {
                float sampleSqrDistance;
                var closestSample = area.GetClosestSample(cameraPosition, out sampleSqrDistance);

                float sampleDistance = Mathf.Sqrt(sampleSqrDistance);

                area.distanceToClosestSample = sampleDistance;

                totalDistance += sampleDistance;
            }
        }

        //now calculate the strengths

        foreach (var pair in areas)
        {
            var area = pair.Value;

            if (area.active)
            {
                // Forces strength to 1 when this area holds the whole total, for example when it
                // is the only active area, because the formula below would give 0. With two active
                // areas at distances 2 and 6 the total is 8, so strengths are 6/8 = 0.75 and 2/8 =
                // 0.25, and the nearer area is louder.
                if (totalDistance == area.distanceToClosestSample)
                {
                    area.strength = 1f;
                }
                else
                {
                    area.strength = (totalDistance - area.distanceToClosestSample) / totalDistance;
                }

                // Every area in the dictionary gets its parameter written each frame; inactive
                // ones receive 0.
                eventInstance.setParameterValue(area.parameterName, area.strength);

                if (logVerbose)
                {
                    Debug.Log(area.samples[0].area + " ambience has strength: " + area.strength);
                }

                
            }
            else
            {
                eventInstance.setParameterValue(area.parameterName, 0);
            }
        }

        // Starting only after the first pass means the event begins with the computed parameters
        // already set.
        if (!isStarted)
        {
            eventInstance.start();
            isStarted = true;
        }
    }
    bool isStarted;



    void Start()
    {
        if(instance.areas == null)
        {
            //not sure why it doesn't get initialized properly
            instance.Initialize();
        }


        // Passing false creates the instance without starting it, leaving the start to Update.
        eventInstance = AudioManager.BeginEvent(eventName, GameManager.instance.cameraManager.transform, false);
    }
    

    void OnDisable()
    {
        AudioManager.EndEvent(eventInstance);
    }

    AmbienceArea GetArea(GoalListArea area)
    {
        return (areas[(int)area]);
    }
}
