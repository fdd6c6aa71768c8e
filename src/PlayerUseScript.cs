/*
 * On player 0's Interact press, raycasts forward up to interactDistance and, if the first hit is
 * tagged Door, toggles the parent's DoorScript directly, not through an RPC.
 */
using UnityEngine;
using Rewired;

public class PlayerUseScript : MonoBehaviour {
	public float interactDistance = 20f;
	
	// Update is called once per frame
	void Update () {
		if(ReInput.players.GetPlayer(0).GetButtonDown("Interact")) {
			Ray cameraRay = new Ray(transform.position, transform.forward);
			RaycastHit hit;
			if(Physics.Raycast(cameraRay, out hit, interactDistance)) {
				if(hit.collider.CompareTag("Door")) {
					DoorScript doorScript = hit.collider.transform.parent.GetComponent<DoorScript>();
					doorScript.ChangeDoorState();
				}
			}
		}
	}
}
