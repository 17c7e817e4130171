/*
 * Asks the navigation agent of a person to plan a path to a job's position and passes or fails
 * depending on whether a complete path exists, reusing one NavMeshPath between calls.
 */
using UnityEngine;
using UnityEngine.AI;

public class SwitchConditionCanPath : MonoBehaviour, ISwitchCondition
{
	public enum ConditionType { MustBeAbleToPath, MustNotBeAbleToPath }


	public ConditionType conditionType;
	public FolkReference who;
	public JobReference to;

	[Header( "debug" )]
	public bool logVerbose;
	NavMeshPath path;

	void Start()
	{
		who.Initialize();
		to.Initialize();
	}

	/// <summary>
	/// The path object is allocated once here.
	/// </summary>
	public void Awake()
	{
		path = new NavMeshPath();
	}
	public bool IsConditionMet( SwitchUser switchUser )
	{
		// A disabled agent counts as unable to path.
		if ( ! who.brain.agent.isActiveAndEnabled )
		{
			Debug.Log( "" + this + " can't path because agent disabled" );
			return conditionType == ConditionType.MustNotBeAbleToPath;
		}

		NavMeshQueryFilter filter = new NavMeshQueryFilter()
		{
			agentTypeID = who.brain.agent.agentTypeID,
			areaMask = who.brain.agent.areaMask
		};

		who.brain.agent.CalculatePath( to.job.transform.position, path );

		// Partial or invalid paths count as no path.
		bool canPath = path.status == NavMeshPathStatus.PathComplete;

		if ( logVerbose )
		{
			Debug.Log( "" + this + " can path? " + canPath.ToString() );
		}

		if ( conditionType == ConditionType.MustBeAbleToPath )
		{
			return canPath;
		}

		return !canPath;
	}
}
