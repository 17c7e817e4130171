/*
 * Shows a copy of an Ideal's model beside a particle system and keeps it facing the camera.
 * Callers request an ideal through SetIdeal on every frame they want it shown. Update consumes
 * that request and spawns or swaps the model when the ideal changes. It hides everything once an
 * Update passes with no request. PostIKUpdate then places the model after IK, offset in camera
 * space from the particle system and turned to face the camera.
 */
using UnityEngine;
using FMODUnity;

public class Imagines : MonoBehaviour, IPostIKUpdatable {
    public bool hasIdeal {
        get {
            return currentIdeal != null;
        }
    }

    public Vector3 idealPosition {
        get {
            return particleSys.transform.position;
        }
    }

    /// <summary>
    /// The camera comes from GameManager here, so a UseCustomCamera call made before Start runs is
    /// overwritten.
    /// </summary>
    private void Start() {
        mainCamera = GameManager.instance.mainCamera;
        constantOffset = new Vector3(0f, 0.43f, 0f);
    }
    
    public Ideal testingIdeal;
    private Ideal ideal;
    private Ideal currentIdeal;
    GameObject currentObject;
    Vector3 constantOffset;
    public Material idealMaterial;
    public ParticleSystem particleSys;

    [HideInInspector]
    public bool hasBeenRequested = false;

    [HideInInspector]
    private Camera mainCamera;

    [Header("sounds")]
    [EventRef]
    public string onShowEvent;
    [EventRef]
    public string onHideEvent;

    [Header("debug")]
    public bool logVerbose;

    public void PlayShowSound() {
    }

    public void PlayHideSound() {
    }

    /// <summary>
    /// The request lasts for one Update only, because Update clears hasBeenRequested. A caller that
    /// stops calling this makes the model disappear on the next Update.
    /// </summary>
    public void SetIdeal(Ideal useThisIdeal) {
        ideal = useThisIdeal;
        hasBeenRequested = true;
        if (logVerbose) {
            Debug.Log(this +" setting ideal to:"+ideal);
        }
    }

    /// <summary>
    /// Every material slot of every child renderer is filled with idealMaterial, and each
    /// renderer's object is moved to the particle system's layer. The copy is drawn with one
    /// material whatever its own materials were.
    /// </summary>
    void SetObject(Ideal ideal) {
        currentObject = Instantiate(ideal.model);
        currentObject.transform.parent = GameManager.instance.generatedGroups.ideals;

        Renderer[] renderers = currentObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers) {
            Material[] tempMaterials = new Material[renderer.materials.Length];
            for (int i = 0; i < tempMaterials.Length; i++) {
                tempMaterials[i] = idealMaterial;
            }
            renderer.materials = tempMaterials;

            renderer.gameObject.layer = particleSys.gameObject.layer;
        }
    }

    /// <summary>
    /// Example: with an ideal offset of zero, the 0.43 up offset becomes 0.43 along the camera's up
    /// axis from the particle system. The model is then pulled 0.2 units toward the camera and made
    /// to face it, and the ideal's Euler rotation is applied on top of that facing.
    /// </summary>
    void Reposition() {
        Vector3 position = currentIdeal.offset + constantOffset;
        
        position = mainCamera.transform.TransformDirection(position); //for example, 0, 1, 0 is up offset. Then instead of it being up from the world, it's up from the camera.
        
        Vector3 cameraPos = mainCamera.transform.position;
        Vector3 idealPos = particleSys.transform.position + position;
        
        Vector3 toCamera = (cameraPos - idealPos).normalized;
        Vector3 imaginationPos = idealPos + toCamera * 0.2f;

        Quaternion qRotation = Quaternion.LookRotation(cameraPos - imaginationPos) * Quaternion.Euler(currentIdeal.rotation);
        currentObject.transform.localScale = Vector3.one * currentIdeal.scale;
        currentObject.transform.SetPositionAndRotation(imaginationPos, qRotation);

    }

    public void Update () {
        if (testingIdeal) {
            SetIdeal(testingIdeal);
        }

        // A new ideal with nothing shown starts the show sound and the particles. Swapping from
        // one ideal to another only replaces the model and leaves the particles running.
        if (hasBeenRequested) {
            if (currentIdeal != ideal) {
                if (currentIdeal == null) {
                    PlayShowSound();
                    particleSys.Play();
                } else {
                    Destroy(currentObject);
                }

                SetObject(ideal);
            }
        } else {
            if (currentObject) {
                ideal = null;
                Destroy(currentObject);
                // Destroy takes effect at the end of the frame; the reference is dropped now so
                // PostIKUpdate later this frame does not place a model that has no ideal.
                currentObject = null;
                PlayHideSound();
                particleSys.Stop();
                particleSys.Clear();
            }
        }


        // Recording the ideal after the branches makes the next frame see no change, so it does
        // not respawn the model.
        currentIdeal = ideal;

        hasBeenRequested = false;
    }

    /// <summary>
    /// Runs after IK so the model tracks the particle system's pose for this frame. It does nothing
    /// while no model exists.
    /// </summary>
    public void PostIKUpdate() {
        if (currentObject) {
            Reposition();
        }
    }

    public void UseCustomCamera(Camera camera) {
        mainCamera = camera;
        Debug.Log(mainCamera +" is now the camera");
    }

    /// <summary>
    /// Removes the model at once instead of at the end of the frame. currentIdeal, the
    /// currentObject reference and the particles are left as they are.
    /// </summary>
    public void ClearImmediate() {
        DestroyImmediate(currentObject);
    }

    /// <summary>
    /// Restarts the particles on re-enable only when an ideal is still recorded as shown.
    /// </summary>
    private void OnEnable() {
        if (hasIdeal) {
            particleSys.Play();
        }
    }
}
