/*
 * Mirrors a Brain's current state into public fields so it can be watched in the Inspector while
 * the game runs. Every value is read from the Brain on the same GameObject, found in Awake. Update
 * rebuilds the known-props, known-switches and states lists whenever their toggles are on,
 * whatever the value of active. It copies the other values only when active is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Thoughts : MonoBehaviour
{
    private Brain brain;

    [Header("Settings")]
    public bool active = false;




    public bool knowsPropsActive = false;
    public bool knowsSwitchesActive = false;
    public bool statesListActive = false;

    [Header("Thoughts")]
    public string currentState;
    public bool reaching;
    public bool canSeeGoose;
    public bool canSeeTarget;
    public bool stuck;
    public Prop heldProp;
    public BeakHandle heldHandle;
    public GameObject target;
    public bool blinded;
    public float lateralVelocity;
    public Prop closestNeedsTidying;
    public Prop closestNeedsSearching;
    public Prop closestNeedsAdopting;
    public PeckSwitch mostImportantBadSwitch;
    public Job currentJob;
    public bool isSitting;
    public SitDownJobGroup sitDownJobGroup;
    public List<KnowsPropThought> knowsPropThoughts;
    public List<KnowsSwitchThought> knowsSwitchThoughts;
    public List<StateThought> stateThoughts;

    [Header("grease")]
    public Prop greaseGetting;
    public float greaseStuckTime;
    public float greaseStuckTimePathComplete;


    void Awake()
    {
        brain = transform.GetComponent<Brain>();
        // DontSave keeps this component out of saved scenes.
        hideFlags = HideFlags.DontSave;

    }

    void Update()
    {


        // Each list is cleared and refilled every frame, so it only ever shows the current frame.
        if (knowsPropsActive)
        {
            knowsPropThoughts.Clear();

            foreach (var item in brain.knows.knowsItems)
            {
                knowsPropThoughts.Add(new KnowsPropThought(item));
            }
        }

        if (knowsSwitchesActive)
        {
            knowsSwitchThoughts.Clear();

            foreach (var item in brain.knows.knowsSwitches)
            {
                knowsSwitchThoughts.Add(new KnowsSwitchThought(item));
            }
        }

        if (statesListActive)
        {
            stateThoughts.Clear();

            foreach (var item in brain.brainStates.allStates)
            {
                stateThoughts.Add(new StateThought(item));
            }
        }

        // The list toggles above work even when active is off.
        if (!active) return;

        // Only an exact ReactionState shows its reaction name; every other state, subclasses
        // included, shows its type name.
        if (brain.currentState.GetType() == typeof(ReactionState))
        {
            var reactionState = (ReactionState)brain.currentState;
            currentState = reactionState.reactionName.ToString();
        }
        else
        {
            currentState = brain.currentState.GetType().ToString();
        }
        reaching = brain.reaching;
        canSeeGoose = brain.knows.closestKnowsGoose.isSeen;
        canSeeTarget = brain.knows.canSeeTarget;
        stuck = brain.body.grease.stuck;
        heldProp = brain.holder.holding;
        heldHandle = brain.holder.heldHandle;
        target = brain.target;
        blinded = brain.senses.blinded;
        isSitting = brain.body.sitter.isSitting;

        // Horizontal speed only: a velocity of (3, 5, 4) gives 5.
        lateralVelocity = new Vector3(brain.agent.velocity.x, 0, brain.agent.velocity.z).magnitude;

        // UpdatePropRef turns a null knowledge entry into a null prop instead of throwing.
        UpdatePropRef(brain.knows.closestKnowsItemThatNeedsTidying, out closestNeedsTidying);
        UpdatePropRef(brain.knows.closestMissingKnowsItem, out closestNeedsSearching);
        UpdatePropRef(brain.knows.closestPropToAdopt, out closestNeedsAdopting);

        sitDownJobGroup = brain.body.sitter.sitDownJobGroup;

        // Null checks are made field by field, so a missing switch or grease target shows as
        // empty.
        if (brain.knows.mostImportantBadSwitch == null)
        {
            mostImportantBadSwitch = null;
        }
        else
        {
            mostImportantBadSwitch = brain.knows.mostImportantBadSwitch.peckSwitch;
        }

        currentJob = brain.body.jobDoer.GetCurrentJob();


        if (brain.body.grease.currentKnowsProp == null)
        {
            greaseGetting = null;
        }
        else
        {
            greaseGetting = brain.body.grease.currentKnowsProp.prop;
        }
        greaseStuckTime = brain.body.grease.timeStuck;
        greaseStuckTimePathComplete = brain.body.grease.timeStuckPathComplete;

    }

    void UpdatePropRef(KnowsProp knowsProp, out Prop prop)
    {
        if (knowsProp == null)
        {
            prop = null;
            return;
        }

        prop = knowsProp.prop;
    }
}
