/*
 * Turns a character model into a working person at Awake. It prepares the model's animator and IK,
 * spawns a generic human Brain prefab at the same pose and moves itself under that brain. It then
 * registers the brain for its Folk, builds the body and applies any personality footsteps. Start
 * afterwards initializes the personality's reaction switches. WireUpIk finds bones by fixed
 * hierarchy paths and assigns them to the AimIK and FullBodyBipedIK components on this object, so
 * the model has to follow that skeleton layout.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class SpecificPerson : MonoBehaviour
{

    public PersonalityDifferences personalityDifferences;
    
    private Brain brain;
    public Folk who;
    public GoalListArea area;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public PropGroup[] truckJobGroups;
    public float twoHandedDistanceScalar = 1f;

    [HideInInspector] public float strideAnimationScalar;

    public bool useVerboseLogging;
    
    void Awake()
    {
        // Found before PrepareModel runs, because PrepareModel reads the animator.
        animator = GetComponentInChildren<Animator>();
        skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        PrepareModel();

         // Spawned under the generated people group, at this object's position and rotation.
         Brain newBrain = Instantiate(BaseManager.instance.prefabs.genericHumanPrefab, transform.position, transform.rotation, GameManager.instance.generatedGroups.people).GetComponent<Brain>();

         // This model becomes a child of the new brain, so moving the brain carries the model.
         transform.parent = newBrain.transform;
        newBrain.gameObject.name = name + " brain";
        newBrain.myself = who;
        
        // The brain is registered under this person's Folk, so who must be set in the inspector
        // before Awake.
        GameCollections.Instance.folkRegistry.Add(who, newBrain);

        // Example: a model with local scale 0.9 gets 0.18 / 0.9 = 0.2; larger models get a smaller
        // scalar.
        strideAnimationScalar = 0.18f / transform.localScale.x;

        newBrain.BuildBody();

        // Footstep sounds are replaced only when the personality supplies a set; otherwise the
        // prefab's own sounds stay.
        if (personalityDifferences.footstepSoundSet)
        {
            newBrain.footstepperL.footstepSoundEvents = personalityDifferences.footstepSoundSet;
            newBrain.footstepperR.footstepSoundEvents = personalityDifferences.footstepSoundSet;
        }
        
    }

    private void Start()
    {
        foreach (ReactionSwitch reactionSwitch in personalityDifferences.reactionSwitches)
        {
            reactionSwitch.Initialize();
        }
    }

    /// <summary>
    /// configures a cloned model to work with Fin
    /// </summary>
    public void PrepareModel()
    {
        
        // Root motion is off, so animation clips do not move the transform themselves.
        animator.applyRootMotion = false;

        // add an animation event listener if there isn't already one
        if (animator.GetComponent<HumanAnimationEventCatcher>() == null)
        {
            animator.gameObject.AddComponent<HumanAnimationEventCatcher>();
        }

        

        WireUpIk();

    }

    /// <summary>
    /// configures ik bones and references
    /// to me, work in progress. this is all incomplete quite possibly and can't be relied on
    /// </summary>
    public void WireUpIk()
    {
        
        animator = GetComponentInChildren<Animator>();
        
        // Transform.Find gives null for a path that does not exist, so a skeleton with other bone
        // names leaves those IK references empty.
        Transform spine = animator.transform.Find("skellington/Bone/hips/spine");
        Transform chest = animator.transform.Find("skellington/Bone/hips/spine/chest");
        Transform neck = animator.transform.Find("skellington/Bone/hips/spine/chest/neck");
        Transform head = animator.transform.Find("skellington/Bone/hips/spine/chest/neck/head");
        
        AimIK aimIk = GetComponent<AimIK>();

        // The head is both the aim transform and the last of the four aim bones; the AimIK solver
        // must already have four bones.
        aimIk.solver.transform = head;
        aimIk.solver.bones[0].transform = spine;
        aimIk.solver.bones[1].transform = chest;
        aimIk.solver.bones[2].transform = neck;
        aimIk.solver.bones[3].transform = head;

        FullBodyBipedIK ik = GetComponent<FullBodyBipedIK>();

        ik.references.root = animator.transform.Find("skellington/Bone/");

        ik.references.pelvis = animator.transform.Find("skellington/Bone/hips");
        
        ik.references.leftThigh = animator.transform.Find("skellington/Bone/hips/leg-upper_L");
        ik.references.leftCalf = animator.transform.Find("skellington/Bone/hips/leg-upper_L/Leg-lower_L");
        ik.references.leftFoot = animator.transform.Find("skellington/Bone/hips/leg-upper_L/Leg-lower_L/foot_L");
        
        ik.references.rightThigh = animator.transform.Find("skellington/Bone/hips/leg-upper_R");
        ik.references.rightCalf = animator.transform.Find("skellington/Bone/hips/leg-upper_R/Leg-lower_R");
        ik.references.rightFoot = animator.transform.Find("skellington/Bone/hips/leg-upper_R/Leg-lower_R/foot_R");
        
        ik.references.leftUpperArm = animator.transform.Find("skellington/Bone/hips/spine/chest/collar_L/arm-upper_L");
        ik.references.leftForearm = animator.transform.Find("skellington/Bone/hips/spine/chest/collar_L/arm-upper_L/arm-lower_L");
        // same node for the hand i just renamed one so they show up differently in the heirarchy
        ik.references.leftHand = animator.transform.Find("skellington/Bone/hips/spine/chest/collar_L/arm-upper_L/arm-lower_L/arm-lower_L_001");

        ik.references.rightUpperArm = animator.transform.Find("skellington/Bone/hips/spine/chest/collar_R/arm-upper_R");
        ik.references.rightForearm = animator.transform.Find("skellington/Bone/hips/spine/chest/collar_R/arm-upper_R/arm-lower_R");
        // same node for the hand i just renamed one so they show up differently in the heirarchy
        ik.references.rightHand = animator.transform.Find("skellington/Bone/hips/spine/chest/collar_R/arm-upper_R/arm-lower_R/arm-lower_R_001");
        
        ik.references.head = head;
        // The spine chain for the full-body IK is just the spine and chest bones.
        ik.references.spine = new Transform[] { spine, chest };

        ik.solver.rootNode = spine;

    }

    private void ReplaceBone(FullBodyBipedIK fullBodyBipedIK, int boneNumber, Transform transform)
    {
        
    }
}
