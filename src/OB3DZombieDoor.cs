/*
 * When a Zombie-tagged object hits this child, only the master client asks all clients to toggle
 * the parent door, and only while it is closed.
 */
using UnityEngine;

public class OB3DZombieDoor : MonoBehaviour {
	DoorScript door;

	void Awake() {
		door = transform.parent.GetComponent<DoorScript> ();
	}

	void OnCollisionEnter(Collision collider) {
		if (PhotonNetwork.isMasterClient == false)
			return;
		if (door.open)
			return;

		if(collider.gameObject.tag == "Zombie") {
			door.photonView.RPC ("ChangeDoorState", PhotonTargets.All);
		}
	}
}
