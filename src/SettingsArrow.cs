/*
 * A MonoBehaviour that holds a LittleMenu reference; its Start and Update bodies are empty.
 */
using UnityEngine;

public class SettingsArrow : MonoBehaviour
{
    public LittleMenu menu;

	void Start () 
    {
	    
	}
	
	void Update () 
    {
	    
	}
}
