/*
 * Hides its game object on Start when the deactivateWhenNOTDemo flag is set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutbreakDemo : MonoBehaviour 
{
	public bool deactivateWhenNOTDemo;
	public bool deactivateWhenDemo;
	public bool disableInteractivityWhenDemo;
	
	public bool autoNavWhenDemo;
	
	// Use this for initialization
	void Start () 
    {
		if(deactivateWhenNOTDemo)
        {
			gameObject.SetActive(false);
        }
	}
}
