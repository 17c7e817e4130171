using UnityEngine;


/// <summary>
/// Replaces the renderer's material set when the matching state is reached.
/// </summary>
public class MaterialsSwitchEffect : MonoBehaviour, ISwitchEffect {

	public Renderer myRenderer;
	public Material[] materials;

	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int state, SwitchUser switchUser){	
		if (PeckSwitch.DoesSpecificStateMatch(specificState, state)) {
			// Assigning materials gives the renderer its own material instances.
			myRenderer.materials = materials;
		}
	}
}
