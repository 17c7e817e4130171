/*
 * Makes a folk repair a broken vase once both fragments are back where they belong. Initialize
 * gives each fragment a home, declares both lost to the folk and registers a low-priority task.
 * Each Update recomputes shouldRepair, which is true only while the first fragment is active and
 * both fragments are believed at home, and DoTask runs the repair job.
 */
using UnityEngine;

public class VaseRepairTask : MonoBehaviour, ICustomTask
{
	public FolkReference person;
	bool initialized;
	public PropReference vaseFragment1;
	public PropReference vaseFragment2;
	public PropHomeReference fragmentHome1;
	public PropHomeReference fragmentHome2;
	KnowsProp vaseFragment1KnowsProp;
	KnowsProp vaseFragment2KnowsProp;
	public JobReference repairJob;
	bool shouldRepair;
	[HideInInspector]
	public int priority { get; set; }

	void Start()
	{
		person.Initialize();
		vaseFragment1.Initialize();
		vaseFragment2.Initialize();
		fragmentHome1.Initialize();
		fragmentHome2.Initialize();
		repairJob.Initialize();
	}
	void Initialize()
	{
		vaseFragment1KnowsProp = person.brain.knows.GetKnowsProp(vaseFragment1.prop);
		vaseFragment2KnowsProp = person.brain.knows.GetKnowsProp(vaseFragment2.prop);
		if (vaseFragment1KnowsProp == null || vaseFragment2KnowsProp == null)
		{
			// Initialization stays incomplete if either KnowsProp is missing, and it is retried on
			// the next Update or IsDesired call.
			return;
		}
		vaseFragment1KnowsProp.ChangeHome(fragmentHome1.propHome);
		vaseFragment2KnowsProp.ChangeHome(fragmentHome2.propHome);
		//make them think that the parts have been lost
		vaseFragment1KnowsProp.DeclareLost(true);
		vaseFragment2KnowsProp.DeclareLost(true);
		TaskState.AddTask(person.brain, this, TaskState.TaskPriority.Low);
		initialized = true;

	}
	public void Exit(Brain brain)
	{
	}
	void Update()
	{
		if (!initialized)
		{
			Initialize();
		}
		if (!initialized)
		{
			return;
		}
		// Cleared first so that a disabled fragment, or one not believed at home, withdraws the
		// task.
		shouldRepair = false;
		if (!vaseFragment1.prop.isActiveAndEnabled)
		{
			return; //already repaired
		}
		if (vaseFragment1KnowsProp.positionState == KnowsProp.PositionState.AtHome &&
			vaseFragment2KnowsProp.positionState == KnowsProp.PositionState.AtHome)
		{
			shouldRepair = true;
		}
	}
	public bool IsDesired(Brain brain)
	{
		if (!initialized)
		{
			Initialize();
		}
		return shouldRepair;
	}

	public void DoTask(Brain brain, out FollowThroughState followThroughState)
	{
		brain.does.DoPropJob(repairJob.job, out followThroughState);
	}
}
