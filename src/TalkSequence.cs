using UnityEngine;

/// <summary>
/// Drives two TalkTasks through stages selected by the SwitchSystem's state.
/// </summary>
public class TalkSequence : MonoBehaviour
{
    public enum Person { A, B }

    // required references
    public SwitchSystem switchSystem;

    // these are done on the script, not the butotn, as buttons do not have Start() or Awake() methods
    public bool initialized = false;
    public TalkTask talkTaskA;
    public TalkTask talkTaskB;

    public TalkStage[] stages;

    public void Initilialize()
    {
        switchSystem = GetComponent<SwitchSystem>();
        talkTaskA.Initialize(Person.A, this);
        talkTaskB.Initialize(Person.B, this);
        // TalkStage is a struct, so each loop item is a copy; JobReference is a class, so the
        // Initialize inside still reaches the stored references.
        foreach (var item in stages)
        {
            item.Initialize();
        }

        initialized = true;
    }

    /// <summary>
    /// Must stay within the stages array, or the lookup below throws.
    /// </summary>
    int currentState => switchSystem.currentState;

    public void Update()
    {
        if (!initialized)
        {
            Initilialize();
        }

        talkTaskA.Update();
        talkTaskB.Update();
    }

    public Job GetCurrentJob(Person person)
    {
        // Each call advances both tasks' ready timers.
        bool ready = talkTaskA.IsReady() && talkTaskB.IsReady();

        // main job is the interesting one, the interaction between the both of us
        // the not main just goes direct to the job, it's us waiting for each other
        if (person == Person.A)
        {
            return stages[currentState].personA.GetJob(ready);
        }
        else
        {
            return stages[currentState].personB.GetJob(ready);
        }
    }
}
