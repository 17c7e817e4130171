using UnityEngine;

using UnityEngine.Events;

[System.Serializable]
public class SecondaryImpactLimits
{
    public int numberOfInstances; //number of sounds that can exist
    public float coolDownTime; //time it takes to recover after playing a sound

    public bool logVerbose;
}

[System.Serializable]
public struct SecondaryImpactLimiter
{
    public bool logVerbose;

    public void Initialize()
    {
        limits = GameManager.instance.propSharedData.secondaryImpactLimits;
        // At least one slot, so IsAllowed can always read times[0] even when numberOfInstances is
        // zero.
        times = new float[Mathf.Max(limits.numberOfInstances, 1)];
    }

    float[] times;

    SecondaryImpactLimits limits;


    public bool IsAllowed()
    {
        //enforce the number of instances correctly
        // A limit of zero still keeps one slot, as Initialize does, so times[0] can be read.
        int slots = Mathf.Max(limits.numberOfInstances, 1);
        if (times.Length != slots)
        {
            // Rebuilds the slots if the shared limit changed after Initialize; this clears every
            // recorded time, so the next impacts are allowed.
            times = new float[slots];
        }

        int shortestIndex = 0;
        float shortestTime = times[0];

        for (int i = 0; i < times.Length; i++)
        {
            if (times[i] < shortestTime)
            {
                shortestIndex = i;
                shortestTime = times[i];
            }
        }

        // The oldest slot is the one freed soonest. Example: coolDownTime 0.5 and oldest play at
        // 2.0 allows a new sound only after 2.5, which then takes that slot.
        if (shortestTime + limits.coolDownTime < Time.time)
        {
            //no limit issue - allow the event
            times[shortestIndex] = Time.time;
            if (logVerbose || limits.logVerbose)
            {
                Debug.Log("secondary impact limiter: allowing impact");
            }
            return true;
        }
        else
        {
            //over 
            {
                if (logVerbose || limits.logVerbose)
                {
                    Debug.Log("secondary impact limiter: ignoring impact");
                }
                return false;
            }
        }
    }
}
