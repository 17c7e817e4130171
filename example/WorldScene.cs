using System.Collections.Generic;
using System.Reflection;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The engine's part of loading the world scene (SceneList.mainScene): creates the objects that
/// scene holds, with the fields the scene would set, in the order a scene load wakes them.
/// Missing art is a blank placeholder.
/// </summary>
public static class WorldScene
{
    /// <summary>The prop a goose can carry in its beak (Holder).</summary>
    public static Prop lightProp;
    /// <summary>The prop too heavy to lift, which a goose drags (Dragger).</summary>
    public static Prop heavyProp;
    /// <summary>The person's own prop (starts in its home on the table).</summary>
    public static Prop personProp;
    /// <summary>The home the light prop must be put in to award the world's goal (goalName): its trigger zone awards it as the prop comes in, carried or snapped there.</summary>
    public static PropHome goalHome;
    /// <summary>The switch a goose pecks.</summary>
    public static PeckSwitch peckSwitch;
    /// <summary>The water zone.</summary>
    public static FloatieZone pond;
    /// <summary>The gardener's second prop, in its home on the ground; no job uses it, so it stays there until moved.</summary>
    public static Prop personSpareProp;
    /// <summary>The vegetable patch: the gardener herds geese out of it towards its gate (shooTowards).</summary>
    public static ShooZone shooZone;
    /// <summary>The in-game UI's notice of a completed goal or a new checklist item.</summary>
    public static GoalPopUp goalPopUp;

    /// <summary>
    /// The goose model's scale: the goose's root is scaled to its model's units, as the game's goose
    /// code takes for granted (Dragger's joint anchor and moved head collider are local points on it).
    /// Its parts' local positions and collider sizes are in those units, so they sit where they would
    /// at scale 1.
    /// </summary>
    public const float gooseScale = 0.1f;

    /// <summary>Where the light prop starts: two steps ahead of where the geese spawn.</summary>
    public static readonly Vector3 lightPropPosition = new Vector3(0f, 0.1f, 2f);
    /// <summary>Where the geese spawn (the area's GooseSpawn), facing +z.</summary>
    public static readonly Vector3 spawnPosition = Vector3.zero;

    /// <summary>Where the switch stands: to the geese's left as they spawn (walk Move_X -1, then peck).</summary>
    public static readonly Vector3 switchPosition = new Vector3(-1.5f, 0.4f, 0f);
    /// <summary>The middle of the pond, behind the geese as they spawn (walk Move_Y -1 to swim).</summary>
    public static readonly Vector3 pondPosition = new Vector3(0f, 0f, -3f);
    /// <summary>
    /// The ground's footprint (its top at y 0): the whole world the goose can walk on, walled at its
    /// edge, and the camera's fence.
    /// </summary>
    public static readonly Bounds groundBounds = new Bounds(new Vector3(10f, 0f, 17.5f), new Vector3(80f, 0f, 95f));
    /// <summary>The goal the light prop awards when it is brought into the goal home's zone.</summary>
    public const string goalName = "goalPicnic";

    /// <summary>The registered name of the transform the camera watches when no person is in the area (FolkMap.FolkArea.managedReference).</summary>
    public const string cameraFallbackName = "cameraFallback";

    /// <summary>
    /// Holds the prefabs (assets) the world instantiates: each is an active object under this
    /// inactive holder, so, like an asset, it never wakes itself while its copies come out active.
    /// </summary>
    static Transform assets;

    public static void Build()
    {
        GameObject assetHolder = new GameObject("assets");
        assetHolder.SetActive(false);
        assets = assetHolder.transform;

        // Managers first: the scene's objects register with them when they wake.
        GameManager gameManager = Create<GameManager>("GameManager", null, gm => {
            gm.allGeese = new List<Goose>();
            gm.propSharedData = ScriptableObject.CreateInstance<PropSharedData>();
            gm.propXraySharedData = ScriptableObject.CreateInstance<PropXraySharedData>();
            gm.propXraySharedData.iconPrefab = Child("xray icon", assets, Vector3.zero);
            gm.propXraySharedData.minDistanceFromGooseToTurnOn = 1.5f;
            gm.propXraySharedData.minDistanceFromGooseToTurnOff = 1f;
        });
        Create<GameCollections>("GameCollections", null, gc => {
            gc.allDestinations = new List<Destination>();
            gc.allTeleportPoints = new List<TeleportPoint>();
        });
        Create<SwitchEventManager>("SwitchEventManager");
        // the sounds all props share: the fallbacks for a prop with none of its own, water and drags
        Create<SharedAudioEvents>("SharedAudioEvents", null, a => {
            a.fallbackImpact = "event:/Props/Impact";
            a.fallbackGrab = "event:/Props/Grab";
            a.fallbackRelease = "event:/Props/Release";
            a.eventWaterHead = "event:/Props/WaterHead";
            a.eventWaterTail = "event:/Props/WaterTail";
            a.waterMovementEvents.eventDefault = "event:/Props/WaterMovement";
            a.submergeEvents.eventDefault = "event:/Props/Submerge";
            a.emergeEvents.eventDefault = "event:/Props/Emerge";
            a.dragEvents.eventDefault = "event:/Props/Drag";
            a.dragDirtEvents.eventDefault = "event:/Props/DragDirt";
        });
        Create<CameraAngleManager>("CameraAngleManager");
        BuildCameraAngles();

        // The two geese; their objects wait switched off until a player honks them in.
        Goose goose = BuildGoose();
        Goose gooseB = Object.Instantiate(goose);
        gooseB.name = "Goose B";
        gooseB.playerNumber = 1;
        gameManager.allGeese.Add(goose);
        gameManager.allGeese.Add(gooseB);

        // Tug of war job the people do when a goose pulls on what they hold.
        Job tugOfWar = BuildJob("tugOfWarGeneric", null);
        gameManager.tugOfWarGenericJob = new JobReference { directReference = tugOfWar };

        BuildCamera(gameManager);
        // Switches off the brains and agents of people far from the camera's frame and off screen.
        Create<CullingManager>("Culling Manager");
        BuildInGameUI();
        GoalManager goalManager = Create<GoalManager>("GoalManager", null, g => {
            g.goals = new List<Goal>();
        });
        // Developer cheats (they act only when the settings allow cheats).
        Create<CheatManager>("CheatManager");
        Create<GameSpeedManager>("GameSpeedManager");

        // Where the camera rests when an area has nobody to watch, and where the finale tour ends.
        Create<ManagedReference>("camera fallback", null, r => { r.registeredName = cameraFallbackName; });
        Create<ManagedReference>("finale camera rest", null, r => { r.registeredName = "finaleCameraRest"; });

        // The intro's spawn, where a new game starts (GameSettings.spawnArea); the spawn of every
        // area without one falls back to this one. Goose B starts beside goose A.
        Create<GooseSpawn>("GooseSpawn", null, s => {
            s.area = GoalListArea.Intro;
            s.transform.position = spawnPosition;
            s.gooseBTransform = Child("goose B spawn", s.transform, new Vector3(0.6f, 0f, -0.4f)).transform;
        });

        personProp = BuildPerson();
        lightProp = BuildProp("apple", lightPropPosition, false);
        heavyProp = BuildProp("crate", new Vector3(3f, 0.2f, 0f), true);
        BuildGoalHome();
        peckSwitch = BuildTap();
        pond = BuildPond();
        BuildPicnicHunt();
        shooZone = BuildVegetablePatch();
        BuildZonesAndAmbience(gameManager);
        BuildAreas();
        BuildPose();
        BuildBells();
        BuildRadio();
        BuildIntroTitleStart();
        goalManager.speedyGoalTimer = BuildSpeedyGoalTimer();
        BuildSigns(goalManager.speedyGoalTimer);
        BuildOwl();
        BuildHonkHint();
        BuildGround();

        // Where the cheat teleport sends a goose, in order: the garden, then the high street (each at its area's zone).
        Create<TeleportPoint>("teleport garden", null, t => { t.order = 0; t.transform.position = new Vector3(2f, 0f, 7.6f); });
        Create<TeleportPoint>("teleport high street", null, t => { t.order = 1; t.transform.position = new Vector3(40f, 0f, 7f); });
    }

    /// <summary>
    /// Creates an object with one component inactive, lets setFields fill it, then activates it as a
    /// scene load does (Awake, OnEnable).
    /// </summary>
    static T Create<T>(string name, Transform parent = null, System.Action<T> setFields = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        T component = go.AddComponent<T>();
        setFields?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // a system the game plays itself (honk, shoo)
    static ParticleSystem Particles(string name, Transform parent)
    {
        ParticleSystem system = Child(name, parent, Vector3.zero).AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = system.main;
        main.playOnAwake = false;
        return system;
    }

    /// <summary>Sets a private serialized field, as the scene's serializer does.</summary>
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>A text mesh with its LocalizedText, on a new child object.</summary>
    static LocalizedText Text(string name, Transform parent)
    {
        GameObject go = Child(name, parent, Vector3.zero);
        go.AddComponent<TMPro.TextMeshPro>();
        return go.AddComponent<LocalizedText>();
    }

    static Goose BuildGoose()
    {
        GameObject go = new GameObject("Goose");
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Player");
        go.transform.position = spawnPosition;
        go.transform.localScale = Vector3.one * gooseScale;
        // A local point on the goose given in metres, turned into the model's units.
        Vector3 L(float x, float y, float z) { return new Vector3(x, y, z) / gooseScale; }

        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        CapsuleCollider body = go.AddComponent<CapsuleCollider>();
        body.center = L(0f, 0.25f, 0f);
        body.radius = 0.2f / gooseScale;
        body.height = 0.5f / gooseScale;
        Animator animator = go.AddComponent<Animator>();
        // the controller's layers: the wings' flapping, drag flapping and furl (GooseWings) and the poser's
        animator.runtimeAnimatorController = new RuntimeAnimatorController { name = "goose", layers = new[] {
            "Base Layer", GooseWings.flapLayerName, GooseWings.dragFlapLayerName, GooseWings.furlLayerName, "Posing" } };
        go.AddComponent<AimIK>();
        go.AddComponent<FABRIK>();
        Holder holder = go.AddComponent<Holder>();
        go.AddComponent<VisionTarget>();

        // neck and head: the beak (holdParent) sits under the head, the head collider beside it
        Transform neck = Child("neck", go.transform, L(0f, 0.25f, 0.1f)).transform;
        // the head at rest has the game's head bone's axes, which Dragger.FixHead turns toward a
        // dragged handle: the beak along its local -x; the beak keeps its place and its facing
        Transform head = Child("head", neck, L(0f, 0.2f, 0.1f)).transform;
        head.localRotation = Quaternion.Euler(90f, 90f, 0f);
        Transform beak = Child("beak", head, L(-0.15f, 0f, 0f)).transform;
        beak.localRotation = Quaternion.Inverse(head.localRotation);
        beak.gameObject.AddComponent<Grasper>();
        GameObject headCollider = Child("head collider", head, Vector3.zero);
        headCollider.AddComponent<SphereCollider>().radius = 0.08f / gooseScale;
        HearAtDistance hear = Child("honk hearing", head, Vector3.zero).AddComponent<HearAtDistance>();
        hear.distance = 6f;
        Transform behindNeck = Child("behind neck", neck, L(0f, 0f, -0.1f)).transform;
        GameObject lookTarget = Child("look target", go.transform, L(0f, 0.5f, 1f));
        GameObject highlight = Child("target highlight", assets, Vector3.zero);
        GameObject poseHighlight = Child("pose highlight", go.transform, Vector3.zero);
        ParticleAligner aligner = Child("coop strain", go.transform, Vector3.zero).AddComponent<ParticleAligner>();
        // the feet: a small trigger each at the ground, which steps as it meets what it stands on
        FootstepSoundEvents steps = ScriptableObject.CreateInstance<FootstepSoundEvents>();
        steps.walk = SurfaceEvents("event:/Goose/Footstep");
        foreach (string side in new[] { "L", "R" }) {
            GooseFoot foot = Foot("foot " + side, go.transform);
            foot.gameObject.layer = go.layer;
            foot.transform.localPosition = L(side == "L" ? -0.05f : 0.05f, 0.03f, 0f);
            SphereCollider sole = foot.gameObject.AddComponent<SphereCollider>();
            sole.isTrigger = true;
            sole.radius = 0.03f / gooseScale;
            foot.footstepSoundEvents = steps;
        }

        GooseTuningData tuning = ScriptableObject.CreateInstance<GooseTuningData>();
        tuning.name = "GooseTuningData";
        tuning.maxUpwardVelocity = 4f;
        tuning.maxMultiplayerDistance = 12f;
        tuning.multiplayerTurningBuffer = 3f;
        tuning.tuningSet = new GooseTuningSet {
            walking = new GooseTuning { maxSpeed = 2f, turnSpeedAtStationary = 720f, turnSpeedAtMaxSpeed = 360f, accelerationUp = 4f, accelerationDown = 6f },
            running = new GooseTuning { maxSpeed = 4f, turnSpeedAtStationary = 720f, turnSpeedAtMaxSpeed = 270f, accelerationUp = 3f, accelerationDown = 4f },
            sneaking = new GooseTuning { maxSpeed = 1f, turnSpeedAtStationary = 540f, turnSpeedAtMaxSpeed = 360f, accelerationUp = 4f, accelerationDown = 6f },
            dragTuning = new DragTuning { speed = 1f, allowCorrection = true, correctionAngle = 60f, freeAimDistance = 0.6f, fullyCorrectedDistance = 0.2f },
        };

        Goose goose = go.AddComponent<Goose>();
        goose.playerNumber = 0;
        goose.tuningData = tuning;
        goose.holdParent = beak;
        goose.lookTarget = lookTarget;
        goose.targetHighlightPrefab = highlight;
        goose.goosePoseHighlighter = poseHighlight;
        goose.honkHearAtDistance = hear;
        goose.iconEmoter.system = Particles("player icon", go.transform);
        // the goose walks toward the mouse while its button is held, as its keyboard picture says
        goose.useMouseAim = true;
        goose.mouseAimScalar = 4f;
        goose.centerAroundGoose = true;
        goose.runningnessSmoothTime = 0.1f;
        goose.runningnessGracePeriod = 0.3f;
        goose.runningnessMinSpeed = 1f;
        goose.isRunningByDefaultMinSpeed = 3f;
        goose.gooseNeck.behindTestPoint = behindNeck;
        goose.gooseNeck.aboveTestPoints = new[] { head };
        goose.gooseNeck.belowTestPoints = new[] { beak };
        goose.gooseNeckEvents.soundMinSpeed = 2f;
        goose.gooseNeckEvents.downTrafficCopPos = 0.6f;
        goose.gooseNeckEvents.upTrafficCopPos = 0.4f;
        goose.gooseNeckEvents.neckDownSoundEvent = "event:/Goose/NeckDown";
        goose.gooseNeckEvents.neckUpSoundEvent = "event:/Goose/NeckUp";
        goose.gooseWings.furlMode = GooseWings.FurlMode.Damped;
        goose.gooseWings.smoothTime = 0.1f;
        goose.gooseWings.flapLayerCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        goose.gooseHonker.honkAudioEvent = "event:/Goose/Honk";
        goose.gooseHonker.muffledHonkAudioEvent = "event:/Goose/HonkMuffled";
        goose.gooseHonker.honkParticleSystem = Particles("honk particles", head);
        goose.gooseHonker.muffledHonkParticleSystem = Particles("muffled honk particles", head);
        goose.gooseBeak.beakBlockingLayers = LayerMask.GetMask("Static", "Default");
        goose.gooseBeak.beakTimeOutAfterShoo = 0.5f;
        goose.gooseShooer.shooParticleSystem = Particles("shoo particles", go.transform);
        goose.gooseCameraHelper.distance = 0.5f;
        goose.gooseCameraHelper.dampTime = 0.2f;
        goose.gooseSounds.pressHonkToStartEvent = "event:/Goose/HonkToStart";
        goose.gooseSounds.beakEvent = "event:/Goose/Beak";
        goose.gooseSounds.targetShowEvent = "event:/UI/TargetShow";
        goose.gooseSounds.targetHideEvent = "event:/UI/TargetHide";
        goose.gooseSounds.fallInWaterEvent = "event:/Goose/FallInWater";
        goose.gooseSounds.eventWaterMovement = "event:/Goose/WaterMovement";
        goose.gooseSounds.eventWaterMovementHead = "event:/Goose/WaterMovementHead";
        goose.gooseSounds.eventWaterMovementTail = "event:/Goose/WaterMovementTail";
        goose.gooseSounds.waterMovementMinCutoff = 0.2f;
        goose.gooseSounds.waterMovementMaxVelocity = 2f;
        goose.gooseSwimmer.swimmingnessSmoothTime = 0.2f;
        goose.gooseSwimmer.floatieZones = new List<FloatieZone>();
        GooseGround ground = goose.gooseGround;
        ground.groundLayers = LayerMask.GetMask("Static", "Default", "Prop");
        ground.staticGroundLayers = LayerMask.GetMask("Static", "Default");
        ground.propLayers = LayerMask.GetMask("Prop");
        ground.castPoints = new[] { go.transform };
        ground.rayDistance = 0.3f;
        ground.radius = 0.1f;
        ground.smoothTime = 0.1f;
        ground.alwaysGrounded = true;
        goose.gooseGround = ground;
        goose.gooseEvents.corneringMinStickMagnitude = 0.8f;
        goose.gooseEvents.corneringMaxDot = -0.5f;
        goose.gooseEvents.corneringMinTime = 0.3f;
        goose.gooseLightBarHelper.flashDuration = 0.3f;
        goose.coopBondStrain.emoter.system = Particles("strain particles", go.transform);
        goose.coopBondStrain.aligner = aligner;
        goose.dragger.dragEmoter.system = Particles("drag strain particles", head);
        // after animation, turns the head of a goose dragging a prop toward the handle
        go.AddComponent<HeadFixer>();
        // The goose object stays switched off in the scene until a player honks
        // (GooseManager.Activate initializes it and switches it on).
        return goose;
    }

    /// <summary>
    /// The generic human prefab: the brain a SpecificPerson spawns, with its hands, agent, holder
    /// and walk target. Kept inactive, as an asset is, under the base scene's inactive holder of
    /// BaseManager's prefabs.
    /// </summary>
    public static GameObject BuildHumanPrefab(Transform prefabHolder)
    {
        GameObject go = new GameObject("generic human");
        go.SetActive(false);
        go.transform.SetParent(prefabHolder, false);
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Holder>();
        Imagines imagines = go.AddComponent<Imagines>();
        imagines.particleSys = Particles("imagine particles", go.transform);
        imagines.idealMaterial = new Material((Shader)null) { name = "ideal" };
        imagines.onShowEvent = "event:/Human/Imagine";
        // the hold points sit low in front, where the reach IK brings the hands to pick things up
        Child("left grasper", go.transform, new Vector3(0f, 0f, 0.1f)).AddComponent<Grasper>();
        Child("right grasper", go.transform, new Vector3(0f, 0f, 0.1f)).AddComponent<Grasper>();
        Brain brain = go.AddComponent<Brain>();
        brain.footstepperL = Foot("foot L", go.transform);
        brain.footstepperR = Foot("foot R", go.transform);
        brain.headParticles = Child("head particles", go.transform, Vector3.zero).transform;
        // the punctuation over the head ("!", "?" ...): a particle system for each of PunctuationMap's numbers
        List<PunctuationParticle> punctuation = new List<PunctuationParticle>();
        foreach (FieldInfo f in typeof(PunctuationMap).GetFields()) {
            punctuation.Add(new PunctuationParticle {
                stringName = f.Name, intName = (int)f.GetValue(null), particleSystem = Particles(f.Name + " punctuation", brain.headParticles) });
        }
        brain.punctuates.punctationParticles = punctuation.ToArray();
        brain.fallbackThrowPosition = Child("throw position", go.transform, new Vector3(0f, 1f, 1f)).transform;
        GameObject walkTarget = new GameObject("walk target");
        walkTarget.SetActive(false);
        walkTarget.AddComponent<NavMeshObstacle>();
        walkTarget.SetActive(true);
        walkTarget.transform.SetParent(go.transform, false);
        walkTarget.transform.SetParent(prefabHolder, false);
        brain.walkTargetPrefab = walkTarget;
        // the animator slots jobs and reactions play through, each a blank placeholder clip
        brain.jobPerformerGroup.boolParameterName = "isDoingJob";
        brain.jobPerformerGroup.intParameterName = "jobSlot";
        brain.reactionPerformerGroup.boolParameterName = "isReacting";
        brain.reactionPerformerGroup.intParameterName = "reactionSlot";
        for (int i = 0; i < 3; i++) {
            brain.jobPerformerGroup.defaultClips.Add(new AnimationClip { name = "placeholderJob" + i });
            brain.reactionPerformerGroup.defaultClips.Add(new AnimationClip { name = "placeholderReaction" + i });
        }
        // every reaction has its clip (a blank placeholder named after it, one second long)
        brain.defaultReactionSet = ScriptableObject.CreateInstance<ReactionSet>();
        foreach (FieldInfo f in typeof(ReactionSet).GetFields()) {
            if (f.FieldType == typeof(ReactionSet.ReactionParts)) {
                f.SetValue(brain.defaultReactionSet, new ReactionSet.ReactionParts { clip = new AnimationClip { name = f.Name, length = 1f } });
            }
        }
        brain.defaultTwoHandedReactionSet = ScriptableObject.CreateInstance<ReactionSet>();
        go.SetActive(true);
        return go;
    }

    /// <summary>One event for each of the surfaces a sound is chosen by: the name followed by the surface.</summary>
    static MultiSurfaceAudioEvents SurfaceEvents(string name)
    {
        return new MultiSurfaceAudioEvents {
            eventGrass = name + "Grass", eventConcrete = name + "Concrete", eventWood = name + "Wood",
            eventTable = name + "Table", eventDirt = name + "Dirt",
        };
    }

    /// <summary>A person's foot: the footstepper and the tracker of the ground it steps on.</summary>
    static GooseFoot Foot(string name, Transform parent)
    {
        GameObject go = Child(name, parent, Vector3.zero);
        GooseFoot foot = go.AddComponent<GooseFoot>();
        foot.surfaceTracker = go.AddComponent<SurfaceTracker>();
        return foot;
    }

    /// <summary>
    /// The gardener: a SpecificPerson (model with its bone hierarchy, IK) that spawns its brain in
    /// Awake, with their own prop in its home on a table and a digging job beside it.
    /// </summary>
    static Prop BuildPerson()
    {
        GameObject go = new GameObject("gardener");
        go.SetActive(false);
        go.transform.position = new Vector3(4f, 0f, 3f);
        GameObject model = Child("model", go.transform, Vector3.zero);
        Animator animator = model.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { name = "human" };
        model.AddComponent<SkinnedMeshRenderer>();
        Transform bone = Child("Bone", Child("skellington", model.transform, Vector3.zero).transform, Vector3.zero).transform;
        Transform hips = Child("hips", bone, new Vector3(0f, 1f, 0f)).transform;
        Transform spine = Child("spine", hips, new Vector3(0f, 0.1f, 0f)).transform;
        Transform chest = Child("chest", spine, new Vector3(0f, 0.3f, 0f)).transform;
        Transform neck = Child("neck", chest, new Vector3(0f, 0.2f, 0f)).transform;
        // The bones as the model's IK leaves them (the IK stand-in poses nothing): the head tilted
        // down to the ground ahead, the hands at hip height a little in front.
        Child("head", neck, new Vector3(0f, 0.1f, 0f)).transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
        foreach (string side in new[] { "L", "R" }) {
            float x = side == "L" ? -1f : 1f;
            Transform collar = Child("collar_" + side, chest, new Vector3(0.1f * x, 0.15f, 0f)).transform;
            Transform upper = Child("arm-upper_" + side, collar, new Vector3(0.1f * x, 0f, 0f)).transform;
            Transform lower = Child("arm-lower_" + side, upper, new Vector3(0f, -0.25f, 0f)).transform;
            Child("arm-lower_" + side + "_001", lower, new Vector3(0f, -0.7f, 0.2f));
            Transform legUpper = Child("leg-upper_" + side, hips, new Vector3(0.1f * x, 0f, 0f)).transform;
            Transform legLower = Child("Leg-lower_" + side, legUpper, new Vector3(0f, -0.45f, 0f)).transform;
            Transform foot = Child("foot_" + side, legLower, new Vector3(0f, -0.45f, 0f)).transform;
            Child("foot" + side + "Components", foot, Vector3.zero);
        }
        AimIK aim = go.AddComponent<AimIK>();
        aim.solver.bones = new[] { new IKSolver.Bone(), new IKSolver.Bone(), new IKSolver.Bone(), new IKSolver.Bone() };
        go.AddComponent<FullBodyBipedIK>();
        SpecificPerson person = go.AddComponent<SpecificPerson>();
        person.who = Folk.gardener;
        person.area = GoalListArea.Garden;
        // the body: what water and zones meet, moved by the brain's agent
        CapsuleCollider bodyCollider = go.AddComponent<CapsuleCollider>();
        bodyCollider.center = new Vector3(0f, 0.9f, 0f);
        bodyCollider.height = 1.8f;
        bodyCollider.radius = 0.3f;
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.SetActive(true);

        // the table with the gardener's own prop in its home
        PropHome home = Create<PropHome>("trowel home", null, h => {
            h.transform.position = new Vector3(4f, 0.8f, 4f);
        });
        Prop ownProp = BuildProp("trowel", home.transform.position, false, p => {
            p.owner = Folk.gardener;
            p.startHome = home;
        });
        // a cup of the gardener's on the ground by the table, which no job uses
        PropHome cupHome = Create<PropHome>("cup home", null, h => {
            h.transform.position = new Vector3(4f, 0.075f, 4.5f);
        });
        personSpareProp = BuildProp("cup", cupHome.transform.position, false, p => {
            p.owner = Folk.gardener;
            p.startHome = cupHome;
        });
        // the gardener's work: digging a bed beside the table
        Create<Job>("gardener job", null, j => {
            j.transform.position = new Vector3(5f, 0f, 2f);
            j.clip = new AnimationClip { name = "dig", length = 4f };
            j.owner = Folk.gardener;
        });
        return ownProp;
    }

    /// <summary>
    /// The camera's angle map: one triangle wide enough to hold the whole garden, its three
    /// corners giving the same angle and a zoom limit that lets zooming out go further than the
    /// standard distance, and the fence (a box over the ground, the world's edge) the camera keeps to.
    /// </summary>
    static void BuildCameraAngles()
    {
        GameObject go = new GameObject("CameraAngleMap");
        go.SetActive(false);
        BoxCollider fenceBox = Child("camera fence", go.transform, groundBounds.center).AddComponent<BoxCollider>();
        fenceBox.size = new Vector3(groundBounds.size.x, 20f, groundBounds.size.z);
        // a volume the camera keeps to, nothing a body stands on or bumps into
        fenceBox.isTrigger = true;
        Transform corners = Child("garden angles", go.transform, Vector3.zero).transform;
        CameraAngleSample Corner(string name, Vector3 position) {
            CameraAngleSample sample = Child(name, corners, position).AddComponent<CameraAngleSample>();
            sample.cameraAngleData = new CameraAngleData { angle = new Vector3(40f, 0f, 0f), zoomLimit = 0.5f, multiplayerSpread = 0.5f };
            return sample;
        }
        CameraAngleMap map = go.AddComponent<CameraAngleMap>();
        map.label = "garden";
        map.quads = new CameraAngleQuad[0];
        map.tris = new[] {
            new CameraAngleTri {
                cornerA = Corner("corner A", new Vector3(-100f, 0f, -100f)),
                cornerB = Corner("corner B", new Vector3(0f, 0f, 200f)),
                cornerC = Corner("corner C", new Vector3(100f, 0f, -100f)),
                polygonData = new CameraAnglePolygonData {
                    cameraFence = new CameraFence { cameraFenceColliders = new Collider[] { fenceBox }, fenceMode = CameraFence.FenceMode.Intersection },
                },
            },
        };
        go.SetActive(true);
    }

    /// <summary>
    /// A switch: its system, the states it cycles through and what it does in each. The switch
    /// object is the system's child.
    /// </summary>
    static PeckSwitch BuildSwitch(string name, Vector3 position, SwitchStatus[] states, System.Action<GameObject> addEffects, System.Action<PeckSwitch> setFields = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        SwitchSystem system = go.AddComponent<SwitchSystem>();
        system.states = new PeckSwitchState[states.Length];
        for (int i = 0; i < states.Length; i++) system.states[i].status = states[i];
        addEffects(go);
        PeckSwitch peck = Child(name + " switch", go.transform, Vector3.zero).AddComponent<PeckSwitch>();
        setFields?.Invoke(peck);
        go.SetActive(true);
        return peck;
    }

    /// <summary>
    /// The garden tap: pecking it turns the sprinkler on (a bad state for its owner, the gardener,
    /// who comes to turn it off again); pecking again turns it off.
    /// </summary>
    static PeckSwitch BuildTap()
    {
        return BuildSwitch("garden tap", switchPosition, new[] { SwitchStatus.acceptable, SwitchStatus.bad }, go => {
            GameObject spray = Child("sprinkler spray", go.transform, new Vector3(0f, 0.5f, 0f));
            spray.SetActive(false);
            // the water it throws around the tap: it distresses a person in it
            BoxCollider sprayVolume = spray.AddComponent<BoxCollider>();
            sprayVolume.isTrigger = true;
            sprayVolume.size = new Vector3(3f, 2f, 3f);
            spray.AddComponent<MakeWet>().distressHumans = true;
            ToggleSwitchEffect toggle = go.AddComponent<ToggleSwitchEffect>();
            toggle.entireObject = spray;
            toggle.particleSys = Particles("sprinkler particles", go.transform);
            toggle.settings = new[] { false, true };
        }, peck => {
            peck.owner = Folk.gardener;
            peck.humanUseTime = 0.5f;
        });
    }

    /// <summary>
    /// Where the light prop must be brought: a home with a prop zone on it, whose trigger pecks
    /// a switch that raises the goal's award event ("award-" + goalName).
    /// </summary>
    static void BuildGoalHome()
    {
        PeckSwitch goalSwitch = BuildSwitch("picnic goal", new Vector3(-3f, 0f, 2f), new[] { SwitchStatus.acceptable, SwitchStatus.acceptable }, go => {
            EventSwitchEffect award = go.AddComponent<EventSwitchEffect>();
            award.eventId = "award-" + goalName;
            award.specificState = 1;
        }, peck => { peck.notForGoose = true; });

        GameObject go = new GameObject("apple goal home");
        go.SetActive(false);
        go.transform.position = new Vector3(-3f, 0f, 2f);
        goalHome = go.AddComponent<PropHome>();
        BoxCollider zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = new Vector3(0f, 0.3f, 0f);
        zone.size = new Vector3(1f, 0.6f, 1f);
        go.AddComponent<PropZone>();
        PropZoneSwitchTrigger trigger = go.AddComponent<PropZoneSwitchTrigger>();
        trigger.switchReference.directReference = goalSwitch;
        trigger.propReference.directReference = lightProp;
        trigger.triggerOnEnter = true;
        go.SetActive(true);
    }

    /// <summary>The pond: water 0.3 high in a trigger box; geese swim in it and props float.</summary>
    static FloatieZone BuildPond()
    {
        GameObject go = new GameObject("pond");
        go.SetActive(false);
        go.transform.position = pondPosition;
        BoxCollider water = go.AddComponent<BoxCollider>();
        water.isTrigger = true;
        water.center = new Vector3(0f, -0.2f, 0f);
        water.size = new Vector3(4f, 1f, 2f);
        FloatieZone zone = go.AddComponent<FloatieZone>();
        zone.waterLevel = 0.3f;
        zone.relativeToMe = true;
        // its water wets what is in it: a prop in it splashes, and drips once taken out
        MakeWet wet = go.AddComponent<MakeWet>();
        wet.causeDrips = true;
        wet.causeSplashes = true;
        // a slow current along the pond, towards +x
        GameObject current = Child("current", go.transform, Vector3.zero);
        current.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        current.AddComponent<FloatieCurrentPoint>().force = 0.01f;
        go.SetActive(true);
        return zone;
    }

    /// <summary>
    /// The picnic blanket: a scavenger hunt for the gardener's trowel (the sandwich's sub-goal) and
    /// the apple; both on it awards the picnic goal.
    /// </summary>
    static void BuildPicnicHunt()
    {
        GameObject go = new GameObject("picnic blanket");
        go.SetActive(false);
        go.transform.position = new Vector3(6f, 0f, -6f);
        BoxCollider zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(2f, 1f, 2f);
        ScavengerHunt hunt = go.AddComponent<ScavengerHunt>();
        hunt.SingleHuntables = new[] {
            new ScavengerHunt.SingleHuntable { propReference = new PropReference { directReference = personProp },
                subGoalInfo = new ScavengerHunt.SubGoalInfo { subGoalName = "subGoalSandwich" } },
            new ScavengerHunt.SingleHuntable { propReference = new PropReference { directReference = lightProp },
                subGoalInfo = new ScavengerHunt.SubGoalInfo { subGoalName = "subGoalApple" } },
        };
        hunt.huntCompleteEventName = "award-" + goalName;
        go.SetActive(true);
    }

    /// <summary>The vegetable patch beyond the gardener's table: geese in it are herded out through its gate.</summary>
    static ShooZone BuildVegetablePatch()
    {
        GameObject go = new GameObject("vegetable patch");
        go.SetActive(false);
        go.transform.position = new Vector3(7f, 0f, 4.5f);
        BoxCollider zone = go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = new Vector3(0f, 0.5f, 0f);
        zone.size = new Vector3(3f, 1f, 3f);
        ShooZone shoo = go.AddComponent<ShooZone>();
        shoo.owners = new List<Folk> { Folk.gardener };
        shoo.shooTowards = new[] { Child("patch gate", go.transform, new Vector3(0f, 0f, 4f)).transform };
        go.SetActive(true);
        return shoo;
    }

    /// <summary>
    /// The backyards' music zone (a goose in it plays their music) and the ambience: the garden's
    /// and the high street's volumes both reach the garden gate the camera starts at, the high
    /// street's also covers the high street's zone, the back
    /// gardens' lies beyond the backyards' zone, each with a sample; the camera rig carries the
    /// collider they detect.
    /// </summary>
    static void BuildZonesAndAmbience(GameManager gameManager)
    {
        GameObject music = new GameObject("backyards music");
        music.SetActive(false);
        music.transform.position = new Vector3(-10f, 0f, 10f);
        BoxCollider box = music.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 2f, 4f);
        GooseZone gooseZone = music.AddComponent<GooseZone>();
        MusicZone musicZone = music.AddComponent<MusicZone>();
        musicZone.gooseZone = gooseZone;
        musicZone.area = GoalListArea.Backyards;
        music.SetActive(true);

        GameObject rig = gameManager.cameraManager.gameObject;
        SphereCollider rigSphere = rig.AddComponent<SphereCollider>();
        rigSphere.radius = 0.5f;
        rigSphere.isTrigger = true;
        rig.AddComponent<Rigidbody>().isKinematic = true;
        gameManager.ambienceManager = Create<AmbienceManager>("AmbienceManager", null, a => a.eventName = "event:/Ambience");
        void Area(GoalListArea area, Vector3 volumeCenter, Vector3 volumeSize, Vector3 sample) {
            Create<AmbienceVolume>(area + " ambience", null, v => {
                v.area = area;
                v.transform.position = volumeCenter;
                BoxCollider volume = v.gameObject.AddComponent<BoxCollider>();
                volume.isTrigger = true;
                volume.size = volumeSize;
            });
            Create<AmbienceSample>(area + " ambience sample", null, a => { a.area = area; a.transform.position = sample; });
        }
        Area(GoalListArea.Garden, Vector3.zero, new Vector3(60f, 20f, 60f), new Vector3(0f, 0f, 5f));
        Area(GoalListArea.Shops, new Vector3(10f, 0f, 30f), new Vector3(80f, 20f, 70f), new Vector3(0f, 0f, 35f));
        Area(GoalListArea.Backyards, new Vector3(-22f, 0f, 15f), new Vector3(16f, 20f, 20f), new Vector3(-22f, 0f, 15f));
    }

    /// <summary>
    /// The areas a new game walks through: the goose starts in the intro (the spawn at
    /// spawnPosition); a step ahead the garden begins, and far to the right lies the high street.
    /// The garden has its own spawn, just inside its entry, for a game saved there.
    /// </summary>
    static void BuildAreas()
    {
        AreaZone(GoalListArea.Garden, "enterAreaGarden", new Vector3(2f, 1f, 7.6f), new Vector3(18f, 2f, 14f));
        AreaZone(GoalListArea.Shops, "enterAreaHighstreet", new Vector3(40f, 1f, 7f), new Vector3(20f, 2f, 20f));
        Create<GooseSpawn>("garden spawn", null, s => {
            s.area = GoalListArea.Garden;
            s.transform.position = new Vector3(0f, 0f, 1.2f);
            s.gooseBTransform = Child("goose B spawn", s.transform, new Vector3(0.6f, 0f, -0.4f)).transform;
        });
    }

    /// <summary>
    /// An area's zone: a goose in it plays the area's music (and counts the moods of the area's
    /// people), and the first goose in pecks the area's entry switch, which raises enterEvent
    /// for the AreaTracker.
    /// </summary>
    static void AreaZone(GoalListArea area, string enterEvent, Vector3 center, Vector3 size)
    {
        PeckSwitch entry = BuildSwitch(area + " entry", center, new[] { SwitchStatus.acceptable }, go => {
            go.AddComponent<EventSwitchEffect>().eventId = enterEvent;
        }, peck => { peck.notForGoose = true; });
        GameObject zone = new GameObject(area + " music");
        zone.SetActive(false);
        zone.transform.position = center;
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        GooseZone gooseZone = zone.AddComponent<GooseZone>();
        gooseZone.onFirstGooseEnterSwitch.directReference = entry;
        MusicZone musicZone = zone.AddComponent<MusicZone>();
        musicZone.gooseZone = gooseZone;
        musicZone.area = area;
        zone.SetActive(true);
    }

    /// <summary>
    /// A pose in the garden, a garden ornament's plinth: a goose standing still beside it sits
    /// in it (the goose's poser waits for a still stick) and passes for the ornament.
    /// </summary>
    static void BuildPose()
    {
        Create<GoosePose>("ornament pose", null, p => {
            p.transform.position = new Vector3(-4f, 0f, 8f);
            p.clip = new AnimationClip { name = "poseOrnament", length = 1f };
            p.impressionType = GoosePose.ImpressionType.Disguised;
        });
    }

    /// <summary>
    /// The garden bell by the gardener's table, rung when the gardener hears a honk and when the
    /// picnic goal is awarded; and the golden bell at the garden's far end, which a goose pecks to
    /// ring in the finale (pecked again, it comes back to rest).
    /// </summary>
    static void BuildBells()
    {
        PeckSwitch bell = BuildSwitch("garden bell", new Vector3(5f, 1f, 4f), new[] { SwitchStatus.acceptable, SwitchStatus.acceptable }, go => {
            go.AddComponent<PlaySoundSwitchEffect>().eventName = "event:/World/Bell";
        }, peck => { peck.notForGoose = true; });
        Create<HearHonkSwitchTrigger>("bell on a heard honk", null, t => {
            t.who.person = Folk.gardener;
            t.switchReference.directReference = bell;
        });
        Create<EventSwitchTrigger>("bell on the picnic", null, t => {
            t.switchEventName = "award-" + goalName;
            t.switchReference.directReference = bell;
        });

        BuildSwitch("golden bell", new Vector3(-6f, 0.3f, 13f), new[] { SwitchStatus.acceptable, SwitchStatus.acceptable }, go => {
            go.AddComponent<PlaySoundSwitchEffect>().eventName = "event:/World/GoldenBell";
            EventSwitchEffect finale = go.AddComponent<EventSwitchEffect>();
            finale.eventId = "beginFinaleCredits";
            finale.specificState = 1;
        });
    }

    /// <summary>
    /// The radio on the ground by the garden path: pecking it turns it on, changes its station,
    /// then turns it off; while it plays near the camera the music rests.
    /// </summary>
    static void BuildRadio()
    {
        BuildSwitch("radio", new Vector3(-2f, 0.2f, 5f), new[] { SwitchStatus.acceptable, SwitchStatus.acceptable, SwitchStatus.acceptable }, go => {
            Radio radio = go.AddComponent<Radio>();
            radio.eventNames = new[] { "event:/Radio/Pop", "event:/Radio/News" };
            radio.channelChangeEventName = "event:/Radio/Static";
            radio.forceMusicSilence = true;
            radio.musicSilenceDistance = 8f;
        });
    }

    /// <summary>The intro's title card: a switch raising its event, pecked once, on the first frame a goose is in.</summary>
    static void BuildIntroTitleStart()
    {
        PeckSwitch title = BuildSwitch("intro title", spawnPosition, new[] { SwitchStatus.acceptable }, go => {
            go.AddComponent<EventSwitchEffect>().eventId = IntroTitleSequence.triggerParamName;
        }, peck => { peck.notForGoose = true; });
        Create<PlayerIsActiveSwitchTrigger>("intro title on start", null, t => t.switchReference.directReference = title);
    }

    /// <summary>
    /// What bodies stand on: the ground, its top at y 0 under the garden and the high street (the
    /// lawn, and the pond's bed 0.3 below its water's surface), and the top of the gardener's table,
    /// on which the trowel rests in its home; walls along the ground's edge, their outer faces at it,
    /// so that nothing walks or slides off the world. Static colliders on the static layer.
    /// </summary>
    static void BuildGround()
    {
        void Solid(string name, Vector3 center, Vector3 size) {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.layer = LayerMask.NameToLayer("Static");
            go.transform.position = center;
            go.AddComponent<BoxCollider>().size = size;
            go.SetActive(true);
        }
        Solid("ground", groundBounds.center + Vector3.down * 0.5f, new Vector3(groundBounds.size.x, 1f, groundBounds.size.z));
        const float wall = 1f;
        Vector3 inset = groundBounds.extents - Vector3.one * (wall / 2f);
        Solid("west wall", groundBounds.center + new Vector3(-inset.x, 0.5f, 0f), new Vector3(wall, 2f, groundBounds.size.z));
        Solid("east wall", groundBounds.center + new Vector3(inset.x, 0.5f, 0f), new Vector3(wall, 2f, groundBounds.size.z));
        Solid("south wall", groundBounds.center + new Vector3(0f, 0.5f, -inset.z), new Vector3(groundBounds.size.x, 2f, wall));
        Solid("north wall", groundBounds.center + new Vector3(0f, 0.5f, inset.z), new Vector3(groundBounds.size.x, 2f, wall));
        Solid("gardener's table top", new Vector3(4f, 0.7f, 4f), new Vector3(1.2f, 0.05f, 0.8f));
    }

    /// <summary>
    /// The speed challenges' clock: a timer that counts while its switch is at rest and, when the
    /// time is up, pecks the switch, which raises the times-up event.
    /// </summary>
    static TimerSwitchTrigger BuildSpeedyGoalTimer()
    {
        PeckSwitch clock = BuildSwitch("speed challenge clock", new Vector3(0f, -5f, 0f), new[] { SwitchStatus.acceptable, SwitchStatus.acceptable }, go => {
            EventSwitchEffect timesUp = go.AddComponent<EventSwitchEffect>();
            timesUp.eventId = SpeedyGoal.timesUpEventName;
            timesUp.specificState = 1;
        }, peck => { peck.notForGoose = true; });
        return Create<TimerSwitchTrigger>("speedy goal timer", null, t => {
            t.switchReference.directReference = clock;
            t.timeToWait = 600f;
            t.tickUpWhenInThisState = 0;
        });
    }

    /// <summary>
    /// The world's signs: the play timer, the demo's time-left hint, and a sign that shows one
    /// face alone and another with two players.
    /// </summary>
    static void BuildSigns(TimerSwitchTrigger speedyGoalTimer)
    {
        Create<GameTimerText>("play timer", null, t => t.textField = t.gameObject.AddComponent<TMPro.TextMeshPro>());
        Create<DemoTimerText>("demo time left", null, t => {
            t.teaching = t.gameObject.AddComponent<TeachingSwitchEffect>();
            t.textWithTag = "<seconds> seconds left";
            t.dontLocalize = true;
            t.timer = speedyGoalTimer;
        });
        Create<MultiplayerToggler>("players sign", null, t => {
            t.onInSingleplayer = Child("single player face", t.transform, Vector3.zero).transform;
            t.onInMultiplayer = Child("two players face", t.transform, Vector3.zero).transform;
            t.myRenderer = t.gameObject.AddComponent<MeshRenderer>();
            t.myRenderer.materials = new[] { new Material((Shader)null) { name = "sign" } };
            t.materialOnInSingleplayer = new Material((Shader)null) { name = "single player sign" };
            t.materialOnInMultiplayer = new Material((Shader)null) { name = "two players sign" };
        });
    }

    /// <summary>The owl's animator, whose clips FinishAnimations plays, and the message they bring up and take away.</summary>
    static Animator owlAnimator;
    static GameObject owlMessage;

    /// <summary>
    /// The owl that shows the teaching messages: its animator, and under it the message (hidden
    /// until the show clip brings it up) with its text.
    /// </summary>
    static void BuildOwl()
    {
        Create<Owl>("Owl", null, o => {
            owlAnimator = o.gameObject.AddComponent<Animator>();
            owlMessage = Child("teaching message", o.transform, Vector3.zero);
            owlMessage.SetActive(false);
            o.textField = Text("text", owlMessage.transform);
            o.defaultDuration = 5f;
        });
    }

    /// <summary>
    /// The honk hint: a switch that the first goose's start pecks (XToHonkSwitchTrigger), whose
    /// teaching message tells the honk button; keyboard players get one that tells the mouse's move
    /// too.
    /// </summary>
    static void BuildHonkHint()
    {
        PeckSwitch hint = BuildSwitch("honk hint", new Vector3(0f, -5f, 2f), new[] { SwitchStatus.acceptable, SwitchStatus.acceptable }, go => {
            TeachingSwitchEffect teaching = go.AddComponent<TeachingSwitchEffect>();
            teaching.textKey = "TEACH_HONK";
            teaching.keyboardOnlyTextKey = "TEACH_HONK_KEYBOARD";
        }, peck => { peck.notForGoose = true; });
        Create<XToHonkSwitchTrigger>("honk hint trigger", null, t => { t.switchReference.directReference = hint; });
    }

    /// <summary>
    /// Plays the world's animation clips that the game waits for, as the animator would: the owl's
    /// show clip brings its message up, its stop clip takes it away.
    /// </summary>
    public static void FinishAnimations()
    {
        if (owlAnimator == null) return;
        if (owlAnimator.GetBool("ShowTeachMessage")) {
            owlAnimator.ResetTrigger("ShowTeachMessage");
            owlMessage.SetActive(true);
        }
        if (owlAnimator.GetBool("StopTeachMessage")) {
            owlAnimator.ResetTrigger("StopTeachMessage");
            owlMessage.SetActive(false);
        }
    }

    static Job BuildJob(string name, Transform parent)
    {
        return Create<Job>(name, parent, j => {
            j.clip = new AnimationClip { name = name };
        });
    }

    static void BuildCamera(GameManager gameManager)
    {
        GameObject rig = new GameObject("CameraManager");
        rig.SetActive(false);
        Transform pivot = Child("rotation pivot", rig.transform, Vector3.zero).transform;
        GameObject cameraObject = Child("Main Camera", pivot, new Vector3(0f, 0f, -22.5f));
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.fieldOfView = 30f;
        BlurOptimized blur = cameraObject.AddComponent<BlurOptimized>();
        blur.enabled = false;
        PostProcessLayer layer = cameraObject.AddComponent<PostProcessLayer>();
        PostProcessVolume volume = cameraObject.AddComponent<PostProcessVolume>();
        volume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        volume.profile.settings.Add(ScriptableObject.CreateInstance<AmbientOcclusion>());
        PostProcessingManager post = cameraObject.AddComponent<PostProcessingManager>();
        post.postProcessVolume = volume;
        post.postProcessLayer = layer;
        Transform listener = Child("fmod listener parent", cameraObject.transform, Vector3.zero).transform;

        CameraManager manager = rig.AddComponent<CameraManager>();
        manager.myCamera = camera;
        manager.rotationPivot = pivot;
        manager.blurEffect = blur;
        manager.fmodListenerParent = listener;
        manager.offset = new Vector3(0f, 0.5f, 0f);
        manager.offsetZoomedIn = new Vector3(0f, 0.3f, 0f);
        manager.cameraTargets.maxCoopDistance = 12f;
        manager.cameraTargets.coopHintDistance = 10f;
        // the view is kept inside the angle map's fence
        manager.cameraShepherd.shepherdActive = true;
        rig.SetActive(true);
    }

    static void BuildInGameUI()
    {
        GameObject canvasObject = new GameObject("InGameUI");
        canvasObject.SetActive(false);
        // drawn by the base scene's interface camera, as the main menu is
        canvasObject.AddComponent<Canvas>().worldCamera = Object.FindObjectOfType<ScreenWipe>().myCanvas.worldCamera;
        InGameUI ui = canvasObject.AddComponent<InGameUI>();
        Transform root = canvasObject.transform;
        ui.overlayAnimator = Child("overlay", root, Vector3.zero).AddComponent<Animator>();
        ui.overlayToggler = ui.overlayAnimator.transform;

        // pause menu: its parent is switched on when the game pauses; its animator moves between
        // the pause menu and the settings menu (GoToPauseMenu, GoToOptionsMenu)
        GameObject pauseParent = Child("pause menu parent", root, Vector3.zero);
        pauseParent.SetActive(false);
        ui.pauseMenuAnimator = pauseParent.AddComponent<Animator>();
        // the world's own settings menu, the pause menu's Settings entry (Back returns to the
        // pause menu), built as the main menu's is
        ui.settingsMenuParent = Child("settings menu parent", pauseParent.transform, Vector3.zero).transform;
        BaseScene.BuildSettingsMenu(ui.settingsMenuParent, true);
        PauseMenu pause = Child("PauseMenu", pauseParent.transform, Vector3.zero).AddComponent<PauseMenu>();
        pause.pauseElements = new[] {
            Child("resume", pause.transform, Vector3.zero), Child("reset", pause.transform, Vector3.zero),
            Child("settings", pause.transform, Vector3.zero), Child("quit", pause.transform, Vector3.zero) };
        // the entries the mouse points at, where the interface camera shows them
        GameObject[] entries = new GameObject[pause.pauseElements.Length];
        for (int i = 0; i < entries.Length; i++)
            entries[i] = BaseScene.Entry(Child(pause.pauseElements[i].name + " entry", pause.transform, Vector3.zero), pause, i, new Vector3(-5f, 1.5f - i, 0f));
        pause.hideInExhibtionMode = new[] { pause.pauseElements[2], pause.pauseElements[3], entries[2], entries[3] };
        pause.resetSign = Child("reset sign", pause.transform, Vector3.zero).transform;
        pause.quitSign = Child("quit sign", pause.transform, Vector3.zero).transform;
        ui.pauseMenu = pause;
        SetField(ui, "openMenuSound", "event:/UI/OpenMenu");
        SetField(pause, "closeMenuSound", "event:/UI/CloseMenu");
        // the "are you sure" screens of the pause menu's reset and quit
        ui.resetWaitMenu = WaitScreen("reset wait menu", WaitMenu.WaitType.Reset, pauseParent.transform);
        ui.quitWaitMenu = WaitScreen("quit wait menu", WaitMenu.WaitType.Quit, pauseParent.transform);
        // their yes and no, where the mouse points: one pair of entries that both screens share
        for (int i = 0; i < 2; i++)
            BaseScene.Entry(Child(ui.resetWaitMenu.elements[i].name + " entry", pauseParent.transform, Vector3.zero), ui.resetWaitMenu, i, new Vector3(0f, 0.5f - i, -1f))
                .GetComponent<MouseableMenuCollider>().menus.Add(ui.quitWaitMenu);

        ui.goalMenu = BuildGoalMenu(root);
        ui.goalMenuAnimator = ui.goalMenu.gameObject.AddComponent<Animator>();

        // the finale's camera tour and credits roll; idle until the finale event
        FinaleCreditsSequence finale = Child("FinaleCreditsSequence", root, Vector3.zero).AddComponent<FinaleCreditsSequence>();
        finale.beginSequenceEventName = "beginFinaleCredits";
        finale.awardGoalEventName = "award-goalFinale";
        finale.cameraRestingPosition = "finaleCameraRest";
        finale.myAnimator = finale.gameObject.AddComponent<Animator>();
        GameObject credits = Child("finale credits", finale.transform, Vector3.zero);
        credits.SetActive(false);
        CreditsMenu creditsMenu = credits.AddComponent<CreditsMenu>();
        creditsMenu.myAnimator = credits.AddComponent<Animator>();
        finale.finaleCredits = creditsMenu;
        ui.finaleCreditsSequence = finale;

        // the title card the intro's event shows
        IntroTitleSequence intro = Child("IntroTitleSequence", root, Vector3.zero).AddComponent<IntroTitleSequence>();
        intro.myAnimator = intro.gameObject.AddComponent<Animator>();

        // the notice of a completed goal (or a new checklist item): its animator waits until ready
        GameObject popUpObject = Child("goal pop-up", root, Vector3.zero);
        popUpObject.AddComponent<Animator>();
        goalPopUp = popUpObject.AddComponent<GoalPopUp>();
        goalPopUp.textField = popUpObject.AddComponent<TMPro.TextMeshPro>();
        goalPopUp.normalScrap = Child("normal scrap", popUpObject.transform, Vector3.zero);
        goalPopUp.extraChallengeScrap = Child("extra challenge scrap", popUpObject.transform, Vector3.zero);
        goalPopUp.newItemTextKey = "NEWTODO";
        goalPopUp.newChecklistItemTextField = Text("new item notice", popUpObject.transform);
        goalPopUp.newChecklistItemTextField.StringTableId = goalPopUp.newItemTextKey;
        canvasObject.SetActive(true);
    }

    static WaitMenu WaitScreen(string name, WaitMenu.WaitType type, Transform parent)
    {
        GameObject go = Child(name, parent, Vector3.zero);
        WaitMenu menu = go.AddComponent<WaitMenu>();
        menu.waitType = type;
        SetField(menu, "exitMenuSound", "event:/UI/Back");
        menu.elements = new[] { Child("yes", go.transform, Vector3.zero), Child("no", go.transform, Vector3.zero) };
        menu.enabled = false;
        return menu;
    }

    /// <summary>The to-do list: one page per area, each with its checklist text, and the page pips.</summary>
    static GoalMenu BuildGoalMenu(Transform parent)
    {
        GameObject go = Child("GoalMenu", parent, Vector3.zero);
        go.SetActive(false);
        GoalMenu menu = go.AddComponent<GoalMenu>();
        menu.toDoListDotPoint = "<indent=5%>• ";
        menu.toDoListCloseTag = "</indent>";
        menu.extraOpeningBracketAndTag = " <size=80%>(";
        menu.extraClosingBracketAndTag = ")</size>";
        menu.transitionTime = 0.3f;
        menu.openSound = "event:/UI/OpenMenu";
        menu.closeSound = "event:/UI/CloseMenu";
        menu.swapSound = "event:/UI/PageTurn";
        menu.finaleLocker = new GoalMenuFinaleLocker();
        GameObject pages = Child("pages", go.transform, Vector3.zero);
        menu.pageTurnTransform = pages.AddComponent<RectTransform>();
        GameObject blips = Child("blips", go.transform, Vector3.zero);
        menu.blipsCenterer = blips.transform;
        menu.pips = new Transform[10];
        for (int i = 0; i < menu.pips.Length; i++) {
            GameObject pip = Child("pip " + i, blips.transform, Vector3.zero);
            pip.AddComponent<MeshRenderer>();
            menu.pips[i] = pip.transform;
        }
        GameObject strikePrefab = Child("strikethrough prefab", go.transform, Vector3.zero);
        strikePrefab.SetActive(false);
        StrikethroughStyleSet style = ScriptableObject.CreateInstance<StrikethroughStyleSet>();
        style.strikethroughLinePrefab = Child("strikethrough line", assets, Vector3.zero);
        style.strikethroughLinePrefab.AddComponent<MeshRenderer>().material = new Material((Shader)null) { name = "strikethrough line" };
        strikePrefab.AddComponent<Strikethrough>().styleSet = style;
        GameObject stampPrefab = Child("stamp prefab", go.transform, Vector3.zero);
        stampPrefab.SetActive(false);

        GoalChecklist Page(string name) {
            GameObject page = Child(name + " page", pages.transform, Vector3.zero);
            page.AddComponent<RectTransform>();
            GameObject list = Child(name + " list", page.transform, Vector3.zero);
            list.AddComponent<TMPro.TextMeshPro>();
            GoalChecklist checklist = list.AddComponent<GoalChecklist>();
            checklist.strikeThroughPrefab = strikePrefab;
            NewItemStar star = Child("new item star", list.transform, Vector3.zero).AddComponent<NewItemStar>();
            star.goalListText = list.GetComponent<TMPro.TextMeshPro>();
            star.starText = star.gameObject.AddComponent<TMPro.TextMeshPro>();
            star.starCharacter = "*";
            checklist.newItemStar = star;
            GoalStamper stamper = Child("stamper", list.transform, Vector3.zero).AddComponent<GoalStamper>();
            stamper.stampPrefab = stampPrefab;
            stamper.textField = list.GetComponent<TMPro.TextMeshPro>();
            checklist.goalStamper = stamper;
            // the time left for a timed goal (a speed challenge), blank on a list with none
            checklist.timerTextField = Text("timer", list.transform);
            checklist.timerTextField.StringTableId = "GOAL_TIMER";
            return checklist;
        }
        menu.gardenList = Page("garden");
        menu.shopList = Page("shops");
        menu.backyardList = Page("backyards");
        menu.pubList = Page("pub");
        menu.finaleList = Page("finale");
        menu.extraList0 = Page("extra 0");
        menu.extraList1 = Page("extra 1");
        menu.extraList2 = Page("extra 2");
        menu.extraList3 = Page("extra 3");
        BuildControlsPage(go.transform);
        return menu;
    }

    /// <summary>The goal menu's controls page: a title and one picture for each kind of controller.</summary>
    static void BuildControlsPage(Transform goalMenu)
    {
        GameObject go = Child("controls page", goalMenu, Vector3.zero);
        go.SetActive(false);
        ControllerDiagramManager manager = go.AddComponent<ControllerDiagramManager>();
        manager.singlePlayerTitle = "CONTROLS_TITLE";
        manager.titlesByActivePlayer = new[] { "READYMENU_P1", "READYMENU_P2" };
        manager.titleText = Text("title", go.transform);
        KeyboardMouseDiagram keyboard = Child("keyboardDiagram", go.transform, Vector3.zero).AddComponent<KeyboardMouseDiagram>();
        foreach (string button in new[] { "leftMouseButton", "rightMouseButton", "middleMouseButton" }) {
            ControllerDiagramAction action = Child(button, keyboard.transform, Vector3.zero).AddComponent<ControllerDiagramAction>();
            SetField(action, "actionLabel", Text("label", action.transform));
            SetField(keyboard, button, action);
        }
        SetField(keyboard, "keyboardMouseDiagramActions", BuildKeyRows(keyboard.transform));
        SetField(manager, "keyboardDiagram", keyboard);
        foreach (string field in new[] { "switchScreenDiagram", "switchJoyconsDiagram", "switchSingleJoyconLDiagram",
            "switchSingleJoyconRDiagram", "switchProDiagram", "ds4Diagram", "xboxDiagram" }) {
            ControllerDiagram diagram = Child(field, go.transform, Vector3.zero).AddComponent<ControllerDiagram>();
            GameObject dynamic = Child("dynamic", diagram.transform, Vector3.zero);
            SetField(diagram, "dynamicDiagram", dynamic);
            BuildPadButtons(diagram, dynamic.transform);
            SetField(manager, field, diagram);
        }
        go.SetActive(true);
    }

    /// <summary>
    /// A pad picture's buttons: a labelled part for each button the picture has, under its dynamic
    /// part; the picture shows and labels those the player's maps bind.
    /// </summary>
    static void BuildPadButtons(ControllerDiagram diagram, Transform dynamic)
    {
        foreach (FieldInfo f in typeof(ControllerDiagram).GetFields()) {
            if (f.FieldType != typeof(ControllerDiagramAction)) continue;
            ControllerDiagramAction button = Child(f.Name, dynamic, Vector3.zero).AddComponent<ControllerDiagramAction>();
            SetField(button, "actionLabel", Text("label", button.transform));
            f.SetValue(diagram, button);
        }
    }

    /// <summary>
    /// The keyboard picture's key rows: one for each gameplay action with a control tag, its name
    /// and the keys bound to it.
    /// </summary>
    static KeyboardMouseDiagramAction[] BuildKeyRows(Transform keyboard)
    {
        string[] tags = { "<moveStickButton>", "<runButton>", "<useButton>", "<honkButton>", "<crouchButton>", "<flapButton>",
            "<zoomOutButton>", "<zoomInButton>", "<goalsButton>", "<pauseButton>", "<mouseMoveButton>" };
        KeyboardMouseDiagramAction[] rows = new KeyboardMouseDiagramAction[tags.Length];
        for (int i = 0; i < tags.Length; i++) {
            KeyboardMouseDiagramAction row = Child(tags[i].Trim('<', '>'), keyboard, Vector3.zero).AddComponent<KeyboardMouseDiagramAction>();
            SetField(row, "actionTag", tags[i]);
            LocalizedText label = Text("label", row.transform);
            label.StringTableId = ControllerText.actionLocStringTable[ControllerText.actionTagTable[tags[i]]];
            SetField(row, "labelText", label);
            LocalizedText keys = Text("keys", row.transform);
            keys.dontLocalize = true;
            SetField(row, "glyphText", keys);
            rows[i] = row;
        }
        return rows;
    }

    static Prop BuildProp(string name, Vector3 position, bool heavy, System.Action<Prop> setFields = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Prop");
        go.transform.position = position;
        go.AddComponent<Rigidbody>().mass = heavy ? 20f : 0.5f;
        // a prop let go slows to rest by its drag, as the stand-in's contacts have no friction
        go.GetComponent<Rigidbody>().drag = 2f;
        go.GetComponent<Rigidbody>().angularDrag = 2f;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = heavy ? new Vector3(0.6f, 0.4f, 0.6f) : new Vector3(0.15f, 0.15f, 0.15f);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
        go.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) { name = name } };
        // the picture a person imagines of the prop in its place: a blank model asset
        go.AddComponent<Ideal>().model = Child(name + " ideal model", assets, Vector3.zero);
        Prop prop = go.AddComponent<Prop>();
        prop.needsToBeDragged = heavy;
        Child("handle", go.transform, new Vector3(0f, heavy ? 0.2f : 0.08f, heavy ? -0.3f : 0f)).AddComponent<BeakHandle>();
        setFields?.Invoke(prop);
        go.SetActive(true);
        return prop;
    }
}
