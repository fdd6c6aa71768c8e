/*
 * On the master client, removes networked objects tagged Zombie that collide with or enter this
 * volume. Before the network destroy, it tells all clients by RPC to add one death to every horde
 * MonsterSpawn. The collision and trigger handlers apply the same checks in the same order.
 */
using UnityEngine;

public class OB3DKillVolume : MonoBehaviour {

    public PhotonView photonView;

    public void Awake() {
        photonView = this.GetComponent<PhotonView>();
    }

    public void OnCollisionEnter(Collision other) {
        if(System.Object.ReferenceEquals(other, null) || other.collider == null) {
            return;
        }

        if(other.collider.gameObject.tag != "Zombie") {
            return;
        }

        if(!PhotonNetwork.isMasterClient) {
            return;
        }

        var pv = other.collider.gameObject.GetComponent<PhotonView>();
        if(pv == null) {
            return;
        }

        // The name is read before the destroy so the debug log can still show it.
        var goName = other.collider.gameObject.name;
        photonView.RPC("UpdateMonsterSpawn", PhotonTargets.All);

        PhotonNetwork.Destroy(other.collider.gameObject);

        if (Debug.isDebugBuild) {
            Debug.Log("<color=red>Enemy touched the kill zone: " + goName + "</color>");
        }
    }
    public void OnTriggerEnter(Collider other) {
        if(other == null) {
            return;
        }

        if (other.gameObject.tag != "Zombie") {
            return;
        }

        if (!PhotonNetwork.isMasterClient) {
            return;
        }
        
        var pv = other.gameObject.GetComponent<PhotonView>();
        if(pv == null) {
            return;
        }

        var goName = other.gameObject.name;
        photonView.RPC("UpdateMonsterSpawn", PhotonTargets.All);

        PhotonNetwork.Destroy(other.gameObject);

        if (Debug.isDebugBuild) {
            Debug.Log("<color=red>Enemy touched the kill zone: " + goName + "</color>");
        }
    }

    [PunRPC]
    public void UpdateMonsterSpawn() {
        // Runs on every client, so each one updates its own horde spawn counts.
        MonsterSpawn[] allSpawns = FindObjectsOfType<MonsterSpawn>();
        if(allSpawns != null) {
            for (int i = 0; i < allSpawns.Length; i++) {
                // Non-horde spawns keep their death count.
                if (allSpawns[i].isHorde) {
                    allSpawns[i].deaths += 1;
                }
            }
        } else {
            if(Debug.isDebugBuild) {
                Debug.Log("Ignoring monster death");
            }
        }
    }
}
