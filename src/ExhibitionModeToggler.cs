/*
 * If the global settings report exhibition mode at Start, activates one optional object and
 * deactivates another; otherwise neither is touched.
 */
using UnityEngine;

public class ExhibitionModeToggler : MonoBehaviour
{
    public GameObject onDuringExhibition;
    public GameObject offDuringExhibition;

	// Use this for initialization
	void Start () 
    {
	    if(GameSettings.currentSettings.isInExhibitionMode) 
        {
            if (onDuringExhibition) onDuringExhibition.SetActive(true);
            if (offDuringExhibition) offDuringExhibition.SetActive(false);
        }
	}
}
