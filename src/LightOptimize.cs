/*
 * Holds a distance setting and player and light references; Start and Update are empty.
 */
using UnityEngine;

public class LightOptimize : MonoBehaviour 
{
	public float availableDistance;
	float Distance;
	GameObject Player;
	Light Lightcomponent;
		
	void Start () 
	{
	}
	
	void Update ()
	{
	}
}
