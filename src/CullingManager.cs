/*
 * Wakes nearby or visible folk using a Unity CullingGroup, with one bounding sphere per Brain in
 * GameCollections. Start builds the folk and sphere arrays so that folk[i], spheres[i] and
 * allBrains[i] share an index, which the group's event index relies on; they are sized once and
 * not resized. Update follows the camera frame center, moves the spheres with their folk, applies
 * changes to the distance or to disableCulling, and wakes the folk of a newly entered area.
 */
using UnityEngine;
using UnityEngine.AI;

public class CullingManager : MonoBehaviour {

	public bool disableCulling;
	[Tooltip("The distance from the goose at which the Folk will disable.")]
	public float boundingDistance = 15f;
	public bool drawGizmos;
	public GameObject[] folk;

	Camera cam;
	CameraManager cameraManager;
	CullingGroup group;
	float previousBoundingDistance;
	BoundingSphere[] spheres;
	Animator[] animators;
	bool cullingToggled;
	GoalListArea lastArea;

	static CullingManager instance;

	/// <summary>
	/// Lazily creates a manager on a new GameObject moved into the scene named "main"; Start also
	/// claims the instance.
	/// </summary>
	public static CullingManager Instance {
		get {
			if (instance == null) {
				GameObject newInstance = new GameObject ("Culling Manager");
				instance = newInstance.AddComponent<CullingManager> ();

				UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene (newInstance, UnityEngine.SceneManagement.SceneManager.GetSceneByName ("main"));

			}

			return instance;
		}
	}

	public void Cull (GameObject person, bool doCull) {
		Brain brain = person.GetComponent<Brain> ();

		if (doCull) {

			person.GetComponent<NavMeshAgent> ().enabled = false;
			brain.enabled = false;

		} else {

			brain.enabled = true;

			person.GetComponent<NavMeshAgent> ().enabled = true;

		}
	}

	// Use this for initialization
	void Start () {

		lastArea = AreaTracker.mostRecentArea;

		group = new CullingGroup ();

		instance = this;

		cam = Camera.main;
		cameraManager = cam.transform.parent.GetComponentInParent<CameraManager> ();
		group.targetCamera = cam;

		folk = new GameObject[GameCollections.Instance.allBrains.Count];

		for (int i = 0; i < GameCollections.Instance.allBrains.Count; i++) {
			folk[i] = GameCollections.Instance.allBrains[i].gameObject;
		}

		spheres = new BoundingSphere[folk.Length];

		for (int i = 0; i < folk.Length; i++) {
			spheres[i] = new BoundingSphere (folk[i].transform.position, 1f);
		}

		group.SetBoundingSpheres (spheres);
		group.SetBoundingSphereCount (folk.Length);
		group.onStateChanged = OnStateChanged;
		// Two bands: distance index 0 is within boundingDistance of the reference point, and index
		// 1 runs from there to infinity. With the default 15, folk 10 units away report 0 and folk
		// 20 units away report 1.
		group.SetBoundingDistances (new float[] { boundingDistance, Mathf.Infinity });

		previousBoundingDistance = boundingDistance;

	}
	
	// Update is called once per frame
	void Update () {

		// This comparison picks up boundingDistance changes made after Start.
		if (boundingDistance != previousBoundingDistance) {

			group.SetBoundingDistances (new float[] { boundingDistance, Mathf.Infinity });

			previousBoundingDistance = boundingDistance;

		}

		group.SetDistanceReferencePoint (cameraManager.currentFrame.center);

		for (int i = 0; i < folk.Length; i++) {
			// The group reads this same array, so positions are updated in place each frame.
			spheres[i].position = folk[i].transform.position;
		}

		// cullingToggled holds the last applied value of disableCulling, so ToggleCulling runs
		// once per change.
		if (disableCulling != cullingToggled) {
			ToggleCulling ();
			cullingToggled = disableCulling;
		}

		if (AreaTracker.mostRecentArea != lastArea) {

			lastArea = AreaTracker.mostRecentArea;
			OnEnterArea ();

		}

	}

	/// <summary>
	/// Wakes the folk belonging to an area after entering it.
	/// </summary>
	void OnEnterArea () {

		if (!disableCulling) {

			for (int i = 0; i < GameCollections.Instance.allBrains.Count; i++) {
				if (GameCollections.Instance.allBrains[i].specificPerson.area == lastArea) {
					Cull (folk[i], false);
				}
			}

		}

	}

	void OnStateChanged (CullingGroupEvent evt) {
		if (!disableCulling) {
			// Folk that become visible or come within band 0 are woken and put on layer 0; folk
			// that are out of view in band 1 only get layer 1 recorded.
			if (evt.hasBecomeVisible || evt.currentDistance == 0) {
				Cull (folk[evt.index], false);
				GameCollections.Instance.allBrains[evt.index].currentCullingLayer = 0;
			} else if (!evt.isVisible && evt.currentDistance == 1) {
				GameCollections.Instance.allBrains[evt.index].currentCullingLayer = 1;
			}
		}
	}

	void ToggleCulling () {

		if (disableCulling) {

			for (int i = 0; i < GameCollections.Instance.allBrains.Count; i++) {
				Cull (folk[i], false);
				GameCollections.Instance.allBrains[i].currentCullingLayer = 0;
			}

		} else {

			// The buffer is sized for every sphere; QueryIndices returns how many invisible band-1
			// indices it wrote.
			int[] cullingArray = new int[folk.Length];
			int farCount = group.QueryIndices (false, 1, cullingArray, 0);

			for (int i = 0; i < farCount; i++) {
				GameCollections.Instance.allBrains[cullingArray[i]].currentCullingLayer = 1;
			}

		}

	}

	void OnDestroy () {
		group.Dispose ();
		group = null;
	}

	void OnDrawGizmos () {

		if (drawGizmos) {
			Gizmos.color = new Color (1, .5f, 0, .3f);
			Gizmos.DrawSphere (cameraManager.currentFrame.center, boundingDistance);
		}

	}

	public void WakeSpecificPerson (Brain brain) {
		Cull (brain.gameObject, false);
		brain.currentCullingLayer = 0;
	}

}
