/*
 * Makes the referenced prop be dropped when the switch reaches the chosen state.
 */
using UnityEngine;

public class DropPropSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public PropReference propReference;

    private void Start()
    {
        propReference.Initialize();
    }
    public int specificState = -1; //SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
    
	public void SetState(int state, SwitchUser switchUser)
	{
        if (PeckSwitch.DoesSpecificStateMatch(specificState, state))
        {
            // The prop's own holder drops it first; then any active goose that still reports
            // holding it drops too.
            if (propReference.prop.heldBy) {propReference.prop.heldBy.Drop();}
			foreach (var goose in GameManager.instance.allGeese) {
				if(goose.isActiveAndEnabled && goose.GooseHasItem(propReference.prop)){goose.Drop();}
			}
		}
	}
}
