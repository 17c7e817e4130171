/*
 * Drives the goose through whole-world scenes. Each test builds the world with Scene.World, moves
 * player 0 through its Rewired axes and buttons or through raw mouse and keyboard elements, and
 * steps frames. It then checks the goose's state, the props it holds or drags, switch states, the
 * gardener's brain state and the FMOD event instances recorded in RuntimeManager.instances.
 * InReachOf places the goose where its beak reaches a handle, and Gardener and Behind set up the
 * honk test around the one person in the world. Most tests end with Scene.NoExceptions.
 */
using System.Linq;
using FMODUnity;
using Rewired;
using UnityEngine;
using Xunit;

/// The goose's own jobs: walk, run and sneak; flap; honk at a person; carry and drag props; peck switches.
public class GooseTests
{
    /// <summary>
    /// Fetched anew on each use, so each test drives player 0 of the world it just built.
    /// </summary>
    static Player P0 { get { return ReInput.players.GetPlayer(0); } }

    [Fact]
    public void MoveStickWalksAndTurnsTheGooseRunIsFasterAndSneakingIsQuieter()
    {
        Goose goose = Scene.World();

        // Fifty frames of full right stick turn the goose to face +x within 5 degrees and bring it
        // to a walking speed of 2, to two decimals.
        P0.SetAxis(RewiredConsts.Action.Move_X, 1f);
        Scene.Frames(50);
        Assert.True(goose.transform.position.x > 1f);
        Assert.True(Vector3.Angle(goose.transform.forward, Vector3.right) < 5f);
        float walkSpeed = goose.lateralVelocity;
        Assert.Equal(2f, walkSpeed, 2);

        // Holding Run for 40 frames lifts the speed above 3.9; two frames after release the goose
        // is back in its normal state.
        P0.SetButton(RewiredConsts.Action.Run, true);
        Scene.Frames(40);
        Assert.True(goose.isRunning);
        Assert.True(goose.lateralVelocity > 3.9f);
        P0.SetButton(RewiredConsts.Action.Run, false);
        Scene.Frames(2);
        Assert.Same(goose.normalState, goose.currentState);

        // A full crouch axis makes the goose sneak: its walk loudness drops below 0.1 and its
        // speed below 1.1, about half the walking speed.
        P0.SetAxis(RewiredConsts.Action.Crouch, 1f);
        Scene.Frames(40);
        Assert.True(goose.isSneaking);
        Assert.True(goose.walkLoudness < 0.1f);
        Assert.True(goose.lateralVelocity < 1.1f);
        Scene.NoExceptions();
    }

    [Fact]
    public void HoldingTheMouseButtonWalksTheGooseTowardThePointer()
    {
        Goose goose = Scene.World();
        Camera camera = GameManager.instance.mainCamera;
        Vector3 seen = camera.WorldToViewportPoint(goose.transform.position);
        // The pointer is put 300 pixels right of where the goose shows on screen; with no button
        // held, the goose must stay put.
        ReInput.controllers.Mouse.screenPosition = new Vector2(seen.x * camera.pixelWidth + 300f, seen.y * camera.pixelHeight);
        Scene.Frames(10);
        Assert.True(goose.transform.position.x < 0.01f);

        // Holding mouse element 3 for 60 frames walks the goose toward the pointer, so it ends
        // past x = 1, facing within 15 degrees of +x.
        ReInput.controllers.Mouse.SetElement(3, 1f);
        Scene.Frames(60);
        ReInput.controllers.Mouse.SetElement(3, 0f);
        Assert.True(goose.transform.position.x > 1f);
        Assert.True(Vector3.Angle(goose.transform.forward, Vector3.right) < 15f);
        Scene.NoExceptions();
    }

    [Fact]
    public void FlapButtonSpreadsAndFoldsTheWings()
    {
        Goose goose = Scene.World();

        // A held flap axis turns on the wings bool and brings the flap animation layer, which must
        // exist past the base layer, above 0.9 weight; 30 frames after release the flapping stops.
        P0.SetAxis(RewiredConsts.Action.FlapAxis, 1f);
        Scene.Frames(20);
        Assert.True(goose.gooseWings.isFlapping);
        Assert.True(goose.gooseEngine.GetBool(GooseAnimationParameters.wingsBool));
        int flapLayer = goose.gooseEngine.GetLayerIndex(GooseWings.flapLayerName);
        Assert.True(flapLayer > 0);
        Assert.True(goose.gooseEngine.GetLayerWeight(flapLayer) > 0.9f);

        P0.SetAxis(RewiredConsts.Action.FlapAxis, 0f);
        Scene.Frames(30);
        Assert.False(goose.gooseWings.isFlapping);
        Scene.NoExceptions();
    }

    [Fact]
    public void GooseFootSteppingOnAPropSoundsAStep()
    {
        Goose goose = Scene.World();
        Vector3 crate = WorldScene.heavyProp.transform.position;
        // The goose is placed a metre above the crate first, and the recorded sounds are cleared
        // after it settles, so only the step down onto the crate is counted.
        goose.transform.position = crate + Vector3.up;
        Scene.Frames(2);
        RuntimeManager.instances.Clear();
        goose.transform.position = crate;
        Scene.Frames(2);
        // each foot steps on it
        Assert.Equal(2, RuntimeManager.instances.Count(i => i.path == "event:/Goose/FootstepGrass"));
        Scene.NoExceptions();
    }

    /// The gardener, kept idle (no jobs once the dig under way ends), with the sounds so far forgotten.
    static Brain Gardener()
    {
        // Single throws unless the world holds exactly one brain; with prop jobs off, the gardener
        // gets up to 300 frames to come back to idle, or the assertion fails.
        Brain gardener = GameCollections.Instance.allBrains.Single();
        RuntimeManager.instances.Clear();
        gardener.allowPropJobs = false;
        gardener.brainStates.propJobState.isDesired = false;
        Assert.True(Scene.FramesUntil(() => gardener.currentState == gardener.brainStates.idleState, 300));
        return gardener;
    }

    static Vector3 Behind(Brain brain, float distance)
    {
        // The backward direction is flattened before normalizing, so the point lies on y = 0 at
        // the given distance: a gardener at (2, 1, 5) facing +z, with distance 4, gives (2, 0, 1).
        Vector3 back = -brain.transform.forward;
        back.y = 0f;
        return new Vector3(brain.transform.position.x, 0f, brain.transform.position.z) + back.normalized * distance;
    }

    /// Puts the goose on the ground just short of the handle, facing +z, so its beak reaches it.
    static void InReachOf(Goose goose, Transform handle)
    {
        // A handle at (1, 0.3, 2) puts the goose at (1, 0, 1.65) with no rotation; two frames let
        // the new pose take effect before a press.
        goose.transform.SetPositionAndRotation(new Vector3(handle.position.x, 0f, handle.position.z - 0.35f), Quaternion.identity);
        Scene.Frames(2);
    }

    [Fact]
    public void BeakGrabsCarriesAndDropsAProp()
    {
        Goose goose = Scene.World();
        Prop apple = WorldScene.lightProp;
        InReachOf(goose, apple.beakHandles[0].transform);
        Assert.True(goose.isHighlightingItem);

        // Grabbing a light prop parents it to the goose and links holder and prop both ways.
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Same(apple, goose.holder.holding);
        Assert.Same(goose.holder, apple.heldBy);
        Assert.True(apple.transform.IsChildOf(goose.transform));

        P0.SetAxis(RewiredConsts.Action.Move_X, 1f);
        Scene.Frames(60);
        P0.SetAxis(RewiredConsts.Action.Move_X, 0f);
        // Carried for 60 frames to the right, the apple stays within 0.2 of the goose's hold
        // point.
        Assert.True(apple.transform.position.x > 1f);
        Assert.True((apple.transform.position - goose.holdParent.position).magnitude < 0.2f);

        // The second press drops it: both links are cleared, it leaves the goose's hierarchy and
        // its rigidbody is no longer kinematic.
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Null(goose.holder.holding);
        Assert.Null(apple.heldBy);
        Assert.False(apple.transform.IsChildOf(goose.transform));
        Assert.False(apple.rb.isKinematic);
        Scene.NoExceptions();
    }

    [Fact]
    public void BeakDragsAHeavyProp()
    {
        Goose goose = Scene.World();
        Prop crate = WorldScene.heavyProp;
        BeakHandle handle = crate.beakHandles[0];
        InReachOf(goose, handle.transform);

        // A heavy prop is dragged, not held: the holder stays empty and the goose gets a
        // ConfigurableJoint tied to the handle's rigidbody.
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.True(goose.dragger.active);
        Assert.Null(goose.holder.holding);
        Assert.Same(goose, handle.isBeingDraggedBy);
        Assert.True(goose.GooseHasItem(crate));
        Assert.True(crate.propPhysics.isBeingDragged);
        Assert.Same(handle.rb, goose.GetComponent<ConfigurableJoint>().connectedBody);
        // grabbed a little past the joint's limit, the crate is drawn in, not launched at the goose
        Scene.Frames(10);
        Assert.True(crate.rb.velocity.magnitude < 0.5f, crate.rb.velocity.ToString());

        // pulling back: the goose keeps facing the handle and backs away at the drag speed; the joint
        // holds the handle within its limit of the goose's anchor, so the crate comes along, dragged
        // along the ground rather than hauled up
        ConfigurableJoint joint = goose.GetComponent<ConfigurableJoint>();
        float limit = joint.linearLimit.limit;
        Vector3 start = goose.transform.position;
        Vector3 crateStart = crate.transform.position;
        P0.SetAxis(RewiredConsts.Action.Move_Y, -1f);
        for (int i = 0; i < 20; i++)
        {
            Scene.Frame();
            // Checked on each of the 20 frames, with 0.001 of tolerance on the joint's limit.
            Assert.True(Vector3.Distance(goose.transform.TransformPoint(joint.anchor), handle.transform.position) < limit + 0.001f);
            Assert.True(handle.transform.position.y < 1f);
        }
        P0.SetAxis(RewiredConsts.Action.Move_Y, 0f);
        // The goose backs off more than 0.3 along -z, and the crate moves more than 0.15 along the
        // goose's flattened direction of travel.
        Assert.True(goose.transform.position.z < start.z - 0.3f);
        Vector3 toHandle = handle.transform.position - goose.transform.position;
        toHandle.y = 0f;
        Assert.True(Vector3.Angle(goose.transform.forward, toHandle) < 5f);
        // the head is turned toward the handle: the beak points at it
        Assert.True(Vector3.Dot((goose.holdParent.position - goose.head.position).normalized, toHandle.normalized) > 0.9f);
        Vector3 away = goose.transform.position - start;
        away.y = 0f;
        Assert.True(Vector3.Dot(crate.transform.position - crateStart, away.normalized) > 0.15f);

        // Releasing removes the joint from the goose and clears the drag on both the handle and
        // the prop physics.
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.False(goose.dragger.active);
        Assert.Null(handle.isBeingDraggedBy);
        Assert.False(crate.propPhysics.isBeingDragged);
        Assert.Null(goose.GetComponent<ConfigurableJoint>());

        // released, the crate stays behind while the goose walks off sideways on the ground
        Vector3 released = crate.transform.position;
        P0.SetAxis(RewiredConsts.Action.Move_X, 1f);
        Scene.Frames(30);
        P0.SetAxis(RewiredConsts.Action.Move_X, 0f);
        // After 30 frames of walking right, the goose is over half a metre past the crate's
        // release point and still at height 0, while the crate has moved at most 0.01 in x.
        Assert.True(goose.transform.position.x > released.x + 0.5f);
        Assert.Equal(0f, goose.transform.position.y, 3);
        Assert.True(crate.transform.position.x < released.x + 0.01f);
        Scene.NoExceptions();
    }

    [Fact]
    public void PeckingASwitchRunsItsEffectAndAGrabTriggerPecksItToo()
    {
        Goose goose = Scene.World();
        PeckSwitch tap = WorldScene.peckSwitch;
        SwitchSystem system = tap.switchSystem;
        GameObject spray = system.GetComponent<ToggleSwitchEffect>().entireObject;
        Assert.False(spray.activeSelf);

        InReachOf(goose, tap.transform);
        // A peck flips the switch system to state 1 and turns the spray on, with nothing held in
        // the beak; a second peck returns it to 0.
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Equal(1, system.currentState);
        Assert.True(spray.activeSelf);
        Assert.True(tap.IsInBadState());
        Assert.Null(goose.holder.holding);

        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Equal(0, system.currentState);
        Assert.False(spray.activeSelf);

        // a trigger on the apple pecks the tap when a goose grabs the apple
        GameObject triggerObject = new GameObject("tap on grab");
        // Kept inactive while it is parented to the apple and its fields are set, so the trigger
        // is enabled only once it points at the tap and ignores humans.
        triggerObject.SetActive(false);
        triggerObject.transform.SetParent(WorldScene.lightProp.transform, false);
        GrabAndDropSwitchTrigger trigger = triggerObject.AddComponent<GrabAndDropSwitchTrigger>();
        trigger.grabSwitch.directReference = tap;
        trigger.triggerForHuman = false;
        triggerObject.SetActive(true);
        InReachOf(goose, WorldScene.lightProp.beakHandles[0].transform);
        // Grabbing the apple both holds it and pecks the tap back to state 1.
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Same(WorldScene.lightProp, goose.holder.holding);
        Assert.Equal(1, system.currentState);
        Assert.True(spray.activeSelf);
        Scene.NoExceptions();
    }

    [Fact]
    public void ADroppedPropSoundsItsGrabReleaseAndLanding()
    {
        Goose goose = Scene.World();
        InReachOf(goose, WorldScene.lightProp.beakHandles[0].transform);
        // Grab, then drop straight away; so far the only prop sounds are grab and release, in that
        // order.
        Scene.Press(RewiredConsts.Action.Beak);
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Equal(new[] { "event:/Props/Grab", "event:/Props/Release" }, RuntimeManager.instances.Select(i => i.path).Where(p => p.StartsWith("event:/Props/")));
        // it lands on the ground, a static layer: the first landing since its start in the world sounds
        Assert.True(Scene.FramesUntil(() => RuntimeManager.instances.Any(i => i.path == "event:/Props/Impact"), 50));
        Scene.NoExceptions();
    }

    [Fact]
    public void RunAndSneakToggleSettingsLatchOnOnePress()
    {
        Goose goose = Scene.World();
        // A value of 1 makes Run and Crouch latch: one press starts running or sneaking and the
        // next press stops it.
        SettingsWardrobe.GetPerPlayerSetting(0).RunToggle.Value = 1;
        SettingsWardrobe.GetPerPlayerSetting(0).BendToggle.Value = 1;

        Scene.Press(RewiredConsts.Action.Run);
        Scene.Frames(5);
        Assert.True(goose.isRunning);
        Scene.Press(RewiredConsts.Action.Run);
        Assert.False(goose.isRunning);

        Scene.Press(RewiredConsts.Action.Crouch);
        // Sneaking is given 30 frames to set in and to end, while running is expected to stop on
        // the press itself.
        Scene.Frames(30);
        Assert.True(goose.isSneaking);
        Scene.Press(RewiredConsts.Action.Crouch);
        Scene.Frames(30);
        Assert.False(goose.isSneaking);
        Scene.NoExceptions();
    }

    [Fact]
    public void BeakGrabsNothingBehindOutOfReachOrNotForGoose()
    {
        Goose goose = Scene.World();
        BeakHandle handle = WorldScene.lightProp.beakHandles[0];

        InReachOf(goose, handle.transform);
        // Three presses that must all grab nothing: one facing away from the handle, one 0.5
        // further back along -z, and one on a handle marked notForGoose.
        goose.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Scene.Frames(2);
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Null(goose.holder.holding);

        goose.transform.SetPositionAndRotation(goose.transform.position + new Vector3(0f, 0f, -0.5f), Quaternion.identity);
        Scene.Frames(2);
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Null(goose.holder.holding);

        handle.notForGoose = true;
        InReachOf(goose, handle.transform);
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Null(goose.holder.holding);
        Scene.NoExceptions();
    }

    [Fact]
    public void HonkIsHeardInRangeStartlesCloseByIsMuffledByAPropAndGoesUnheardFarAway()
    {
        Goose goose = Scene.World();
        Brain gardener = Gardener();

        // At 8 m the honk plays once, but the gardener stays idle.
        goose.transform.position = Behind(gardener, 8f);
        Scene.Frames(2);
        Scene.Press(RewiredConsts.Action.Honk);
        Assert.Single(RuntimeManager.instances, i => i.path == "event:/Goose/Honk");
        Assert.Same(gardener.brainStates.idleState, gardener.currentState);

        goose.transform.position = Behind(gardener, 4f);
        Scene.Frames(160);
        Scene.Press(RewiredConsts.Action.Honk);
        // At 4 m the honk is heard, and the gardener reacts to the noise; at 2 m, once idle again,
        // it is startled instead.
        Assert.True(goose.honkHearAtDistance.CanBeHeardBy(gardener));
        Assert.Same(gardener.brainStates.reactionHeardNoise, gardener.currentState);
        Assert.True(gardener.myAnimator.GetBool("isReacting"));
        // a "?" over the person's head
        Assert.Equal("questionMark punctuation", gardener.punctuates.currentlyPlayingSystem.name);
        Assert.True(gardener.punctuates.currentlyPlayingSystem.isPlaying);

        Assert.True(Scene.FramesUntil(() => gardener.currentState == gardener.brainStates.idleState, 600));
        goose.transform.position = Behind(gardener, 2f);
        Scene.Frames(160);
        Scene.Press(RewiredConsts.Action.Honk);
        Assert.Same(gardener.brainStates.reactionStartled, gardener.currentState);
        Assert.Equal("altert punctuation", gardener.punctuates.currentlyPlayingSystem.name);

        InReachOf(goose, WorldScene.lightProp.beakHandles[0].transform);
        Scene.Press(RewiredConsts.Action.Beak);
        Goose honkedWith = null;
        // Subscribed after the grab, so only the honk made with the apple held is seen.
        WorldScene.lightProp.propEvents.onHonkInMouth += (g, p) => honkedWith = g;
        Scene.Press(RewiredConsts.Action.Honk);
        Assert.Same(goose, honkedWith);
        // With the apple in the beak only the muffled honk plays; the plain honk count stays at 3,
        // from 8, 4 and 2 m, because the instances were cleared only in Gardener.
        Assert.Single(RuntimeManager.instances, i => i.path == "event:/Goose/HonkMuffled");
        Assert.Equal(3, RuntimeManager.instances.Count(i => i.path == "event:/Goose/Honk"));
        Scene.NoExceptions();
    }

    [Fact]
    public void NoGroundFoundBelowReadsAsTheRaysFullLengthAndADragStartsAtFullMovement()
    {
        Goose goose = Scene.World();
        // With no ground found, the normalized hit distance reads 1, and a drag that starts then
        // allows full movement, also 1.
        Assert.Equal(1f, goose.gooseGround.NormalizedHitDistance());
        InReachOf(goose, WorldScene.heavyProp.beakHandles[0].transform);
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.True(goose.dragger.active);
        Assert.Equal(1f, goose.gooseGround.AmountICanMoveDuringDrag());
    }
}
