using System.Linq;
using System.Reflection;
using Rewired;
using UnityEngine;
using Xunit;

/// Jobs 7-10: a person tidies a moved prop, takes their item back from a goose and shoos it, puts
/// a switch right, and is fooled by a goose posing as a prop.
public class PeopleTests
{
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) BaseScene.Frame();
    }

    /// The world scene with both geese in play, parked away from the gardener; returns the gardener.
    static Brain World()
    {
        Scene.Fresh();
        ReInput.Setup();
        FMODUnity.RuntimeManager.Reset();
        BaseScene.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneList.baseScene);
        Frames(5);
        Loading.LoadWorld();
        Frames(10);
        GameManager.instance.ActivateAllGeese();
        Frames(2);
        GameManager.instance.allGeese[0].transform.position = new Vector3(-8f, 0f, -8f);
        GameManager.instance.allGeese[1].transform.position = new Vector3(-9f, 0f, -8f);
        Brain brain = GameCollections.GetFolk(Folk.gardener);
        // The IK stand-in poses nothing: the hands stay where the model holds them and the head
        // looks straight ahead. Here the grasping hand sits low in front, where a reach would bring
        // it, the hands hang at hip height and the head looks down at the ground ahead, as the aim
        // IK would turn it.
        foreach (Grasper g in brain.holder.graspers) g.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        brain.head.localRotation = Quaternion.Euler(45f, 0f, 0f);
        brain.leftHand.position = brain.transform.TransformPoint(new Vector3(-0.2f, 0.6f, 0.2f));
        brain.rightHand.position = brain.transform.TransformPoint(new Vector3(0.2f, 0.6f, 0.2f));
        // every reaction gets a clip to play
        foreach (FieldInfo f in typeof(ReactionSet).GetFields().Where(f => f.FieldType == typeof(ReactionSet.ReactionParts)))
            f.SetValue(brain.defaultReactionSet, new ReactionSet.ReactionParts { clip = new AnimationClip { name = f.Name, length = 1f } });
        return brain;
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

    static void NoExceptions()
    {
        string[] thrown = Debug.lines.Where(l => l.StartsWith("Exception: ") && !l.Contains("Camera") && !l.Contains("InGameUI.Awake")).ToArray();
        Assert.True(thrown.Length == 0, string.Join("\n", thrown.Take(3)));
    }

    [Fact]
    public void PersonNoticesAMovedPropAndCarriesItBackHome()
    {
        Brain brain = World();
        Prop cup = OwnProp("cup", Folk.gardener, new Vector3(4f, 0f, 4.5f));
        Vector3 home = cup.transform.position;
        Frames(3);
        KnowsProp knows = brain.knows.GetKnowsProp(cup);
        Assert.Equal(KnowsProp.PositionState.AtHome, knows.positionState);

        cup.transform.position = new Vector3(5f, 0.1f, 4.5f);
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.tidyState, 60));
        Assert.True(knows.needsTidying);
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == cup, 300));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == null, 300));
        Assert.True((cup.transform.position - home).magnitude < 0.01f);
        Frames(2);
        Assert.Equal(KnowsProp.PositionState.AtHome, knows.positionState);
        Assert.False(knows.needsTidying);
        NoExceptions();
    }

    [Fact]
    public void PersonWalksToAPeckedSwitchAndPutsItBack()
    {
        Brain brain = World();
        PeckSwitch tap = WorldScene.peckSwitch;
        SwitchSystem system = tap.switchSystem;
        brain.agent.Warp(tap.transform.position + new Vector3(0f, -0.4f, 2.5f));
        brain.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, -1f));
        Frames(3);

        tap.Peck(GameManager.instance.allGeese[0].switchUser);
        Assert.Equal(1, system.currentState);
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.switchState, 20));
        Assert.True(brain.knows.GetKnowsSwitch(tap).isInBadState);
        Assert.True(Engine.FramesUntil(() => system.currentState == 0, 400));
        Assert.False(tap.IsInBadState());
        Frames(2);
        Assert.False(brain.knows.GetKnowsSwitch(tap).isInBadState);
        NoExceptions();
    }

    [Fact]
    public void PersonChasesTheGooseWithTheirItemShoosItAndTakesTheItemHome()
    {
        Brain brain = World();
        Prop cup = OwnProp("cup", Folk.gardener, new Vector3(4f, 0f, 5.5f));
        Vector3 home = cup.transform.position;
        Goose goose = GameManager.instance.allGeese[0];
        Frames(3);
        goose.transform.SetPositionAndRotation(new Vector3(4.5f, 0f, 5f), Quaternion.identity);
        Frames(1);
        goose.holder.PickUp(cup.beakHandles[0]);

        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.chaseState, 60));
        Assert.Same(cup, brain.knows.closestKnowsGooseWithMyItem.hasThisItemOfMine.prop);
        bool shooed = false;
        Assert.True(Engine.FramesUntil(() => (shooed |= goose.justShooed) && goose.holder.holding == null, 120));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == cup, 400));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == null, 400));
        Assert.True((cup.transform.position - home).magnitude < 0.01f);
        NoExceptions();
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
        Frames(10);
        Assert.True((goose.transform.position - pose.transform.position).magnitude < 0.05f);

        // the gardener walks past the pose on the way back to their job
        brain.agent.Warp(new Vector3(-10f, 0f, -9.5f));
        KnowsGoose knowsGoose = brain.knows.GetKnowsGoose(goose);
        Frames(2);
        Assert.True(knowsGoose.isSeenAsDisguise);
        Assert.False(knowsGoose.isSeen);

        Player p0 = ReInput.players.GetPlayer(0);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == null, 5));
        Assert.Same(goose.normalState, goose.currentState);
        Assert.True(Engine.FramesUntil(() => knowsGoose.isSeen, 5));
        Assert.Same(brain.brainStates.reactionDisguiseSurprise, brain.currentState);
        NoExceptions();
    }

    /// The gardener stays where they stand, facing +z, looking at the ground ahead.
    static Brain StillGardener()
    {
        Brain brain = World();
        brain.allowPropJobs = false;
        brain.allowVisiting = false;
        brain.brainStates.propJobState.CancelCurrentJob();
        Frames(3);
        brain.agent.Warp(new Vector3(4f, 0f, 3f));
        brain.SetTarget(new Vector3(4f, 0f, 3f));
        Frames(2);
        brain.transform.rotation = Quaternion.identity;
        return brain;
    }

    [Fact]
    public void OnlyAPropMovedPastItsHomesToleranceNeedsTidyingAndOneGoneFromViewIsMissing()
    {
        Brain brain = StillGardener();
        Prop nudged = OwnProp("nudged", Folk.gardener, new Vector3(3f, 0f, 4.5f));
        Prop turned = OwnProp("turned", Folk.gardener, new Vector3(3.5f, 0f, 4.5f));
        Prop loose = OwnProp("loose", Folk.gardener, new Vector3(4f, 0f, 4.5f));
        loose.startHome.distanceTolerance = 0.5f;
        Prop gone = OwnProp("gone", Folk.gardener, new Vector3(5f, 0f, 4.5f));
        Frames(3);

        nudged.transform.position += new Vector3(0.1f, 0f, 0f);
        turned.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        loose.transform.SetPositionAndRotation(loose.transform.position + new Vector3(0.4f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f));
        gone.transform.position = new Vector3(20f, 0f, 20f);
        Frames(3);

        KnowsProp Knows(Prop p) => brain.knows.GetKnowsProp(p);
        Assert.Equal(KnowsProp.PositionState.AtHome, Knows(nudged).positionState);
        Assert.Equal(KnowsProp.PositionState.OutOfPlace, Knows(turned).positionState);
        Assert.True(Knows(turned).needsTidying);
        Assert.Equal(KnowsProp.PositionState.AtHome, Knows(loose).positionState);
        Assert.Equal(KnowsProp.PositionState.Missing, Knows(gone).positionState);
        Assert.Same(Knows(gone), brain.knows.closestMissingKnowsItem);
        Assert.Same(Knows(turned), brain.knows.closestKnowsItemThatNeedsTidying);
        NoExceptions();
    }

    [Fact]
    public void SwitchGoingBadOutOfSightIsLeftAndInSightShocksItsOwner()
    {
        Brain brain = StillGardener();
        PeckSwitch tap = WorldScene.peckSwitch;
        tap.shouldCauseShock = true;
        tap.doesntRequirePerception = false;
        KnowsSwitch knowsTap = brain.knows.GetKnowsSwitch(tap);

        // six metres away the tap going bad goes unnoticed
        tap.Peck(GameManager.instance.allGeese[0].switchUser);
        Frames(20);
        Assert.False(knowsTap.isInBadState);
        Assert.NotSame(brain.brainStates.switchState, brain.currentState);
        Assert.False(brain.brainStates.reactionSwitchShock.isDesired);

        // in view, the bad state is seen: the owner is shocked, then goes to set it right
        brain.agent.Warp(tap.transform.position + new Vector3(0f, -0.4f, -2f));
        Frames(1);
        Assert.True(knowsTap.isInBadState);
        Assert.True(brain.brainStates.reactionSwitchShock.isDesired || brain.currentState == brain.brainStates.reactionSwitchShock);
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.switchState, 120));
        Assert.True(Engine.FramesUntil(() => tap.switchSystem.currentState == 0, 400));
        // the person stays at the switch for its use time before finishing
        Assert.Same(brain.brainStates.switchState, brain.currentState);
        Assert.Same(tap, brain.followThrough.peckSwitch);
        NoExceptions();
    }

    [Fact]
    public void HiddenPoseIsNeverSeenHonkingBreaksAVisibleDisguiseAndAHeldStickMustLetGoToLeave()
    {
        Brain brain = StillGardener();
        Goose goose = GameManager.instance.allGeese[0];
        KnowsGoose knowsGoose = brain.knows.GetKnowsGoose(goose);
        GoosePose hidden = Pose(new Vector3(4f, 0f, 5f), GoosePose.ImpressionType.Hidden);
        goose.goosePoser.Activate(hidden);
        Frames(5);
        Assert.False(knowsGoose.isSeen);
        Assert.False(knowsGoose.isSeenAsDisguise);
        // a shoo throws the goose out of any pose
        goose.Shoo(brain.gameObject);
        Assert.Null(goose.goosePoser.currentPose);
        Frames(40);

        GoosePose disguise = Pose(new Vector3(-8f, 0f, -7f), GoosePose.ImpressionType.Disguised);
        disguise.honksCanBeSeen = true;
        goose.transform.position = new Vector3(-8f, 0f, -7.2f);
        Frames(3);
        Player p0 = ReInput.players.GetPlayer(0);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        goose.goosePoser.Activate(disguise);
        brain.agent.Warp(new Vector3(-8f, 0f, -9f));
        brain.SetTarget(new Vector3(-8f, 0f, -9f));
        Frames(2);
        brain.transform.rotation = Quaternion.identity;
        Frames(3);
        // the stick was held on entering: it must drop before a push leaves the pose
        Assert.Same(disguise, goose.goosePoser.currentPose);
        Assert.True(knowsGoose.isSeenAsDisguise);
        p0.SetButton(RewiredConsts.Action.Honk, true);
        Assert.True(Engine.FramesUntil(() => knowsGoose.isSeen, 5));
        Assert.False(knowsGoose.isSeenAsDisguise);
        p0.SetButton(RewiredConsts.Action.Honk, false);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 0f);
        Frames(2);
        Assert.Same(disguise, goose.goosePoser.currentPose);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == null, 5));
        NoExceptions();
    }
}
