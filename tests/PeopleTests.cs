/*
 * Drives the world built by Scene.World frame by frame and asserts what a person's Brain does in
 * reply: its current state, its knowledge records (KnowsProp, KnowsSwitch, KnowsGoose), what it
 * holds and where props end up. Most tests start from World(), which keeps the goose away and
 * returns the gardener. The tests that need the gardener to stand still start from StillGardener
 * instead. Scene.FramesUntil and Engine.FramesUntil return whether their condition held within the
 * limit, so each Assert.True around them fails on a timeout. Each test ends with
 * Scene.NoExceptions, which fails if any logged line starts with "Exception: ".
 */
using Rewired;
using UnityEngine;
using Xunit;

/// A person tidies a moved prop, takes their item back from a goose and shoos it, herds
/// a goose out of their patch, puts a switch right, and is fooled by a goose posing as a prop.
public class PeopleTests
{
    /// The world with the goose parked away from the gardener; returns the gardener.
    static Brain World()
    {
        // Scene.World boots, enters save slot 0 and honks player 0's goose in, returning that
        // goose, which is then moved to (-8, 0, -8).
        Scene.World().transform.position = new Vector3(-8f, 0f, -8f);
        return GameCollections.GetFolk(Folk.gardener);
    }

    /// <summary>
    /// Works like Scene.Add but also sets the position before the object is activated. That way,
    /// whatever runs on activation already sees both the position and the fields that setFields
    /// wrote.
    /// </summary>
    static T Create<T>(string name, Vector3 at, System.Action<T> setFields = null) where T : Component
    {
        GameObject go = new GameObject(name);
        // Inactive, so AddComponent does not run the component's Awake or OnEnable until after
        // setFields.
        go.SetActive(false);
        go.transform.position = at;
        T c = go.AddComponent<T>();
        setFields?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void GardenerDigsForTheWholeClipBeforeStopping()
    {
        Brain brain = World();
        // Waits up to 300 frames for the dig animation to start.
        Assert.True(Scene.FramesUntil(() => brain.myAnimator.GetBool("isDoingJob"), 300));
        // The brain must stay in propJobState on every one of the next 150 frames, not just at the
        // end of them.
        for (int i = 0; i < 150; i++)
        {
            Scene.Frame();
            Assert.Same(brain.brainStates.propJobState, brain.currentState);
        }
        // Once the clip is done, the dig flag must clear within 100 more frames.
        Assert.True(Scene.FramesUntil(() => !brain.myAnimator.GetBool("isDoingJob"), 100));
        Scene.NoExceptions();
    }

    [Fact]
    public void GardenerAtHisJobIsCulledWhileTheGooseIsInTheHighStreetAndWokenWhenItEntersTheGarden()
    {
        // The goose is not parked here, because the teleport cheat moves it anyway.
        Scene.World();
        Brain brain = GameCollections.GetFolk(Folk.gardener);
        Assert.True(Scene.FramesUntil(() => brain.myAnimator.GetBool("isDoingJob"), 300));
        // the cheat teleport's next point: the high street, far from the gardener and off screen
        Scene.Press(RewiredConsts.Action.teleportUp);
        // Culling is checked as both the Brain and its NavMesh agent being disabled.
        Assert.True(Scene.FramesUntil(() => !brain.enabled && !brain.agent.enabled, 300));
        // longer than his dig: culled, he stays at it
        Scene.Frames(300);
        Assert.False(brain.enabled);
        Assert.True(brain.myAnimator.GetBool("isDoingJob"));

        // back into the garden: entering it wakes him at once, before the camera comes near
        Scene.Press(RewiredConsts.Action.teleportUp);
        // This is checked right after the Press's two frames, with no further wait.
        Assert.True(brain.enabled && brain.agent.enabled);
        Assert.True(Scene.FramesUntil(() => !brain.myAnimator.GetBool("isDoingJob"), 300));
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

        // Moved well away from its home spot.
        cup.transform.position = new Vector3(5f, 0.1f, 4.5f);
        // Noticing the move must switch the brain to tidyState within 60 frames.
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.tidyState, 60));
        Assert.True(knows.needsTidying);
        // The person first picks the cup up, then puts it down.
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == cup, 300));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == null, 300));
        // "Back home" means within 0.01 units of the starting position.
        Assert.True((cup.transform.position - home).magnitude < 0.01f);
        // The knowledge record updates a couple of frames after the drop, not on the same frame.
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
        // Placed 2.5 units on +z from the tap and turned to face -z, so the tap is in front of the
        // person.
        brain.agent.Warp(tap.transform.position + new Vector3(0f, -0.4f, 2.5f));
        brain.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, -1f));
        Scene.Frames(3);

        // the owner knows of the tap going wrong without seeing it
        tap.doesntRequirePerception = true;
        tap.Peck(GameManager.instance.allGeese[0].switchUser);
        // The peck moves the switch system from state 0 to 1. The wait further down treats 0 as
        // the state that has been put right.
        Assert.Equal(1, system.currentState);
        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.switchState, 20));
        // The bad state is known without perception because of the flag set above.
        Assert.True(brain.knows.GetKnowsSwitch(tap).isInBadState);
        Assert.True(Engine.FramesUntil(() => system.currentState == 0, 400));
        Assert.False(tap.IsInBadState());
        Scene.Frames(2);
        // The record clears a couple of frames after the switch itself is right again.
        Assert.False(brain.knows.GetKnowsSwitch(tap).isInBadState);
        Scene.NoExceptions();
    }

    [Fact]
    public void GardenerComingToTurnTheSprinklerOffGetsSprayedReactsAndDriesOnceItIsOff()
    {
        Brain brain = World();
        PeckSwitch tap = WorldScene.peckSwitch;
        // Starts 4 units away instead of 2.5, and the facing is left as it is.
        brain.agent.Warp(tap.transform.position + new Vector3(0f, -0.4f, 4f));
        Scene.Frames(3);

        tap.doesntRequirePerception = true;
        tap.Peck(GameManager.instance.allGeese[0].switchUser);
        Assert.False(brain.wet);
        // The wet reaction comes from the spray on the way to the tap, before the tap is turned
        // off.
        Assert.True(Scene.FramesUntil(() => brain.currentState == brain.brainStates.reactionWet, 400));
        Assert.True(brain.wet);
        Assert.True(Scene.FramesUntil(() => tap.switchSystem.currentState == 0, 400));
        Scene.Frames(2);
        // Two frames after the tap returns to state 0, the wet flag must have cleared.
        Assert.False(brain.wet);
        Scene.NoExceptions();
    }

    [Fact]
    public void PersonChasesTheGooseWithTheirItemShoosItAndTakesTheItemHome()
    {
        Brain brain = World();
        Prop cup = WorldScene.personSpareProp;
        Vector3 home = cup.transform.position;
        Goose goose = GameManager.instance.allGeese[0];
        // The goose is put near the gardener so it is noticed quickly.
        goose.transform.SetPositionAndRotation(new Vector3(4.5f, 0f, 4f), Quaternion.identity);
        Scene.Frames(1);
        // The goose takes the gardener's spare cup in its beak by the cup's first handle.
        goose.holder.PickUp(cup.beakHandles[0]);

        Assert.True(Engine.FramesUntil(() => brain.currentState == brain.brainStates.chaseState, 60));
        Assert.Same(cup, brain.knows.closestKnowsGooseWithMyItem.hasThisItemOfMine.prop);
        // in the garden's zone the chase sets the music's mood
        MusicMachine.instance.PlayNextBite();
        Assert.Equal(MusicMood.HighEnergy, MusicMachine.instance.musicDecider.currentMood);
        bool shooed = false;
        // justShooed may be true on only one frame, so it is ORed into shooed across frames. The
        // condition needs a shoo at some point and an empty beak now. The |= runs on every call,
        // even after shooed is true.
        Assert.True(Engine.FramesUntil(() => (shooed |= goose.justShooed) && goose.holder.holding == null, 120));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == cup, 400));
        Assert.True(Engine.FramesUntil(() => brain.holder.holding == null, 400));
        // The cup must end within 0.01 units of where it started.
        Assert.True((cup.transform.position - home).magnitude < 0.01f);
        Scene.NoExceptions();
    }

    [Fact]
    public void PersonShoosAGooseInTheirWayAndStepsBackFromItBetweenShoos()
    {
        Brain brain = World();
        Goose goose = GameManager.instance.allGeese[0];
        // A spot 0.4 units in front of the person.
        Vector3 spot = brain.transform.position + brain.transform.forward * 0.4f;
        bool shooed = false, steppedBack = false;
        // At most 60 frames, stopping early once a step back is seen.
        for (int i = 0; i < 60 && !steppedBack; i++)
        {
            // the goose stands still right in front of the person
            goose.transform.position = spot;
            // Zeroing the velocity each frame keeps the push from the shoo from carrying the goose
            // away.
            goose.rb.velocity = Vector3.zero;
            Scene.Frame();
            shooed |= goose.justShooed;
            // The vector from the person to their navigation target.
            Vector3 step = brain.target.transform.position - brain.transform.position;
            // A step back needs all of these: a shoo has happened, the brain is in defendState,
            // the target is more than 0.5 away, and the target points away from the goose
            // (negative dot product). For example, goose 0.4 ahead and target 0.6 behind gives a
            // dot product of -0.24.
            steppedBack = shooed && brain.currentState == brain.brainStates.defendState
                && step.magnitude > 0.5f && Vector3.Dot(step, goose.transform.position - brain.transform.position) < 0f;
        }
        Assert.True(steppedBack);
        Scene.NoExceptions();
    }

    [Fact]
    public void PersonHerdsAGooseOutOfTheirPatchTowardsItsGate()
    {
        Brain brain = World();
        Goose goose = GameManager.instance.allGeese[0];
        ShooZone patch = WorldScene.shooZone;
        // The goose is dropped at the patch's centre, inside its zone.
        goose.transform.position = patch.transform.position;
        Assert.True(Scene.FramesUntil(() => brain.currentState == brain.brainStates.herdState, 100));
        Assert.Contains(patch, goose.shooZones);
        Assert.Same(patch, brain.brainStates.herdState.mostRecentShooZone);

        bool shooed = false;
        // Allows up to 600 frames for a shoo to be seen and for the goose to be in no zone at all.
        Assert.True(Scene.FramesUntil(() => (shooed |= goose.justShooed) && goose.shooZones.Count == 0, 600));
        // The goose must leave on the +z side, more than 1 unit past the patch's centre.
        Assert.True(goose.transform.position.z > patch.transform.position.z + 1f);
        Assert.True(Scene.FramesUntil(() => brain.currentState != brain.brainStates.herdState, 100));
        Scene.NoExceptions();
    }

    [Fact]
    public void GooseStandingStillInAPoseIsTakenForAPropUntilItMoves()
    {
        Brain brain = World();
        Goose goose = GameManager.instance.allGeese[0];
        // Uses the first GoosePose found in the scene.
        GoosePose pose = Object.FindObjectOfType<GoosePose>();
        goose.transform.position = pose.transform.position + new Vector3(0f, 0f, -0.5f);
        // Standing 0.5 units behind the pose is enough for the poser to take it up.
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == pose, 100));
        Assert.Same(goose.poseState, goose.currentState);
        // Kinematic, so physics does not drift the goose off the pose, which the 0.05-unit check
        // after 10 frames confirms.
        Assert.True(goose.rb.isKinematic);
        Scene.Frames(10);
        Assert.True((goose.transform.position - pose.transform.position).magnitude < 0.05f);

        // the gardener walks past the pose on the way back to their job
        brain.agent.Warp(pose.transform.position + new Vector3(-2f, 0f, -2f));
        KnowsGoose knowsGoose = brain.knows.GetKnowsGoose(goose);
        Scene.Frames(2);
        // The gardener registers the goose as a disguise but not as a goose.
        Assert.True(knowsGoose.isSeenAsDisguise);
        Assert.False(knowsGoose.isSeen);

        Player p0 = ReInput.players.GetPlayer(0);
        // Pushing the move stick forward ends the pose within 5 frames.
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == null, 5));
        Assert.Same(goose.normalState, goose.currentState);
        Assert.True(Engine.FramesUntil(() => knowsGoose.isSeen, 5));
        // Being seen right after the pose breaks triggers the surprise reaction.
        Assert.Same(brain.brainStates.reactionDisguiseSurprise, brain.currentState);
        Scene.NoExceptions();
    }

    [Fact]
    public void GardenerHearingAHonkRingsTheBellAsThePicnicGoalDoes()
    {
        Scene.World();
        // The bell is the switch system reached through the honk trigger's switch reference.
        SwitchSystem bell = Object.FindObjectOfType<HearHonkSwitchTrigger>().switchReference.peckSwitch.switchSystem;
        // Any change from the recorded state counts as ringing, whichever state it moves to.
        int rung = bell.currentState;
        Scene.Press(RewiredConsts.Action.Honk);
        Assert.NotEqual(rung, bell.currentState);
        Assert.NotEmpty(FMODUnity.RuntimeManager.Playing("event:/World/Bell"));

        rung = bell.currentState;
        // Awarding a goal goes through the event named "award-" plus the goal name.
        SwitchEventManager.TriggerEvent("award-" + WorldScene.goalName);
        Assert.NotEqual(rung, bell.currentState);
        Scene.NoExceptions();
    }

    /// The gardener stays where they stand, facing +z, looking at the ground ahead.
    static Brain StillGardener()
    {
        Brain brain = World();
        // With jobs and visiting turned off and the current job cancelled, the gardener has
        // nowhere to go.
        brain.allowPropJobs = false;
        brain.allowVisiting = false;
        brain.brainStates.propJobState.CancelCurrentJob();
        Scene.Frames(3);
        brain.agent.Warp(new Vector3(4f, 0f, 3f));
        // Setting the target to the warp spot keeps the agent from walking back.
        brain.SetTarget(new Vector3(4f, 0f, 3f));
        Scene.Frames(2);
        // The facing is set only after the frames have run, so any turn made while settling is
        // undone. Identity faces +z.
        brain.transform.rotation = Quaternion.identity;
        return brain;
    }

    [Fact]
    public void OnlyAPropMovedPastItsHomesToleranceNeedsTidyingAndOneGoneFromViewIsMissing()
    {
        Brain brain = StillGardener();
        KnowsProp Knows(Prop p) => brain.knows.GetKnowsProp(p);
        Prop cup = WorldScene.personSpareProp;
        Prop trowel = WorldScene.personProp;

        // a nudge stays at home, as does a prop within its home's distance tolerance, however turned
        trowel.transform.position += new Vector3(0.1f, 0f, 0f);
        // Widens the cup's home tolerance to 0.5 so the 0.3-unit move and 90° turn on the next
        // line stay within it.
        cup.startHome.distanceTolerance = 0.5f;
        cup.transform.SetPositionAndRotation(cup.transform.position + new Vector3(0.3f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f));
        Scene.Frames(3);
        Assert.Equal(KnowsProp.PositionState.AtHome, Knows(trowel).positionState);
        Assert.Equal(KnowsProp.PositionState.AtHome, Knows(cup).positionState);

        // The trowel, nudged 0.1 units and still at home before, counts as out of place after this
        // 45° turn alone.
        trowel.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        // Far out of view, so the cup counts as missing, not out of place.
        cup.transform.position = new Vector3(20f, 0f, 20f);
        Scene.Frames(3);
        Assert.Equal(KnowsProp.PositionState.OutOfPlace, Knows(trowel).positionState);
        Assert.True(Knows(trowel).needsTidying);
        Assert.Same(Knows(trowel), brain.knows.closestKnowsItemThatNeedsTidying);
        Assert.Equal(KnowsProp.PositionState.Missing, Knows(cup).positionState);
        Assert.Same(Knows(cup), brain.knows.closestMissingKnowsItem);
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
        // The shock reaction is not even queued.
        Assert.False(brain.brainStates.reactionSwitchShock.isDesired);

        // in view, the bad state is seen: the owner is shocked, then goes to set it right
        brain.agent.Warp(tap.transform.position + new Vector3(0f, -0.4f, -2f));
        Scene.Frames(1);
        Assert.True(knowsTap.isInBadState);
        // After one frame, the shock may still be queued or may already be running.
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
        GoosePose disguise = Object.FindObjectOfType<GoosePose>();
        // Two units ahead of the still gardener at (4, 0, 3). The clip and Hidden impression are
        // set before activation.
        GoosePose hidden = Create<GoosePose>("hidden pose", new Vector3(4f, 0f, 5f), p => {
            p.clip = new AnimationClip { name = "poseHidden" };
            p.impressionType = GoosePose.ImpressionType.Hidden;
        });
        // Puts the goose into the hidden pose directly, without walking it there.
        goose.goosePoser.Activate(hidden);
        Scene.Frames(5);
        Assert.False(knowsGoose.isSeen);
        Assert.False(knowsGoose.isSeenAsDisguise);
        // a shoo throws the goose out of any pose
        goose.Shoo(brain.gameObject);
        Assert.Null(goose.goosePoser.currentPose);
        Scene.Frames(40);

        // Lets a honk from this pose be seen.
        disguise.honksCanBeSeen = true;
        goose.transform.position = disguise.transform.position + new Vector3(0f, 0f, -0.2f);
        Scene.Frames(3);
        Player p0 = ReInput.players.GetPlayer(0);
        // The stick is pushed before the pose is entered, so it is already held on entry.
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        goose.goosePoser.Activate(disguise);
        // Two units on -z from the disguise; the target is set to the same spot so the gardener
        // stays put.
        brain.agent.Warp(disguise.transform.position + new Vector3(0f, 0f, -2f));
        brain.SetTarget(disguise.transform.position + new Vector3(0f, 0f, -2f));
        Scene.Frames(2);
        // Faces +z, toward the disguise.
        brain.transform.rotation = Quaternion.identity;
        Scene.Frames(3);
        // the stick was held on entering: it must drop before a push leaves the pose
        Assert.Same(disguise, goose.goosePoser.currentPose);
        Assert.True(knowsGoose.isSeenAsDisguise);
        p0.SetButton(RewiredConsts.Action.Honk, true);
        // Honking with the stick still held reveals the goose within 5 frames.
        Assert.True(Engine.FramesUntil(() => knowsGoose.isSeen, 5));
        Assert.False(knowsGoose.isSeenAsDisguise);
        p0.SetButton(RewiredConsts.Action.Honk, false);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 0f);
        Scene.Frames(2);
        // Neither the honk nor letting go of the stick ends the pose.
        Assert.Same(disguise, goose.goosePoser.currentPose);
        p0.SetAxis(RewiredConsts.Action.Move_Y, 1f);
        // A fresh push after the release leaves the pose within 5 frames.
        Assert.True(Engine.FramesUntil(() => goose.goosePoser.currentPose == null, 5));
        Scene.NoExceptions();
    }
}
