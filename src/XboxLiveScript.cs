/*
 * Holds sign-in flags and a game session id generated once per run.
 */
using UnityEngine;

public class XboxLiveScript : MonoBehaviour {
	public bool pickerFirst = false;
	public static System.Guid GameSessionId = System.Guid.NewGuid();
	int alertTitle;
	public  bool amSigningIn=false;

	// Use this for initialization
	void Start () {
	}
}
