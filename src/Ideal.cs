/*
 * Holds the model, rotation, scale and offset for displaying an ideal, optionally copied at Start
 * from another Ideal, and warns if the model is missing or belongs to a loaded scene rather than
 * an asset.
 */
using UnityEngine;

public class Ideal : MonoBehaviour
{
	[Header("Use Asset Not Scene")]
	[Header("Use .blend file")]
	[Header("icon should get white box")]
	public GameObject model;
	public Vector3 rotation;
	public float scale = .05f;
	public Vector3 offset;
	public Ideal copyThisIdeal;

	void Start()
	{
		if (copyThisIdeal)
		{
			model = copyThisIdeal.model;
			rotation = copyThisIdeal.rotation;
			offset = copyThisIdeal.offset;
			scale = copyThisIdeal.scale;
		}

		if (model == null)
		{
			Debug.LogWarning($"the ideal for {this.gameObject} has no model");
			return;
		}

		if (model.scene.rootCount != 0)
		{
			Debug.LogWarning($"the ideal for {this.gameObject} seems to be a scene object, it should be a .blend");
			return;
		}
	}
}
