/*
 * Runs the person away from the closest known goose with urgent movement, a scared mark and the
 * animator's Scared flag. CheckIfDesired returns false, so the state is entered only by request.
 * It ends once the goose is far enough away or has gone unseen long enough, and then asks for the
 * post-scared reaction.
 */
using UnityEngine;

public class ScaredState : IHumanState
{
    //A state representing running away in fear
    public Brain brain;
    public bool isDesired { get; set; }
    public Vector3 ScaredTarget;
    const float safeDistance = 4;
    const float safeAfterTime = 3;
    public ScaredState(Brain useThisBrain)
    {
        brain = useThisBrain;
        ScaredTarget = new Vector3();
    }

    public void Enter()
    {
        brain.punctuates.SetPunctuation(PunctuationMap.scared, false);
        brain.does.SetUrgent(true);

        brain.myAnimator.SetBool("Scared", true);
    }

    public void Exit()
    {
        brain.punctuates.ClearPunctuation();
        brain.myAnimator.SetBool("Scared", false);
    }

    public bool CheckIfDesired()
    {
        return false;
    }

    public bool IsStillDesired()
    {
        // The state is left above 3.5, half a unit short of safeDistance, and timedOut means the
        // goose position is more than 3 seconds old.
        bool tooFarAway = brain.knows.closestKnowsGoose.assumedDistance > safeDistance - 0.5f;
        bool timedOut = brain.knows.closestKnowsGoose.lastTimeIKnewGoosePosition + safeAfterTime < Time.time;
        if(tooFarAway || timedOut)
        {
            brain.brainStates.reactionPostScared.isDesired = true;
            return false;
        }
        return true;
    }

    public void Update()
    {
        //if a goose is too close, move away in the direction of the goose at safedistance
        if(brain.knows.closestKnowsGoose.assumedDistance < safeDistance)
        {
            // The target is 4 units from the goose along the line through the person: a goose at
            // the origin and a person at (1,0,0) give (4,0,0). Vector3.Normalize yields zero for a
            // near-zero vector, so the target is then the goose position itself.
            Vector3 awayFromGoose = brain.transform.position - brain.knows.closestKnowsGoose.assumedPosition;
            awayFromGoose.Normalize();
            awayFromGoose *= safeDistance;
            brain.SetTarget(brain.knows.closestKnowsGoose.assumedPosition + awayFromGoose);
        }
       

    }

}
