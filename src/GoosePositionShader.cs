using UnityEngine;

//passes the position of the two geese in the level to the shaders
public class GoosePositionShader : MonoBehaviour {
	public Goose goose;
	public Goose goose1;
	public Vector3 offset;

	[Header("debug")]
	public bool logVerbose;


	private void Start() {
		if(goose == null) {
			// Assumes at least one goose exists; a second goose is optional and may stay null.
			goose = GameManager.instance.allGeese[0];
		}
		
		if(goose1 == null && GameManager.instance.allGeese.Count > 1) {
			goose1 = GameManager.instance.allGeese[1];
		}
	}

	private void Set(string name, Goose goose) {
		//if the goose is inactive or disabled, just stick the shader position somewhere faraway
		Vector3 pos = Vector3.one * 4000;
		if(goose && goose.isActiveAndEnabled) {
			pos = goose.transform.position;
		}

		Shader.SetGlobalVector(name, pos + offset);
		if(logVerbose) {
			Debug.Log("set: " + name + ". based on: " + goose + ". to: " + pos);
		}
	}

	/// <summary>
	/// Runs in LateUpdate so the shaders get positions after this frame's movement.
	/// </summary>
	private void LateUpdate() {
		Set("GoosePos", goose);
		Set("GoosePos1", goose1);
	}
}
