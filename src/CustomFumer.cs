/*
 * Turns a fuming job on only while its owner believes a prop is unavailable and, if a switch is
 * linked, while the owner's assumed state of that switch is one of fumeableStates. Start resolves
 * the references, the first Update looks up the owner's knowledge of the prop and switch, and
 * every Update writes the result to the job's enabled flag.
 */
using UnityEngine;

public class CustomFumer : MonoBehaviour
{
    [Header("Required References")]
    public PropReference prop;
    public JobReference fumeJob;

    [Header("Optional Switch")]
    public SwitchReference switchReference;
    public int[] fumeableStates;

    KnowsProp knowsProp;
    KnowsSwitch knowsSwitch;

    /// <summary>
    /// Initialize needs fumeJob.job, which Start resolves, and Update only runs after Start, so the
    /// lookup waits for the first Update.
    /// </summary>
    bool initialized;
    bool wasUnavailable;

    [Header("Debug")]
    public bool logVerbose;

    void Start()
    {
        prop.Initialize();
        fumeJob.Initialize();
        switchReference.Initialize();
    }

    void Initialize()
    {
        var brain = GameCollections.GetFolk(fumeJob.job.owner);

        knowsProp = brain.knows.GetKnowsProp(prop.prop);
        knowsSwitch = brain.knows.GetKnowsSwitch(switchReference.peckSwitch);

        initialized = true;
    }

    bool ArrayContains(int[] array, int value)
    {
        foreach (var item in array)
        {
            if (item == value)
            {
                return true;
            }
        }

        return false;
    }

    void Update()
    {
        if (!initialized)
        {
            Initialize();
        }

        bool shouldFuming = true;

        if (logVerbose)
        {
            Debug.Log($"{this} unavailable: {knowsProp.unavailable}");

            if (knowsSwitch != null)
            {
                Debug.Log($"{this} assumed state: {knowsSwitch.assumedState} fumable? {ArrayContains(fumeableStates, knowsSwitch.assumedState)}");
            }
        }

        // Example: the prop is unavailable, fumeableStates is {1, 2} and the assumed state is 3,
        // so the job is disabled.
        if (!knowsProp.unavailable)
        {
            shouldFuming = false;
        }
        else if (knowsSwitch != null && !ArrayContains(fumeableStates, knowsSwitch.assumedState))
        {
            shouldFuming = false;
        }

        fumeJob.job.enabled = shouldFuming;
    }


}
