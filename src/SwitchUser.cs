/*
 * Identifies what is operating something: a Goose or a Brain, with agentType set by whichever
 * constructor ran, the other reference left null, and the transform doing the acting.
 */
using UnityEngine;

public class SwitchUser {
    public AgentType agentType;
    public Brain brain;
    public Goose goose;
    public Transform effectorTransform;

    public SwitchUser(Goose goose, Transform effectorTransform) {
        this.goose = goose;
        agentType = AgentType.Goose;
        this.effectorTransform = effectorTransform;
    }
    public SwitchUser(Brain brain, Transform effectorTransform) {
        this.brain = brain;
        agentType = AgentType.Human;
        this.effectorTransform = effectorTransform;
    }

}
