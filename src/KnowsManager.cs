/*
 * Finds the brain's knowledge record for a prop, or creates one and adds it to the knows item list
 * when none exists, reporting through the out flag whether a new record was made.
 */
using UnityEngine;

public class KnowsManager
{
    private Brain brain;
    private Knows knows;

    public KnowsManager(Brain brain, Knows knows) {
        this.brain = brain;
        this.knows = knows;
    }

    public KnowsProp AdoptPropIfNeeded(Prop prop, out bool newItem) {
        KnowsProp knowsProp = this.knows.GetKnowsProp(prop);
        newItem = false;
        if (knowsProp == null) {
            newItem = true;
            knowsProp = new KnowsProp(brain, prop);
            this.knows.knowsItems.Add(knowsProp);
        }
        return knowsProp;
    }

    public KnowsProp AdoptPropIfNeeded(Prop prop) {
        bool newItem;
        return AdoptPropIfNeeded(prop, out newItem);
    }
}
