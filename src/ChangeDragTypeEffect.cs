/*
 * Switches a prop between needing to be dragged and being carried when the switch reaches the
 * chosen state, then asks the beak of any goose holding or dragging that prop to refresh its drag
 * type.
 */
using UnityEngine;

public class ChangeDragTypeEffect : MonoBehaviour, ISwitchEffect {
	public bool needsToBeDragged;
	public PropReference propReference;

	private void Start(){
		propReference.Initialize();
	}
	
	public int specificState = -1;//SET THIS TO GET THIS EFFECT TO WORK ONLY ON SPECIFIC STATE
	public void SetState(int i, SwitchUser user) {
		if (specificState >= 0 && specificState != i) {return;}

		// Nothing is refreshed when the flag already matches.
		if (propReference.prop.needsToBeDragged == needsToBeDragged) {return;}

		propReference.prop.needsToBeDragged = needsToBeDragged;

		if (propReference.prop.heldBy && propReference.prop.heldBy.goose) {
			propReference.prop.heldBy.goose.gooseBeak.RefreshDragType();
		}
		
		foreach (var goose in GameManager.instance.allGeese) {
			if(goose.dragger != null 
			&& goose.dragger.active
			&& goose.dragger.holdable == propReference.prop)

			{goose.gooseBeak.RefreshDragType();}
		}
	}
}
