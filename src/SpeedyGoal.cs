/*
 * Runs a timed goal that is awarded once every listed sub-goal has been awarded before a timer
 * runs out. The constructor looks up the goals by name and subscribes to award, re-award and
 * times-up events. OnAnyGoalAwarded marks matching sub-goals and awards the main goal when none
 * remain. OnTimeUp stops further progress and unawards the sub-goals if the main goal was missed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpeedyGoal {
	public static string goalTooLate = "GOAL_TOOLATE";
	public static string goalMinutesLeft = "GOAL_<number>MINUTES";
	public static string numberTag = "<number>";
	public Goal goal;
	public bool timesUp;
	public static string timesUpEventName = "speedyGoalTimesUp";

	public class SpeedySubGoal {
		public Goal goal;
		public string subGoalName;
		public string awardEventName;
		public string unawardEventName;
		public bool isAwarded;

		public SpeedySubGoal(KeyValuePair<string, string> goalNameAndSubGoalName) {
			goal = GoalManager.GetGoalByName(goalNameAndSubGoalName.Key);
			subGoalName = goalNameAndSubGoalName.Value;
			// A sub-goal named bell fires awardSubGoal-bell and unawardSubGoal-bell.
			awardEventName = "awardSubGoal-" + subGoalName;
			unawardEventName = "unawardSubGoal-" + subGoalName;
		}

		public void SetAwarded() {
			isAwarded = true;
			SwitchEventManager.TriggerEvent(awardEventName);
		}

		public void SetUnawarded() {
			isAwarded = false;
			SwitchEventManager.TriggerEvent(unawardEventName);
		}
	}

	public List<SpeedySubGoal> subGoals;

	public SpeedyGoal(string goalName, KeyValuePair<string, string>[] subGoals) {
		goal = GoalManager.GetGoalByName(goalName);
		goal.getGoalTimingText += GetSpeedyGoalTimingText;

		this.subGoals = new List<SpeedySubGoal>();
		foreach(KeyValuePair<string, string> goalNameAndSubGoalName in subGoals) {
			this.subGoals.Add(new SpeedySubGoal(goalNameAndSubGoalName));
		}

		GoalManager.instance.onAward += OnAnyGoalAwarded;
		GoalManager.instance.onReaward += OnAnyGoalAwarded;
		SwitchEventManager.AddListener(timesUpEventName, OnTimeUp);
	}

	public void OnAnyGoalAwarded(Goal justAwardedGoal) {
		if(timesUp) {
			return;
		}
		//update any subgoal that corresponds to this one
		bool subGoalsNotAllAwarded = false;

		// Only an unawarded sub-goal other than the one just awarded sets the flag. With no
		// sub-goals at all, any award completes the main goal.
		foreach(SpeedySubGoal subGoal in subGoals) {
			if(subGoal.goal == justAwardedGoal) {
				subGoal.SetAwarded();
			} else if(!subGoal.isAwarded) {
				subGoalsNotAllAwarded = true;
			}
		}

		if(!subGoalsNotAllAwarded) {
			goal.AwardGoalDuringGame();
		}		
	}

	public string GetSpeedyGoalTimingText() {
		// With 150 seconds left this floors 2.5 to 2, giving GOAL_2MINUTES.
		int numMinutesLeft = (int)Mathf.Floor(GoalManager.instance.speedyGoalTimer.timeLeft / 60f);

		if(timesUp) {
			return goalTooLate;
		}
		
		return goalMinutesLeft.Replace(numberTag, numMinutesLeft.ToString());
	}

	public void OnTimeUp() {
		if(!goal.awarded) {
            foreach (SpeedySubGoal speedySubGoal in subGoals) {
                speedySubGoal.SetUnawarded();
            }
		}
		GoalManager.readyForStamps = false;
		timesUp = true;
	}
}
