/*
 * Places one stamp beside each stamped goal's line in a goal list text. AddGoal and Clear edit the
 * goal list. Refresh, which also runs on enable, grows a pool of stamp objects to match, hides the
 * extras, and moves each visible stamp to the line where its goal's pop-up string appears. Each
 * stamp gets a rotation and offset seeded from the goal, so it lands the same way on every
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;

public class GoalStamper : MonoBehaviour {
	public GameObject stampPrefab;
	public TMP_Text textField;
	[Header("positioning")]
	public float yStart = 0;
	public float yGap;

	public float rotationRange;
	public Vector3 offsetRange;
	public Vector3 rotationAxis;
	public int randomSeed;

	[Header("debug")]
	public bool logVerbose = false;
	public bool forceLoadAllStamps = false;
	private List<Goal> stampedGoals;
	private List<GameObject> stampObjects;
	private bool initialized = false;

	/// <summary>
	/// Creates the lists lazily, so AddGoal, Clear and Refresh work in any order, even before
	/// OnEnable.
	/// </summary>
	public void Initialize() {
		if(!initialized) {
			if(stampedGoals == null) {
				stampedGoals = new List<Goal>();
				stampObjects = new List<GameObject>();
			}
			initialized = true;
		}
	}

	public void AddGoal(Goal goal) {
		Initialize();
		if(!stampedGoals.Contains(goal)) {
			stampedGoals.Add(goal);
			if(logVerbose) {
				Debug.Log(this + "adding stammped goal" + goal.goalInfo.goalName);
			}
		}
	}

	public void Clear() {
		Initialize();
		// Only the goal list is emptied, and the stamp objects stay pooled until the next Refresh
		// hides them.
		stampedGoals.Clear();
	}

	public Vector3 GetPosition(int lineNumber) {
		return Vector3.zero;
	}

	public void OnEnable() {
		Refresh();
	}

	public void Refresh() {
		Initialize();
		// The pool only grows, and no stamp object is ever destroyed.
		while(stampObjects.Count < stampedGoals.Count) {
			GameObject newStamp = Instantiate(stampPrefab, transform);
			stampObjects.Add(newStamp);
		}

		if(logVerbose) {
			Debug.Log(this + " on enable. I have " + stampedGoals.Count + " stamped goals");
		}
		for(int i = 0; i < stampObjects.Count; i++) {
			stampObjects[i].SetActive(i < stampedGoals.Count);
		}
		
		for(int i = 0; i < stampedGoals.Count; i++) {
			Goal goal = stampedGoals[i];
			GameObject stampObj = stampObjects[i];
			int textLineNumber = NewItemStar.GetLineNumber(goal.popUpString, textField);

			// Saves the global Random state and restores it after seeding, so other users of
			// Random see no change.
			Random.State oldState = Random.state;
			Random.InitState(goal.goalInfo.goalName.GetHashCode() + randomSeed + textLineNumber);

			float rotation = Random.Range(-rotationRange, rotationRange);
			// With integer arguments Random.Range excludes the maximum, so this multiplier is -1
			// or 0.
			Vector3 offset = Random.Range(-1, 1) * offsetRange;
			Random.state = oldState;

			float yMove = yGap * textLineNumber;
			Vector3 textRequestedPosition = new Vector3(0, yMove, 0);

			stampObj.transform.localPosition = stampPrefab.transform.localPosition + textRequestedPosition + offset;

			Quaternion toLocal = Quaternion.AngleAxis(rotation, rotationAxis);
			stampObj.transform.localRotation = stampPrefab.transform.localRotation * toLocal;

			if(logVerbose) {
				Debug.Log("stamped goal" + goal.goalInfo.goalName + " " + textLineNumber);
			}
		}
	}
}
