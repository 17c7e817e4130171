/*
 * Central component that sets up and drives the goose's helper objects. Initialize, run from Start
 * and ignored once the Animator is cached, hands this goose to each helper, creates the normal,
 * run and pose states, and enters the normal state. Each Update reads stick or mouse input into
 * stickAim, bends it when a co-op partner is too far away, ticks the current state and the helpers
 * in a fixed order, and feeds speed values to the Animator. FixedUpdate gives physics to just one
 * of the dragger, the pose state or the mover, then caps upward velocity. LateUpdate turns the
 * pending newRun and newShoo flags into justRan and justShooed for a single frame.
 */
using Rewired;
using RootMotion.FinalIK;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

/* Goose
 * 
 * This is the umbrella component on the goose.
 * 
 * It manages a lot of central stuff, such as the goose initialization,
 * some execution order, and acts as an org system for a lot of other components
 * on the goose. It also manages the general aim direction of the goose from stick
 * or mouse input, keeps co-op geese tethered together,
 * and routes holding/dropping actions to the child components.
 * 
 * You can also choose what player is in charge of the goose.
 * 
 * States are used to have different actions happen as the goose runs, poses,
 * or moves normally.
 */

public class Goose : MonoBehaviour, IPostIKUpdatable
{

    #region data fields
    [HideInInspector]
    public float walkLoudness = 1;
    public int playerNumber;

    public float bigGoseScalar = 1;

    public GooseTuningData tuningData;

    public AnimationOverrideSet animationOverrideSet;

    [HideInInspector]
    public Animator gooseEngine;
    [HideInInspector]
    public Vector3 stickAim;


    [HideInInspector]
    public bool justQuacked { get => gooseHonker.justQuacked; }

    [HideInInspector]
    public bool justRan;
    [HideInInspector]
    public bool newRun;

    /// <summary>
    /// Selects physics layer 10 alone; Update uses it for the short forward raycast that sets
    /// safeToShoo.
    /// </summary>
    private int layerMask = 1 << 10;
    [HideInInspector]
    public bool safeToShoo;

    [HideInInspector]
    public bool justShooed;
    [HideInInspector]
    public bool newShoo;

    /// <summary>
    /// targetHighlighter is only created near the end of Initialize, so read this after
    /// initialization.
    /// </summary>
    public bool isHighlightingItem { get => targetHighlighter.active; }
    #endregion

    #region components
    public Mover mover;
    public Dragger dragger;
    public GooseNeck gooseNeck;
    public GooseNeckEvents gooseNeckEvents;
    public GooseWings gooseWings;
    public GooseHonker gooseHonker;
    public GooseBeak gooseBeak;
    public GooseTeleporter gooseTeleporter;
    public Jukebox jukebox;
    public GoosePoser goosePoser;
    public GooseCameraHelper gooseCameraHelper;
    public GooseSounds gooseSounds;
    public GooseGround gooseGround;
    public GooseSwimmer gooseSwimmer;
    public GooseEvents gooseEvents;
    public SwitchUser switchUser;
    public GooseShooer gooseShooer;
    public MusicContributor musicContributor;

    public GooseLightBarHelper gooseLightBarHelper;
    #endregion

    #region state field
    public NormalState normalState;
    public RunState runState;
    public PoseState poseState;
    /// <summary>
    /// SwapToState keeps Exit and Enter paired when this changes; after Initialize it holds one of
    /// the three state objects above.
    /// </summary>
    public IGooseState currentState;
    #endregion

    #region special objects
    /// <summary>
    /// Initialize takes holdParent's parent as the head, so holdParent must sit directly under the
    /// head transform.
    /// </summary>
    [Header("Special Objects")]

    public Transform holdParent;
    public GameObject lookTarget;
    [HideInInspector]
    public Transform head;

    public GameObject targetHighlightPrefab;

    public GameObject goosePoseHighlighter;

    public HearAtDistance honkHearAtDistance;

    public PropHome ribbonHome;


    /// <summary>
    /// Initialize replaces both lists with new empty ones, so any entries set before startup are
    /// dropped.
    /// </summary>
    public List<ShooZone> shooZones;
    public List<GooseNoTetherZone> noTetherZones;

    public SingleEmoter iconEmoter;
    #endregion

    #region special configurations
    [Header("Sounds")]
    public bool useLegacyHonk;
    #endregion

    #region special physics actions
    public Rewired.Player player;

    [HideInInspector]
    public Rigidbody rb;

    [HideInInspector]
    public AimIK aimIK;

    [HideInInspector]
    public FABRIK fabrik;

    [HideInInspector]
    private int shooContactPointsCount;

    [HideInInspector]
    public Holder holder;
    #endregion

    #region funny controls
    [Header("funny controls")]

    public bool canFlickToRun;
    public bool dropOnButtonUp;

    public TargetHighlighter targetHighlighter;

    [HideInInspector]
    private Transform cameraTransform;
    #endregion

    #region for my little guys (AI)
    [HideInInspector]
    public GameObject isLookingAtItem;

    [HideInInspector]
    public VisionTarget visionTarget;
    #endregion

    #region My Boys
    [HideInInspector]
    public bool isSwimming;
    [HideInInspector]
    public float lateralVelocity;
    #endregion

    #region Multiplayer / Coop Hooks
    public CoopBondStrain coopBondStrain;
    #endregion

    [Header("mouse")]

    public bool useMouseAim;
    /// <summary>
    /// Scales the mouse's viewport offset into aim; for example, a cursor 0.25 of the screen right
    /// of the origin with a scalar of 4 gives an x aim of 1.0, and GetStickAim then caps the whole
    /// vector at length 1.
    /// </summary>
    public float mouseAimScalar;
    public bool logStickAim;

    public bool centerAroundGoose;
    /// <summary>
    /// The x and y margins, in viewport units, that clamp the goose's screen position before it is
    /// used as the mouse-aim origin.
    /// </summary>
    public Vector3 gooseCenterBuffer;
    public bool doubleClickToRun;

    #region runningness

    [Header("Runningness")]

    public float runningnessSmoothTime;
    public float runningnessGracePeriod;
    public float runningnessMinSpeed;
    public float isRunningByDefaultMinSpeed;
    /// <summary>
    /// Smoothed value between 0 and 1 that Update sends to the Animator's runningness parameter;
    /// runningnessVelocity is the SmoothDamp state that goes with it.
    /// </summary>
    float runningness;
    float runningnessVelocity;
    #endregion

    #region debug
    [Header("debug")]
    public bool logVerbose;

    #endregion

    #region my init system

    [HideInInspector]
    public bool isRunning { get => currentState == runState; }

    /// <summary>
    /// Counts as sneaking only in the normal state with the neck's head bob above 0.5.
    /// </summary>
    [HideInInspector]
    public bool isSneaking { get => currentState == normalState && gooseNeck.headBobAmount > 0.5f; }

    /// <summary>
    /// Returns at once when gooseEngine is already set, so calling it again has no effect.
    /// </summary>
    public void Initialize()
    {
        if (gooseEngine != null) { return; }
        gooseEngine = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        aimIK = GetComponent<AimIK>();
        fabrik = GetComponent<FABRIK>();
        holder = GetComponent<Holder>();
        visionTarget = GetComponentInChildren<VisionTarget>();
        head = holdParent.parent;

        mover.Initialize(this);
        dragger.Initialize(this);
        gooseWings.Initialize(this);
        gooseHonker.Initialize(this);
        gooseBeak.Initialize(this);
        gooseGround.Initialize(this);

        // The jukebox gets the Animator before goosePoser receives it and before the override set
        // at the end of this method changes it.
        jukebox.Initialize(gooseEngine);
        goosePoser.Initialize(this, jukebox);

        normalState = new NormalState(this);
        runState = new RunState(this);
        poseState = new PoseState(this);

        gooseTeleporter = new GooseTeleporter(this);

        gooseNeck.Initialize(this);
        gooseNeckEvents.Initialize(this);

        gooseCameraHelper.Initialize(this);

        gooseSounds.Initialize(this);

        gooseSwimmer.Initialize(this);
        gooseShooer.Initialize(this);

        gooseEvents.Initialize(this);

        gooseLightBarHelper.Initialize(this);

        coopBondStrain.Initialize(this);

        switchUser = new SwitchUser(this, holdParent);

        musicContributor = new MusicContributor();

        if (animationOverrideSet != null)
        {
            animationOverrideSet.OverrideJukebox(jukebox);
        }

        // currentState must be set before SwapToState, because SwapToState calls Exit on the
        // current state first; the normal state therefore gets Exit and then Enter.
        currentState = normalState;
        SwapToState(normalState);

        // The transform scale is multiplied once here; Update divides lateral speed by the same
        // scalar, so with a scalar of 2 a speed of 4 reaches the Animator as 2.
        transform.localScale *= bigGoseScalar;

        #region rewired init
        // The Rewired player is bound once from playerNumber; later changes to playerNumber do not
        // rebind this field.
        player = ReInput.players.GetPlayer(playerNumber);
        #endregion

        targetHighlighter = new TargetHighlighter(this);
      
        shooZones = new List<ShooZone>();
        noTetherZones = new List<GooseNoTetherZone>();
    }
    #endregion

    #region life/enable/disable/other unity funcs.
    void Start()
    {
        Initialize();
        if (GameManager.instance.onGooseStart != null)
        {
            // Invokes GameManager's onGooseStart delegate only when a listener is attached, after
            // this goose is fully initialized.
            GameManager.instance.onGooseStart(this);
        }
    }

    #region public accessors
    public bool GooseHasItem(Prop item)
    {
        if (mover == null) { return false; }
        // While dragging, only the dragged prop counts; otherwise the item is compared with what
        // the holder carries.
        if (dragger.active) { return (item == dragger.holdable); }
        return (item == holder.holding);
    }

    public BeakHandle ConnectedHandle()
    {
        if (dragger == null) { return null; }
        // A dragged handle takes precedence over a held one; null means the goose carries nothing.
        if (dragger.active) { return dragger.handle; }
        if (holder.heldHandle) { return holder.heldHandle; }
        return null;
    }
    #endregion

    public void SwapToState(IGooseState newState)
    {
        if (logVerbose) { Debug.Log(this + " swapping state to: " + newState); }
        // Swapping to the state that is already current still runs its Exit and then its Enter.
        currentState.Exit();
        currentState = newState;
        newState.Enter();
    }

    private Vector3 GetStickAim()
    {
        // Locked movement returns zero before the tether flags below are reset, so
        // coopBondStrain.isStrained and mover.hasTetherLimit keep their previous values.
        if(gooseShooer.isLockingMovement) { return Vector3.zero; }

        var stickAim = new Vector3(player.GetAxis(RewiredConsts.Action.Move_X), 0, player.GetAxis(RewiredConsts.Action.Move_Y));

        if (useMouseAim)
        {
            if (player.GetButton(RewiredConsts.Action.MouseMove))
            {
                // The origin defaults to the screen centre; with centerAroundGoose it becomes the
                // goose's clamped viewport position, so a goose at x 0.95 with a 0.1 buffer is
                // treated as being at x 0.9.
                var viewedX = 0.5f;
                var viewedY = 0.5f;
                if (centerAroundGoose)
                {
                    Vector3 viewed = GameManager.instance.mainCamera.WorldToViewportPoint(transform.position);
                    viewedX = viewed.x;
                    viewedY = viewed.y;
                    viewedX = Mathf.Clamp(viewedX, gooseCenterBuffer.x, 1 - gooseCenterBuffer.x);
                    viewedY = Mathf.Clamp(viewedY, gooseCenterBuffer.y, 1 - gooseCenterBuffer.y);
                }


                Vector2 mouseAim = ReInput.controllers.Mouse.screenPosition;

                // Converts mouse pixels to a fraction of the screen and subtracts the origin: on a
                // 1920-pixel-wide screen, x 1440 gives 0.75 − 0.5 = 0.25 before scaling.
                float xAim = (mouseAim.x / Screen.width - viewedX) * mouseAimScalar;
                float yAim = (mouseAim.y / Screen.height - viewedY) * mouseAimScalar;

                stickAim = new Vector3(xAim, 0, yAim);
            }
        }

        if (logStickAim) { Debug.Log("stick aim" + stickAim); }


        // The camera transform is cached the first time aim is read.
        if (cameraTransform == null)
        {
            cameraTransform = GameManager.instance.mainCamera.transform;

        }

        // Only the camera's yaw is kept, so input rotates around the up axis and is not tilted by
        // camera pitch or roll.
        Vector3 rotation = cameraTransform.rotation.eulerAngles;
        rotation.z = 0;
        rotation.x = 0;

        stickAim = Quaternion.Euler(rotation) * stickAim;

        // Cleared every frame; only the tether code below sets them again.
        coopBondStrain.isStrained = false;
        mover.hasTetherLimit = false;
        // Aim shorter than about 0.14 (squared 0.02) skips the tether check.
        if (stickAim.sqrMagnitude > 0.02f)
        {
            // With the wingsHaltTether and allowCheats settings both on, holding the flap button
            // turns the tether off.
            if (!(GameSettings.currentSettings.wingsHaltTether && GameSettings.currentSettings.allowCheats && player.GetButton(RewiredConsts.Action.FlapAxis)))
            {
                // The tether applies only when GooseNoTetherZone.ShouldLimit returns true for the
                // current zones and aim.
                if (GooseNoTetherZone.ShouldLimit(noTetherZones, stickAim))
                {
                    foreach (var otherGoose in GameManager.instance.allGeese)
                    {
                        if (otherGoose == this) { continue; }
                        if (!otherGoose.isActiveAndEnabled) { continue; }

                        // Flattened vector pointing from the other goose to this one.
                        var otherGooseDiff = (transform.position - otherGoose.transform.position);
                        otherGooseDiff.y = 0;


                        if (otherGooseDiff.sqrMagnitude > (tuningData.maxMultiplayerDistance * tuningData.maxMultiplayerDistance))
                        {
                            coopBondStrain.isStrained = true;

                            // A positive dot means the aim points further away from the other
                            // goose; aiming toward it is never bent.
                            if (Vector3.Dot(otherGooseDiff, stickAim) > 0)
                            {
                                var direction = 1.0f;

                                // The sign of the angle picks which side to turn, so the aim bends
                                // toward the side the stick already leans to.
                                if (Vector3.SignedAngle(stickAim, otherGooseDiff, Vector3.up) < 0)
                                {
                                    direction = -1.0f;
                                }



                                // t rises from 0 at the maximum distance to 1 at the maximum plus
                                // the buffer; with a maximum of 10 and a buffer of 2, a distance
                                // of 11 gives t = 0.5.
                                var t = Mathf.InverseLerp(tuningData.maxMultiplayerDistance, tuningData.maxMultiplayerDistance + tuningData.multiplayerTurningBuffer, otherGooseDiff.magnitude);
                                // Turning the away direction by 80 degrees gives a direction
                                // almost tangent to a circle around the other goose; projecting
                                // the normalized aim onto it keeps only its sideways part, with
                                // length at most 1.
                                var rotated = Quaternion.Euler(0, 80 * direction, 0) * otherGooseDiff.normalized;

                                var projected = rotated * Vector3.Dot(stickAim.normalized, rotated.normalized);



                                // At t = 0 the aim is unchanged; at t = 1 it is fully sideways, so
                                // the goose circles its partner instead of moving away.
                                stickAim = Vector3.Lerp(stickAim, projected, t);

                                // With several distant geese the loop continues, so the aim can be
                                // bent more than once and the last one processed sets
                                // tetherDirection.
                                mover.hasTetherLimit = true;
                                mover.tetherDirection = otherGooseDiff;
                            }
                        }

                    }
                }
            }
        }

        // Mouse aim and the bent aim can exceed unit length; longer vectors are normalized,
        // shorter ones are kept.
        if (stickAim.magnitude > 1f) { stickAim.Normalize(); }

        return stickAim;
    }

    void Update()
    {
        // Aim is read first so that the state, mover, neck and beak all use this frame's input.
        stickAim = GetStickAim();

        currentState.Update();

        mover.Update();

        gooseHonker.Update();

        lateralVelocity = new Vector3(rb.velocity.x, 0, rb.velocity.z).magnitude / bigGoseScalar;
        gooseEngine.SetFloat(GooseAnimationParameters.walkSpeed, lateralVelocity);

        // Skipped when deltaTime is zero, so the smoothing does not advance while time is stopped.
        if (Time.deltaTime > 0)
        {
            float runningnessTarget = 0f;
            // Target is 1 in the run state when faster than runningnessMinSpeed or still inside
            // the grace period after entering it, or in any state when faster than
            // isRunningByDefaultMinSpeed.
            if ((currentState == runState && (lateralVelocity > runningnessMinSpeed || runState.timeInRunState < runningnessGracePeriod)) || lateralVelocity > isRunningByDefaultMinSpeed)
            {
                runningnessTarget = 1f;
            }
            runningness = Mathf.SmoothDamp(runningness, runningnessTarget, ref runningnessVelocity, runningnessSmoothTime);

            gooseEngine.SetFloat(GooseAnimationParameters.runningness, runningness);
        }




        // Velocity in the goose's local frame: x is sideways and z is forward; velZPositive drops
        // backward motion.
        var velocity = transform.InverseTransformDirection(rb.velocity);
        gooseEngine.SetFloat(GooseAnimationParameters.velX, velocity.x);
        gooseEngine.SetFloat(GooseAnimationParameters.velZ, velocity.z);

        var velocityZPositive = Mathf.Max(velocity.z, 0);
        gooseEngine.SetFloat(GooseAnimationParameters.velZPositive, velocityZPositive);


        // The player icon shows only in multiplayer with icons enabled, unless the current pose
        // hides it.
        bool isIconShown = BaseMultiplayerManager.isMultiplayer && SettingsWardrobe.IconsEnabled;
        
        //hide icon when the current pose asks for it
        if(isIconShown && goosePoser.currentPose && goosePoser.currentPose.hidesPlayerIcon) 
        { 
            isIconShown = false;
        }

        iconEmoter.SetEnabled(isIconShown);

        gooseNeck.Update();

        gooseNeckEvents.Update();

        gooseWings.Update();


        // Anything on layer 10 within 0.5 units straight ahead makes shooing unsafe.
        if (Physics.Raycast(transform.position, transform.forward, 0.5f, layerMask))
        {
            safeToShoo = false;
        }
        else
        {
            safeToShoo = true;
        }

        dragger.AlwaysUpdate();

        gooseTeleporter.Update();

        goosePoser.Update();

        // The camera helper's LateUpdate is called here, after the poser update, so the camera
        // target follows this frame's pose state.
        gooseCameraHelper.LateUpdate();

        // Copied before gooseSwimmer.Update runs below, so this holds the value from before this
        // frame's swimmer update.
        isSwimming = gooseSwimmer.isSwimming;
        gooseEngine.SetBool(GooseAnimationParameters.inWater, isSwimming);

        gooseBeak.Update();

        gooseSounds.Update();

        gooseShooer.Update();

        gooseSwimmer.Update();

        gooseLightBarHelper.Update();

        coopBondStrain.Update();

        musicContributor.UpdateAsGoose(this);
    }
    #endregion

    #region FixedUpdate

    /// <summary>
    /// Dragging takes priority over posing; the mover runs only when neither applies.
    /// </summary>
    void FixedUpdate()
    {
        if (dragger.active)
        {
            dragger.FixedUpdate();
        }
        else if (currentState == poseState)
        {
            poseState.FixedUpdate();
        }
        else
        {
            mover.FixedUpdate();
        }

        //alter velocity (make sure its within gameplay conditions)
        var newVelocity = rb.velocity;
        // Only upward speed is capped; falling speed is left alone.
        newVelocity.y = Mathf.Min(newVelocity.y, tuningData.maxUpwardVelocity);
        rb.velocity = newVelocity;


    }
    #endregion
    #region debug
    #region Gizmos
    private void OnDrawGizmosSelected()
    {
        gooseBeak.OnDrawGizmosSelected();
        if (gooseCameraHelper != null)
        {
            gooseCameraHelper.OnDrawGizmosSelected();
        }

        gooseGround.OnDrawGizmosSelected();
    }
    #endregion


    #endregion


    #region polymorphism night
    #region events to outside
    /// <summary>
    /// Both overloads forward to gooseShooer with fixed flag values.
    /// </summary>
    public void Shoo(GameObject shooer)
    {
        gooseShooer.Shoo(shooer, true);
    }

    public void Shoo(Vector3 direction)
    {
        gooseShooer.Shoo(direction, true, false);
    }
    #endregion

    #region events to (things inside of the) the goose
    /// <summary>
    /// The two checks are separate, so a goose that is dragging and holding at once drops both.
    /// </summary>
    public void Drop()
    {
        if (dragger.active)
        {
            dragger.Drop();
        }
        if (holder.holding)
        {

            holder.Drop();
        }
    }


    #endregion

    /// <summary>
    /// Sets justShooed and justRan true only in the LateUpdate after newShoo or newRun is set, and
    /// clears them again at the next LateUpdate.
    /// </summary>
    public void LateUpdate()
    {
        gooseBeak.LateUpdate();

        if (newShoo)
        {
            justShooed = true;
            newShoo = false;
        }
        else { justShooed = false; }

        if (newRun)
        {
            justRan = true;
            newRun = false;
        }
        else { justRan = false; }
    }

    #endregion

    /// <summary>
    /// Also called from OnDisable, so a disabled goose does not keep a toggled wing or neck input.
    /// </summary>
    public void ClearToggleButtons()
    {
        gooseWings.buttonIsToggledOn = false;
        gooseNeck.neckIsToggledOn = false;
    }
    #region animator
    /// <summary>
    /// Runs the highlighter from the post-IK hook, not from Update.
    /// </summary>
    public void PostIKUpdate()
    {
        targetHighlighter.Update();
    }
    #endregion

    #region calls
    // The goose's rigidbody gets the collisions; gooseGround counts what the goose stands on.
    private void OnCollisionEnter(Collision col)
    {
        gooseGround.OnCollisionEnter(col);
    }

    private void OnCollisionExit(Collision col)
    {
        gooseGround.OnCollisionExit(col);
    }

    public void OnEnable()
    {
        // Looks the player up from playerNumber again, and plays the global honk only for the
        // player who honked to start.
        if(BaseMultiplayerManager.playerWhoHonkedToStart == ReInput.players.GetPlayer(playerNumber))
        {
            gooseHonker.PlayGlobalHonk();
        }
    }
    public void OnDisable()
    {
        // The null check covers a disable that happens before Initialize has created the
        // highlighter.
        if (targetHighlighter != null)
        {
            targetHighlighter.Hide();
        }
        ClearToggleButtons();
        gooseLightBarHelper.OnDisable();
    }

    public void OnDestroy()
    {
        musicContributor.OnDestroy();
    }
    #endregion


    #region posing / animation events
    /// <summary>
    /// Animation-event entry point, passed straight to the poser.
    /// </summary>
    public void UseSwitchOfPose(AnimationEvent animationEvent)
    {
        goosePoser.UseSwitchOfPose(animationEvent);
    }

    //custom anim event to play sounds;
    //   sounds coming from a pose clip are blocked unless that pose is the one in control of the goose
    private void PlayAudioEvent(AnimationEvent animationEvent)
    {
        if (goosePoser.poserActive)
        {
            //block the sound unless:
            //  the poser clip which triggered it is the one in control of the goose,
            //  since this function is only called by animationEvents!
            if (animationEvent.animatorClipInfo.clip != goosePoser.currentPose.clip)
            {
                if (logVerbose) { Debug.Log("blocking sound: " + animationEvent.stringParameter + " due to pose"); }
                return;
            }
        }

        AudioManager.TriggerOneShotEvent(animationEvent.stringParameter, transform);
    }
    #endregion

}
