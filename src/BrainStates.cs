/*
 * Builds and owns one instance of every behaviour state for a single Brain, and picks which one
 * runs each frame. The constructor creates the states, tunes some reactions with flags and
 * punctuation, and lists them in allStates, whose order is the priority order. Update walks that
 * list and switches to the first state that is marked desired and still wants to run, then ticks
 * whichever state is current. Other code such as Decides raises isDesired on states. This class
 * clears the flag once a state no longer wants to run, and it routes every switch through SwapTo.
 */
using UnityEngine;


public class BrainStates {
	Brain brain;

	/// <summary>
	/// Priority list, highest first: SortPriorities takes the earliest desired entry, and a state
	/// left out of this array is never chosen by it.
	/// </summary>
	public IHumanState[] allStates;

	public ShooState shooState;
	public HerdState herdState;
	public DefendState defendState;
	public ChaseState chaseState;
	public IdleState idleState;
	public RunState runState;
	public ScaredState scaredState;
	public TidyState tidyState;
	public WatchState watchState;
	public SearchState searchState;
	public ItemSearchState itemSearchState;
	/// <summary>
	/// Same class as itemSearchState; only the minPriority set in the constructor tells the two
	/// apart.
	/// </summary>
	public ItemSearchState itemSearchImportantState;
	public SwitchState switchState;
	/// <summary>
	/// Second SwitchState instance whose minPriority is set to 3 in the constructor; it sits much
	/// higher in allStates than switchState.
	/// </summary>
	public SwitchState switchImportantState;
	public VisitState visitState;
	public PropJobState propJobState;
	public DoorState doorState;
	public CowardHideState cowardHideState;
	public AdoptPropState adoptPropState;
	public TidyImportantState tidyImportantState;
	public SitDownIdleState sitDownIdleState;
	public HonkSuspiciousState honkSuspiciousState;
	public DislodgeState dislodgeState;
	public GuardState guardState;
	public AnnoyingSwitchState annoyingSwitchState;
	public BackOffState backOffState;

	/// <summary>
	/// Five TaskState instances with no settings of their own; they differ only by where each sits
	/// in allStates.
	/// </summary>
	public TaskState taskStateUltimatePriority;
	public TaskState taskStateSuperPriority;
	public TaskState taskStateHighPriority;
	public TaskState taskStateLowPriority;
	public TaskState taskStateVeryLowPriority;

	public StandUpState standUpState;
	public TugOfWarState tugOfWarState;


	/// <summary>
	/// Every reaction is the same ReactionState class, told apart by its ReactionName and by the
	/// flags and punctuation the constructor sets.
	/// </summary>
	public ReactionState reactionTakenAback;
	public ReactionState reactionStartled;
	public ReactionState reactionWet;
	public ReactionState reactionWetFullBody;
	public ReactionState reactionThreaten;
	public ReactionState reactionCantFindGoose;
	public ReactionState reactionCantFindItem;
	public ReactionState reactionDustOff;

	public ReactionState reactionFoundYou;
	public ReactionState reactionPeering;
	public ReactionState reactionLockedOut;
	public ReactionState reactionJustGotScared;
	public ReactionState reactionPostScared;
	public ReactionState reactionHeardNoise;
	public ReactionState reactionInspectItem;
	public ReactionState reactionTheftShock;
	public ReactionState reactionSwitchShock;
	public ReactionState reactionTugOfWarOver;
	public ReactionState reactionSnatchFromGoose;
	public ReactionState reactionDisguiseSurprise;
	public ReactionState reactionCloseSurprise;
	public ReactionState reactionSuspiciousListen;
	public ReactionState reactionWhoops;
	public ReactionState reactionVaseSad;
	public ReactionState reactionGooseHasMyItem;
	public ReactionState reactionINeedToHerd;
	public ReactionState reactionSittingHeadCheck;
	public ReactionState reactionSittingDefend;
	public ReactionState reactionGooseInABox;
	public ReactionState reactionLostWhileHerding;
	public ReactionState reactionBecomePoseGrumpy;


	/// <summary>
	/// Exit runs while brain.currentState still points at the old state, then follow-through is
	/// cleared, so nothing queued for the old state carries into the new one. Requires a non-null
	/// currentState.
	/// </summary>
	void SwapTo (IHumanState newState) {
		if (brain.specificPerson.useVerboseLogging) {
			Debug.Log(brain+" is swapping from: "+brain.currentState+" to: "+newState);
		}

		brain.currentState.Exit();
		brain.followThrough.Clear();
		brain.currentState = newState;
		newState.Enter();
		
	}

	public BrainStates (Brain useThisBrain) {
		brain = useThisBrain;
		
		shooState = new ShooState(brain);
		herdState = new HerdState(brain);
		chaseState = new ChaseState(brain);
		idleState = new IdleState(brain);
		scaredState = new ScaredState(brain);
		tidyState = new TidyState(brain);
		watchState = new WatchState(brain);
		searchState = new SearchState(brain);
		cowardHideState = new CowardHideState(brain);
		itemSearchState = new ItemSearchState(brain);
		itemSearchImportantState = new ItemSearchState(brain);
		// Raises the floor so this instance only deals with props of high priority, unlike
		// itemSearchState, which keeps its default.
		itemSearchImportantState.minPriority = KnowsPropPriority.high;

		tugOfWarState = new TugOfWarState(brain);
		defendState = new DefendState(brain);
		switchState = new SwitchState(brain);
		switchImportantState = new SwitchState(brain);
		switchImportantState.minPriority = 3;
		annoyingSwitchState = new AnnoyingSwitchState(brain);
		honkSuspiciousState = new HonkSuspiciousState(brain);
		dislodgeState = new DislodgeState(brain);
		visitState = new VisitState(brain);
		propJobState = new PropJobState(brain);
		doorState = new DoorState(brain);
		adoptPropState = new AdoptPropState(brain);
		tidyImportantState = new TidyImportantState(brain);
		sitDownIdleState = new SitDownIdleState(brain);
		standUpState = new StandUpState(brain);

		taskStateUltimatePriority  = new TaskState(brain);
		taskStateSuperPriority  = new TaskState(brain);
		taskStateHighPriority  = new TaskState(brain);
		taskStateLowPriority  = new TaskState(brain);
		taskStateVeryLowPriority  = new TaskState(brain);

		guardState = new GuardState(brain);
		backOffState = new BackOffState(brain);

		reactionJustGotScared = new ReactionState (brain, ReactionName.ReactionJustGotScared);
		reactionPostScared = new ReactionState (brain, ReactionName.ReactionPostScared);
		reactionTakenAback = new ReactionState (brain, ReactionName.ReactionTakenAback);
		reactionWet = new ReactionState (brain, ReactionName.ReactionWet);
		reactionWetFullBody = new ReactionState(brain, ReactionName.ReactionWetFullBody);
		reactionDisguiseSurprise = new ReactionState (brain, ReactionName.ReactionDisguiseSurprise);
		reactionThreaten = new ReactionState (brain, ReactionName.ReactionThreaten);
		reactionStartled = new ReactionState(brain, ReactionName.ReactionStartled);
		reactionCantFindGoose = new ReactionState(brain, ReactionName.ReactionCantFindGoose);
		reactionCantFindItem = new ReactionState(brain, ReactionName.ReactionCantFindItem);
		reactionDustOff = new ReactionState(brain, ReactionName.ReactionDustOff);
		reactionFoundYou = new ReactionState(brain, ReactionName.ReactionFoundYou);
		reactionPeering = new ReactionState (brain, ReactionName.ReactionPeering);
		reactionLockedOut = new ReactionState (brain, ReactionName.ReactionLockedOut);
		reactionHeardNoise = new ReactionState(brain, ReactionName.ReactionHeardNoise);
		reactionInspectItem = new ReactionState(brain, ReactionName.ReactionInspectItem);
		reactionTheftShock = new ReactionState(brain, ReactionName.ReactionTheftShock);
		reactionSwitchShock = new ReactionState(brain, ReactionName.ReactionSwitchShock);
		reactionTugOfWarOver = new ReactionState(brain, ReactionName.ReactionTugOfWarOver);
		reactionSnatchFromGoose = new ReactionState(brain, ReactionName.ReactionSnatchFromGoose);
		reactionCloseSurprise = new ReactionState(brain, ReactionName.ReactionCloseSurprise);
		reactionSuspiciousListen = new ReactionState(brain, ReactionName.ReactionSuspiciousListen);
		reactionWhoops = new ReactionState(brain, ReactionName.ReactionWhoops);
		reactionVaseSad = new ReactionState(brain, ReactionName.ReactionVaseSad);
		reactionGooseHasMyItem = new ReactionState(brain, ReactionName.ReactionGooseHasMyItem);
		reactionINeedToHerd = new ReactionState (brain, ReactionName.ReactionINeedToHerd);
		reactionSittingHeadCheck = new ReactionState (brain, ReactionName.ReactionSittingHeadCheck);
		reactionSittingDefend = new ReactionState (brain, ReactionName.ReactionSittingDefend);
		reactionGooseInABox = new ReactionState (brain, ReactionName.ReactionGooseInABox);
		reactionLostWhileHerding = new ReactionState (brain, ReactionName.ReactionLostWhileHerding);
		reactionBecomePoseGrumpy = new ReactionState (brain, ReactionName.ReactionBecomePoseGrumpy);


		// Per-reaction behaviour flags; reactions not listed keep the defaults of ReactionState.
		reactionStartled.shouldDrop = true;
		reactionFoundYou.shouldLookAtGooseFirst = true;
		reactionFoundYou.shouldStareAtGoose = true;
		reactionThreaten.shouldLookAtGooseFirst = true;
		reactionThreaten.giveUpIfCantSeeGoose = true;
		reactionCantFindGoose.shouldLookAtGooseFirst = true;
		reactionTheftShock.shouldDrop = true;
		reactionDisguiseSurprise.shouldDrop = true;
		reactionCloseSurprise.shouldDrop = true;
		reactionGooseInABox.shouldDrop = true;
		reactionLostWhileHerding.shouldLookAtGooseFirst = true;
		reactionBecomePoseGrumpy.shouldLookAtGooseFirst = true;
		reactionBecomePoseGrumpy.shouldStareAtGoose = true;


		// Punctuation is set only for the reactions listed here; the rest keep whatever
		// ReactionState starts with.
		reactionBecomePoseGrumpy.SetPunctuation(PunctuationMap.grumpy);
		reactionHeardNoise.SetPunctuation(PunctuationMap.questionMark);
		reactionSittingHeadCheck.SetPunctuation(PunctuationMap.questionMark);

		reactionTakenAback.SetPunctuation(PunctuationMap.altert);
		reactionStartled.SetPunctuation(PunctuationMap.altert);

		reactionWet.SetPunctuation(PunctuationMap.scared);
		reactionWetFullBody.SetPunctuation(PunctuationMap.scared);

		reactionFoundYou.SetPunctuation(PunctuationMap.foundYou);
		reactionTheftShock.SetPunctuation(PunctuationMap.foundYou);

		reactionGooseHasMyItem.shouldStareAtGoose = true;
		reactionINeedToHerd.shouldStareAtGoose = true;
		reactionINeedToHerd.shouldLookAtGooseFirst = true;
		
		
		// Order is priority. For example, if reactionStartled and tidyState are both desired,
		// reactionStartled wins because it is listed earlier. idleState is last, so it runs only
		// when nothing above it is desired.
		allStates = new IHumanState[] {

			taskStateUltimatePriority,

			reactionCloseSurprise,
			reactionTakenAback,
			reactionStartled,
			reactionJustGotScared,
			reactionLockedOut,
			reactionTheftShock,
			reactionDisguiseSurprise,
			reactionGooseInABox,
			reactionBecomePoseGrumpy,

			reactionSwitchShock,
			reactionTugOfWarOver,
			reactionWhoops,
			reactionVaseSad,

			standUpState,
			doorState,

			taskStateSuperPriority,

			switchImportantState,

			taskStateHighPriority,

			cowardHideState,
			scaredState,
			tugOfWarState,
			backOffState,

			reactionINeedToHerd,
			herdState,
			reactionLostWhileHerding,

			reactionSittingDefend,
			defendState,

			reactionWetFullBody,
			reactionWet,

			shooState,

			reactionSnatchFromGoose,
			tidyImportantState,
			reactionPostScared,

			reactionGooseHasMyItem,
			chaseState,
			itemSearchImportantState,

			reactionSuspiciousListen,
			reactionHeardNoise,
			reactionThreaten,
			reactionCantFindGoose,
			reactionCantFindItem,
			reactionFoundYou,
			reactionDustOff,
			reactionPeering,
			reactionInspectItem,
			honkSuspiciousState,
			dislodgeState,
			reactionSittingHeadCheck,

			searchState,

			taskStateLowPriority,

			annoyingSwitchState,
			switchState,

			taskStateVeryLowPriority,

			adoptPropState,

			itemSearchState,
			tidyState,
			guardState,
			watchState,
			propJobState,
			visitState,
			idleState
		};


		
		// Assigned before SwapTo because SwapTo calls Exit on the current state; on this first
		// call idleState is exited and then entered again.
		brain.currentState = idleState;
		SwapTo(idleState);
		
	}
	
	/// <summary>
	/// Scans in priority order. A desired state whose IsStillDesired check fails loses its flag and
	/// the scan goes on. The first one that passes wins and the loop stops, so lower states keep
	/// their flags for later frames. If none pass, the current state stays.
	/// </summary>
	void SortPriorities () {
		foreach (IHumanState s in allStates) {

			if (s.isDesired) {
				if (s.IsStillDesired()) {
					if (brain.currentState != s) {
						SwapTo(s);
					}
					break;
				} else {
					s.isDesired = false;
				}
			}
		}
	}

	
	/// <summary>
	/// Sorting comes before the tick so that a newly chosen state is updated in the same frame it
	/// is entered.
	/// </summary>
	public void Update () {
		SortPriorities();
		brain.currentState.Update();
	}

}
