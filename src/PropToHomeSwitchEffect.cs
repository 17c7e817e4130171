/*
 * On the chosen state, releases a prop from its holder or from another pin and snaps it into a
 * home. The listed people then see it on the next frame, and can also be given that home as its
 * known home and told it needs no tidying.
 */
using UnityEngine;

public class PropToHomeSwitchEffect : MonoBehaviour, ISwitchEffect {
	public PropReference propReference;
	public PropHomeReference propHomeReference;
	public FolkReference[] peopleToTell;
	public bool setHomeForThesePeople;
	public Transform leaveBehind;

	public void Start(){
		propReference.Initialize();
		propHomeReference.Initialize();
		foreach (var folkReference in peopleToTell) {
			folkReference.Initialize();
		}
	}

	void Check(){
		if(propReference.prop == null){Debug.LogWarning("prop reference has no prop in PropToHomeSwitchEffect: " + gameObject.name);}
		if(propHomeReference.propHome == null){Debug.LogWarning("propHome reference has no home in PropToHomeSwitchEffect: " + gameObject.name);}
	
	}

	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int state, SwitchUser switchUser){
		if (PeckSwitch.DoesSpecificStateMatch(specificState, state)) {
			// Check only logs missing references, and the steps below still run.
			Check();
			if (propReference.prop.heldBy) {
				propReference.prop.heldBy.Drop();
			}
			else if(propReference.prop.isPinnedTo && propReference.prop.isPinnedTo != propHomeReference.propHome){
				propReference.prop.PutDown();
			}
			if (leaveBehind != null) {
				// leaveBehind takes the prop's pose before the snap, marking where the prop was.
				leaveBehind.SetPositionAndRotation(propReference.prop.transform.position, propReference.prop.transform.rotation);
			}
			propReference.prop.SafelySnap(propHomeReference.propHome);

			foreach (var folkReference in peopleToTell) {
				var knowsProp = folkReference.brain.knows.GetKnowsProp(propReference.prop);
				knowsProp.magicallySeeNextFrame = true;
				if (setHomeForThesePeople) {
					knowsProp.ChangeHome(propHomeReference.propHome);
					knowsProp.needsTidying = false;
				}
			}
		}
	}
}
