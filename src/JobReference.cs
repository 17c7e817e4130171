/*
 * Resolves a Job from a direct scene link or, failing that, from a registered name; with neither,
 * Initialize leaves job unchanged.
 */
using UnityEngine;

[System.Serializable]
public class JobReference
{
    [ManagedReferenceName] public string referenceName;
    public Job directReference;
    [HideInInspector]
    public Job job;

    public void Initialize()
    {
        // initialized using in-scene reference
        if (directReference != null)
        {
            job = directReference;
            return;
        }

        // initialized using serialized string
        if (referenceName != null && referenceName.Length > 0)
        {
            job = GameCollections.GetRegisteredObject<Job>(referenceName);
        }
    }

}
