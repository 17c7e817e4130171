/*
 * Per-frame decision step for one Brain. It asks every state whether it wants to run, then flags
 * specific reaction states based on what Knows reports about the goose, getting wet and lost
 * items. It only proposes: BrainStates later picks among the flagged states by priority. Timers
 * kept between frames debounce repeated triggers. The public methods let other code request theft,
 * switch, honk and named reactions directly.
 */
using System;
using UnityEngine;


public class Decides {
	Brain brain;
	Knows knows;
	BrainStates states;
	
	/// <summary>
	/// Honks counted while the cooldown keeps running; reset when honkCoolDownDuration passes with
	/// no new honk.
	/// </summary>
	int honkCount;
	float honkCoolDown;
	int numberOfHonksForThreaten;

	bool wasUnknown;

	float previousTimeSince;

	float timeAtLastWet;

	float lastTimeGooseHadMyItem;

	float timeWatchingGooseInHeadCheck;

	float startledDistance = 3f;
	float honkCoolDownDuration = 3f;

	void SetNumberOfHonksForThreaten () {
		// The integer overload of Random.Range excludes the maximum, so this gives 6 or 7.
		numberOfHonksForThreaten = UnityEngine.Random.Range(6,8);
	}

	public Decides (Brain useThisBrain) {
		brain = useThisBrain;
		knows = brain.knows;
		states = brain.brainStates;

		honkCount = 0;

		SetNumberOfHonksForThreaten();
	}

	public void Update () {
		// This is the main list of things that a person can decide
		// Reaction states will check themselves 
		// (some reactions can be woken up in other ways as well)


		bool wasSearching = brain.brainStates.searchState.isDesired;

		// Flags are only ever set here; clearing them is left to SortPriorities through
		// IsStillDesired.
		foreach (IHumanState s in states.allStates) {
			if (s.CheckIfDesired()) {
				s.isDesired = true;
			}
		}
		
		KnowsGoose newClosestKnowsGoose = knows.closestKnowsGoose;
		

		// React if first gooseseen
		if (newClosestKnowsGoose.justHonked && (!newClosestKnowsGoose.isSeen) && newClosestKnowsGoose.assumedDistance < startledDistance && previousTimeSince < Time.time-3) {
			// Startled needs an unseen goose honking within 3 units while the last known position
			// is over 3 seconds old. For example, a last fix at time 10 and a honk at time 14
			// startles. A fix at time 12 only gives heard-noise, which is skipped if a search was
			// already desired before this frame's checks.
			states.reactionStartled.isDesired = true;
		} else if (newClosestKnowsGoose.justHonked && (!newClosestKnowsGoose.isSeen) && !wasSearching) {
			states.reactionHeardNoise.isDesired = true;
		}

		// Stored after the check, so the next frame compares against this frame's value.
		previousTimeSince = newClosestKnowsGoose.lastTimeIKnewGoosePosition;


		// React if just got wet
		if (knows.justGotWet && timeAtLastWet < Time.time-2) {
			// timeAtLastWet is refreshed every frame while brain.wet, so a wet reaction fires only
			// when the person gets wet more than 2 seconds after last being wet.
			if (brain.wettable.kindsOfWet.distressHumansFullBody) {
				states.reactionWetFullBody.isDesired = true;
			} else {
				states.reactionWet.isDesired = true;
			}
		}

		if (brain.wet) {
			timeAtLastWet = Time.time;
		}

		// React if goose gets possessive
		if (newClosestKnowsGoose.justHonked) {
			// Every honk restarts the 3 second window and adds one to the count.
			honkCoolDown = honkCoolDownDuration;
			honkCount = honkCount + 1;
		}
		if (honkCoolDown > 0) {
			honkCoolDown = honkCoolDown - Time.deltaTime;
			if (honkCoolDown < 0) { // cool down ended (wasn't told)
				honkCount = 0; // then forget it ever happened
			}
		}
		// A strict comparison, so with a threshold of 7, an eighth honk inside the window triggers
		// the threaten reaction. The threshold is then rolled again.
		if (honkCount > numberOfHonksForThreaten) {
			states.reactionThreaten.isDesired = true;
			SetNumberOfHonksForThreaten();
			honkCount = 0;
		}

		// React if ditzy and can't find goose
		if (!wasUnknown && knows.closestKnowsGoose.locationUnknown) {
			if (brain.logVerbose) {
				Debug.Log(brain+" just lost the goose", brain);
			}
			// was previously seen
			if (brain.currentState == states.searchState) {
				states.reactionCantFindGoose.isDesired = true;
			}
		}

		// Tracked so the can't-find reaction fires only on the frame the goose becomes unknown,
		// and only during a search.
		wasUnknown = knows.closestKnowsGoose.locationUnknown;

		if (knows.justLostItem != null) {
			states.reactionCantFindItem.isDesired = true;
			states.reactionCantFindItem.imagineThis = knows.justLostItem.prop.ideal;
		}

		// React if found whilst frisking
		if (brain.currentState == brain.brainStates.searchState && brain.knows.closestKnowsGoose.isSeen) {
			brain.brainStates.reactionFoundYou.isDesired = true;
		}

		if (brain.currentState == brain.brainStates.reactionCloseSurprise) {
			brain.brainStates.searchState.isDesired = false;
		}

		// The head check is dropped once the goose has been seen for over half a second without a
		// break; any frame without sight resets the timer.
		if (brain.currentState == brain.brainStates.reactionSittingHeadCheck) {
			if (brain.knows.closestKnowsGoose.isSeen) {
				timeWatchingGooseInHeadCheck = timeWatchingGooseInHeadCheck + Time.deltaTime;
				if (timeWatchingGooseInHeadCheck > 0.5) {
					brain.brainStates.reactionSittingHeadCheck.isDesired = false;
				}
			} else {
				timeWatchingGooseInHeadCheck = 0;
			}
		} else {
			timeWatchingGooseInHeadCheck = 0;
		}

		if (brain.currentState == brain.brainStates.reactionCantFindItem && brain.knows.mostRecentlyLostItem.isSeen) {
			brain.brainStates.reactionCantFindItem.isDesired = false;
		}


		// check if goose has my thing
		if (brain.knows.closestKnowsGooseWithMyItem != null) {
			// The timestamp is refreshed on every frame a goose holds the item, so the reaction
			// fires only after at least 4 seconds with no such goose. It starts at 0, so the first
			// trigger also needs Time.time above 4.
			if ((Time.time - lastTimeGooseHadMyItem) > 4) {
				brain.brainStates.reactionGooseHasMyItem.isDesired = true;
				brain.brainStates.reactionGooseHasMyItem.specificKnowsGoose = brain.knows.closestKnowsGooseWithMyItem;
				brain.brainStates.reactionGooseHasMyItem.imagineThis = brain.knows.closestKnowsGooseWithMyItem.hasThisItemOfMine.ideal;
			}

			lastTimeGooseHadMyItem = Time.time;
		}
	}



	public void ReactToHonk (HearAtDistance source) {
		// Honks matter here only while suspicious listening is the current state.
		if (brain.currentState == brain.brainStates.reactionSuspiciousListen) {
			if (brain.logVerbose) {
				Debug.Log(brain.folk+" heard honk, correct state", brain);
			}

			if ((source.transform.position-brain.head.position).sqrMagnitude < 4) { // within two units
				if (brain.logVerbose) {
					Debug.Log(brain.folk+" heard honk, close too", brain);
				}
				brain.brainStates.reactionCloseSurprise.isDesired = true;
			}
		}
	}

	/// <summary>
	/// Omitting customReaction passes a default-valued ReactionParts as the override.
	/// </summary>
	public void GetTheftShocked (KnowsProp knowsProp, ReactionSet.ReactionParts customReaction = new ReactionSet.ReactionParts()) {
		brain.brainStates.reactionTheftShock.isDesired = true;
		brain.brainStates.reactionTheftShock.imagineThis = knowsProp.ideal;
		brain.brainStates.reactionTheftShock.reactionOverride = customReaction;


	}


	public void GetTheftShocked (Prop prop, ReactionSet.ReactionParts customReaction = new ReactionSet.ReactionParts()) {
		KnowsProp knowsProp = brain.knows.GetKnowsProp(prop);
		GetTheftShocked(knowsProp, customReaction);
	}



	/// <summary>
	/// Flags no reaction now; it only records the theft on the person's knowledge of this prop.
	/// </summary>
	public void GetTheftShockedWhenNextSeen (Prop prop) {
		KnowsProp knowsProp = brain.knows.GetKnowsProp(prop);

		knowsProp.pickPocketing.RecordStolen();
	}

	public void BecomeAwareOfTheftShocked (Prop prop) {
		KnowsProp knowsProp = brain.knows.GetKnowsProp(prop);
		knowsProp.pickPocketing.BecomeAware();
	}

	/// <summary>
	/// Linear search; the first matching reaction is flagged and returned. If none match, it warns
	/// and returns null.
	/// </summary>
	public ReactionState RequestReaction (ReactionName reactionName) {
		foreach (ReactionState r in brain.allReactionStates) {
			if (r.reactionName == reactionName) {
				r.isDesired = true;
				return r;
			}
		}
		Debug.LogWarning("could not find reaction state matching the reaction name: "+reactionName, brain);
		return null;
	}

	public void GetSwitchShocked (PeckSwitch peckSwitch) {
		brain.brainStates.reactionSwitchShock.isDesired = true;
		brain.brainStates.reactionSwitchShock.imagineThis = peckSwitch.ideal;
		brain.brainStates.reactionSwitchShock.reactionOverride = peckSwitch.reactionOverride;

		// A switch inside this person's own hierarchy gets no stare target; clearing it keeps a
		// target from an earlier shock from being reused.
		if (!peckSwitch.transform.IsChildOf(brain.transform)) {
			brain.brainStates.reactionSwitchShock.shouldStareAtThis = peckSwitch.transform;
		} else {
			brain.brainStates.reactionSwitchShock.shouldStareAtThis = null;
		}
	}
}
