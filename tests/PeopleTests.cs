using Rewired;
using UnityEngine;
using Xunit;

/// Jobs 7-10: a person tidies a moved prop, takes their item back from a goose and shoos it, herds
/// a goose out of their patch, puts a switch right, and is fooled by a goose posing as a prop.
public class PeopleTests
{
    /// The world with the goose parked away from the gardener; returns the gardener.
    static Brain World()
    {
        Scene.World().transform.position = new Vector3(-8f, 0f, -8f);
        return GameCollections.GetFolk(Folk.gardener);
    }

    static T Create<T>(string name, Vector3 at, System.Action<T> setFields = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = at;
        T c = go.AddComponent<T>();
        setFields?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    /// A small prop of the owner's with its own home, as the scene would hold one.
    static Prop OwnProp(string name, Folk owner, Vector3 home)
    {
        PropHome propHome = Create<PropHome>(name + " home", home);
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Prop");
        go.transform.position = home;
        go.AddComponent<Rigidbody>().mass = 0.5f;
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.15f;
        go.AddComponent<Ideal>().model = new GameObject(name + " ideal");
        GameObject handle = new GameObject("handle");
        handle.transform.SetParent(go.transform, false);
        handle.AddComponent<BeakHandle>();
        Prop prop = go.AddComponent<Prop>();
        prop.owner = owner;
        prop.startHome = propHome;
        go.SetActive(true);
        return prop;
    }

    [Fact]
    public void GardenerDigsForTheWholeClipBeforeStopping()
    {
        Brain brain = World();
        Assert.True(Scene.FramesUntil(() => brain.myAnimator.GetBool("isDoingJob"), 300));
        for (int i = 0; i < 150; i++)
        {
            Scene.Frame();
            Assert.Same(brain.brainStates.propJobState, brain.currentState);
        }
        Assert.True(Scene.FramesUntil(() => !brain.myAnimator.GetBool("isDoingJob"), 100));
        Scene.NoExceptions();
    }

    [Fact]
    public void PersonNoticesAMovedPropAndCarriesItBackHome()
    {
        Brain brain = World();
        Prop cup = WorldScene.personSpareProp;
        Vector3 home = cup.transform.position;
        KnowsProp knows = brain.knows.GetKnowsProp(cup);
        Assert.Equal(KnowsProp.PositionState.AtHome, knows.positionState);

        cup.transform.position = new Vector3(5f, 0.1f, 4.5f);
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.tidyState, 60));
        Assert.True(knows.needsTidying);
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == cup, 300));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == null, 300));
        Assert.True((cup.transform.position - home).magnitude < 0.01f);
        Scene.Frames(2);
        Assert.Equal(KnowsProp.PositionState.AtHome, knows.positionState);
        Assert.False(knows.needsTidying);
        Scene.NoExceptions();
    }

    [Fact]
    public void PersonWalksToAPeckedSwitchAndPutsItBack()
    {
        Brain brain = World();
        PeckSwitch tap = WorldScene.peckSwitch;
        SwitchSystem system = tap.switchSystem;
        brain.agent.Warp(tap.transform.position + new Vector3(0f, -0.4f, 2.5f));
        brain.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, -1f));
        Scene.Frames(3);

        // the owner knows of the tap going wrong without seeing it
        tap.doesntRequirePerception = true;
        tap.Peck(GameManager.instance.allGeese[0].switchUser);
        Assert.Equal(1, system.currentState);
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.switchState, 20));
        Assert.True(brain.knows.GetKnowsSwitch(tap).isInBadState);
        Assert.True(Engine.FramesUntil(() => system.currentState == 0, 400));
        Assert.False(tap.IsInBadState());
        Scene.Frames(2);
        Assert.False(brain.knows.GetKnowsSwitch(tap).isInBadState);
        Scene.NoExceptions();
    }

    [Fact]
    public void PersonChasesTheGooseWithTheirItemShoosItAndTakesTheItemHome()
    {
        Brain brain = World();
        Prop cup = WorldScene.personSpareProp;
        Vector3 home = cup.transform.position;
        Goose goose = GameManager.instance.allGeese[0];
        goose.transform.SetPositionAndRotation(new Vector3(4.5f, 0f, 4f), Quaternion.identity);
        Scene.Frames(1);
        goose.holder.PickUp(cup.beakHandles[0]);

        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.chaseState, 60));
        Assert.Same(cup, brain.knows.closestKnowsGooseWithMyItem.hasThisItemOfMine.prop);
        bool shooed = false;
        Assert.True(Engine.FramesUntil(() => (shooed |= goose.justShooed) && goose.holder.holding == null, 120));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == cup, 400));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == null, 400));
        Assert.True((cup.transform.position - home).magnitude < 0.01f);
        Scene.NoExceptions();
    }

    [Fact]
    public void PersonHerdsAGooseOutOfTheirPatchTowardsItsGate()
    {
        Brain brain = World();
        Goose goose = GameManager.instance.allGeese[0];
        ShooZone patch = WorldScene.shooZone;
        goose.transform.position = patch.transform.position;
        Assert.True(Scene.FramesUntil(() => brain.currentState == brain.brainStates.herdState, 100));
        Assert.Contains(patch, goose.shooZones);
        Assert.Same(patch, brain.brainStates.herdState.mostRecentShooZone);

        bool shooed = false;
        Assert.True(Scene.FramesUntil(() => (shooed |= goose.justShooed) && goose.shooZones.Count == 0, 600));
        Assert.True(goose.transform.position.z > patch.transform.position.z + 1f);
        Assert.True(Scene.FramesUntil(() => brain.currentState != brain.brainStates.herdState, 100));
        Scene.NoExceptions();
    }

    /// A pose in the garden that makes a goose sitting in it look like a prop.
    static GoosePose Pose(Vector3 at, GoosePose.ImpressionType impression)
    {
        return Create<GoosePose>("pose", at, p => {
            p.clip = new AnimationClip { name = "pose" };
            p.impressionType = impression;
        });
    }

    [Fact]
    public void GooseStandingStillInAPoseIsTakenForAPropUntilItMoves()
    {
        Brain brain = World();
        Goose goose = GameManager.instance.allGeese[0];
        GoosePose pose = Pose(new Vector3(-8f, 0f, -7.5f), GoosePose.ImpressionType.Disguised);
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == pose, 100));
        Assert.Same(goose.poseState, goose.currentState);
        Assert.True(goose.rb.isKinematic);
        Scene.Frames(10);
        Assert.True((goose.transform.position - pose.transform.position).magnitude < 0.05f);

        // the gardener walks past the pose on the way back to their job
        brain.agent.Warp(new Vector3(-10f, 0f, -9.5f));
        KnowsGoose knowsGoose = brain.knows.GetKnowsGoose(goose);
        Scene.Frames(2);
        Assert.True(knowsGoose.isSeenAsDisguise);
        Assert.False(knowsGoose.isSeen);

        Player p0 = ReInput.players.GetPlayer(0);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == null, 5));
        Assert.Same(goose.normalState, goose.currentState);
        Assert.True(Engine.FramesUntil(() => knowsGoose.isSeen, 5));
        Assert.Same(brain.brainStates.reactionDisguiseSurprise, brain.currentState);
        Scene.NoExceptions();
    }

    /// The gardener stays where they stand, facing +z, looking at the ground ahead.
    static Brain StillGardener()
    {
        Brain brain = World();
        brain.allowPropJobs = false;
        brain.allowVisiting = false;
        brain.brainStates.propJobState.CancelCurrentJob();
        Scene.Frames(3);
        brain.agent.Warp(new Vector3(4f, 0f, 3f));
        brain.SetTarget(new Vector3(4f, 0f, 3f));
        Scene.Frames(2);
        brain.transform.rotation = Quaternion.identity;
        return brain;
    }

    [Fact]
    public void OnlyAPropMovedPastItsHomesToleranceNeedsTidyingAndOneGoneFromViewIsMissing()
    {
        Brain brain = StillGardener();
        Prop nudged = OwnProp("nudged", Folk.gardener, new Vector3(3f, 0f, 4.5f));
        Prop turned = OwnProp("turned", Folk.gardener, new Vector3(3.5f, 0f, 4.5f));
        Prop loose = OwnProp("loose", Folk.gardener, new Vector3(4.5f, 0f, 4.5f));
        loose.startHome.distanceTolerance = 0.5f;
        Prop gone = OwnProp("gone", Folk.gardener, new Vector3(5f, 0f, 4.5f));
        Scene.Frames(3);

        nudged.transform.position += new Vector3(0.1f, 0f, 0f);
        turned.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        loose.transform.SetPositionAndRotation(loose.transform.position + new Vector3(0.4f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f));
        gone.transform.position = new Vector3(20f, 0f, 20f);
        Scene.Frames(3);

        KnowsProp Knows(Prop p) => brain.knows.GetKnowsProp(p);
        Assert.Equal(KnowsProp.PositionState.AtHome, Knows(nudged).positionState);
        Assert.Equal(KnowsProp.PositionState.OutOfPlace, Knows(turned).positionState);
        Assert.True(Knows(turned).needsTidying);
        Assert.Equal(KnowsProp.PositionState.AtHome, Knows(loose).positionState);
        Assert.Equal(KnowsProp.PositionState.Missing, Knows(gone).positionState);
        Assert.Same(Knows(gone), brain.knows.closestMissingKnowsItem);
        Assert.Same(Knows(turned), brain.knows.closestKnowsItemThatNeedsTidying);
        Scene.NoExceptions();
    }

    [Fact]
    public void SwitchGoingBadOutOfSightIsLeftAndInSightShocksItsOwner()
    {
        Brain brain = StillGardener();
        PeckSwitch tap = WorldScene.peckSwitch;
        tap.shouldCauseShock = true;
        KnowsSwitch knowsTap = brain.knows.GetKnowsSwitch(tap);

        // six metres away the tap going bad goes unnoticed
        tap.Peck(GameManager.instance.allGeese[0].switchUser);
        Scene.Frames(20);
        Assert.False(knowsTap.isInBadState);
        Assert.NotSame(brain.brainStates.switchState, brain.currentState);
        Assert.False(brain.brainStates.reactionSwitchShock.isDesired);

        // in view, the bad state is seen: the owner is shocked, then goes to set it right
        brain.agent.Warp(tap.transform.position + new Vector3(0f, -0.4f, -2f));
        Scene.Frames(1);
        Assert.True(knowsTap.isInBadState);
        Assert.True(brain.brainStates.reactionSwitchShock.isDesired || brain.currentState == brain.brainStates.reactionSwitchShock);
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.switchState, 120));
        Assert.True(Engine.FramesUntil(() => tap.switchSystem.currentState == 0, 400));
        // the person stays at the switch for its use time before finishing
        Assert.Same(brain.brainStates.switchState, brain.currentState);
        Assert.Same(tap, brain.followThrough.peckSwitch);
        Scene.NoExceptions();
    }

    [Fact]
    public void HiddenPoseIsNeverSeenHonkingBreaksAVisibleDisguiseAndAHeldStickMustLetGoToLeave()
    {
        Brain brain = StillGardener();
        Goose goose = GameManager.instance.allGeese[0];
        KnowsGoose knowsGoose = brain.knows.GetKnowsGoose(goose);
        GoosePose hidden = Pose(new Vector3(4f, 0f, 5f), GoosePose.ImpressionType.Hidden);
        goose.goosePoser.Activate(hidden);
        Scene.Frames(5);
        Assert.False(knowsGoose.isSeen);
        Assert.False(knowsGoose.isSeenAsDisguise);
        // a shoo throws the goose out of any pose
        goose.Shoo(brain.gameObject);
        Assert.Null(goose.goosePoser.currentPose);
        Scene.Frames(40);

        GoosePose disguise = Pose(new Vector3(-8f, 0f, -7f), GoosePose.ImpressionType.Disguised);
        disguise.honksCanBeSeen = true;
        goose.transform.position = new Vector3(-8f, 0f, -7.2f);
        Scene.Frames(3);
        Player p0 = ReInput.players.GetPlayer(0);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        goose.goosePoser.Activate(disguise);
        brain.agent.Warp(new Vector3(-8f, 0f, -9f));
        brain.SetTarget(new Vector3(-8f, 0f, -9f));
        Scene.Frames(2);
        brain.transform.rotation = Quaternion.identity;
        Scene.Frames(3);
        // the stick was held on entering: it must drop before a push leaves the pose
        Assert.Same(disguise, goose.goosePoser.currentPose);
        Assert.True(knowsGoose.isSeenAsDisguise);
        p0.SetButton(RewiredConsts.Action.Honk, true);
        Assert.True(Engine.FramesUntil(() => knowsGoose.isSeen, 5));
        Assert.False(knowsGoose.isSeenAsDisguise);
        p0.SetButton(RewiredConsts.Action.Honk, false);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 0f);
        Scene.Frames(2);
        Assert.Same(disguise, goose.goosePoser.currentPose);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == null, 5));
        Scene.NoExceptions();
    }
}
