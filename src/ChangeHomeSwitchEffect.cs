/*
 * On the chosen switch state, changes where the prop's owner believes the prop belongs by setting
 * a new home on that owner's knowledge of the prop.
 */
using UnityEngine;

public class ChangeHomeSwitchEffect : MonoBehaviour, ISwitchEffect {
	public PropReference propReference;
	public PropHomeReference propHomeReference;
	[HideInInspector]public Brain brain;

	public void Start(){
		propReference.Initialize();
		propHomeReference.Initialize();
		Check();
		// Start must run before SetState, because the owner's brain is looked up only here, after
		// the references are initialized.
		brain = GameCollections.GetFolk(propReference.prop.owner);
	}

	void Check(){
		if(propReference.prop == null){Debug.LogWarning("prop reference has no prop in PropToHomeSwitchEffect: " + gameObject.name);}
		if(propHomeReference.propHome == null){Debug.LogWarning("propHome reference has no home in PropToHomeSwitchEffect: " + gameObject.name);}
	
	}

	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int state, SwitchUser switchUser){
		if(specificState >= 0 && specificState != state){return;}
		
		brain.knows.GetKnowsProp(propReference.prop).ChangeHome(propHomeReference.propHome);
	}
}
