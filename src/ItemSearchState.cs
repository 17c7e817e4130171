/*
 * Walks a person toward the remembered spot of the closest item they know is missing, and marks it
 * lost once they get stuck or come close enough to see it is gone. The state is wanted only while
 * such an item exists, its priority reaches minPriority and tidying is not preferred over
 * searching.
 */
using UnityEngine;

public class ItemSearchState : IHumanState
{
    //A state that represents the person going to a thing we think is out of place
    public Brain brain;
    public bool isDesired { get; set; }

    public KnowsPropPriority minPriority;
    public ItemSearchState(Brain useThisBrain)
    {
        brain = useThisBrain;
    }

    public void Enter()
    {
        brain.does.SetUrgent(false);
    }

    public void Exit()
    {

    }

    public bool CheckIfDesired()
    {
        return brain.knows.closestMissingKnowsItem != null && !brain.knows.wouldPreferToTidyThanSearch && brain.knows.closestMissingKnowsItem.priority >= minPriority;
    }

    public bool IsStillDesired()
    {
        return CheckIfDesired();
    }

    public void SearchForProp(KnowsProp knowsProp)
    {
        brain.SetTarget(knowsProp.assumedPosition);
        Ideal ideal = knowsProp.prop.ideal;
        if(ideal)
        {
            brain.imagines.SetIdeal(ideal);
        }
        if(brain.body.grease.stuck)
        {
            knowsProp.DeclareLost(false);
        }
        brain.body.looker.focusOnPosition.request(knowsProp.assumedPosition);

        Vector3 diff = knowsProp.assumedPosition - brain.transform.position;
        // Distance is measured on the ground plane only. With y zeroed, a sqrMagnitude below 1
        // means within one unit horizontally, and the spot must also lie within 30 of the facing
        // direction.
        diff.y = 0;
        //if you would see it and it's really close
        if(brain.senses.IsInFrontOfMe(knowsProp.assumedPosition, 30) && diff.sqrMagnitude < 1)
        {
            knowsProp.DeclareLost(false);
        }
    }

    public void Update()
    {
        SearchForProp(brain.knows.closestMissingKnowsItem);
    }

}
