/*
 * Moves a networked enemy projectile in a straight line each physics step and, on the owning
 * client only, ends its lifetime or reacts to nearby colliders by exploding. Start reads
 * direction, damage, lifetime and a variant id from the Photon instantiation data. FixedUpdate
 * moves the projectile on every client, but only the owner counts down its lifetime and runs the
 * overlap test that calls Explode. Explode damages a hit player at most once per player view,
 * broadcasts an explosion effect through the GameManager's RPC, and network-destroys the object
 * when asked. explosionTimer, pIds and beingDestroyed carry state between these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class OB3DEnemyProjectile : MonoBehaviour {
    GameManager gameManager;

    public Vector3 vector = Vector3.zero;
    public float speed = 1.25f;
    public float timeToLive = 3f;
    public bool poison = false;
    /// <summary>
    /// Default of 25, replaced by instantiation data index 1 only when that entry unboxes as an
    /// int.
    /// </summary>
    int damage = 25;

    PhotonView photonView;
    Rigidbody rb;

    public bool rotateViaArc = true;

    /// <summary>
    /// Seconds left before a non-player, non-destroying explosion may spawn another effect; Explode
    /// sets it to 1 and FixedUpdate counts it down.
    /// </summary>
    float explosionTimer = 0f;

    bool beingDestroyed = false;

    /// <summary>
    /// View IDs of players already handled by Explode, so that overlapping the same player on later
    /// steps deals no further damage.
    /// </summary>
    List<int> pIds = new List<int>();

    void Start() {
        gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();

        photonView = this.GetComponent<PhotonView>();
        rb = this.GetComponent<Rigidbody>();

        if (this.photonView != null) {
            if (photonView.instantiationData != null && photonView.instantiationData.Length > 0) {
                // Expected layout is [0] direction Vector3, [1] damage int, [2] lifetime float,
                // [3] variant int. Only the damage cast is wrapped in a try, so a wrong type there
                // leaves 25 in place.
                vector = (Vector3)photonView.instantiationData[0];

                if (photonView.instantiationData.Length > 1) {
                    try { damage = (int)photonView.instantiationData[1]; }
                    catch { }
                }

                if (photonView.instantiationData.Length > 2) {
                    timeToLive = (float)photonView.instantiationData[2];
                }

                if (photonView.instantiationData.Length > 3) {
                    var id = (int)photonView.instantiationData[3];

                    switch (id) {
                        case 0:
                        default:
                            break;
                        case 1:
                            break;
                        // Only variant 2 changes anything, turning the projectile -45 degrees
                        // about the world right axis at spawn.
                        case 2:
                            //Rotate
                            this.transform.Rotate(Vector3.right, (-1) * 45f);
                            break;
                    }
                }
            }
        }
    }

    void FixedUpdate() {
        // While paused, movement and both timers stop.
        if (gameManager.IsPaused()) {
            return;
        }

        if (explosionTimer > 0f) {
            explosionTimer -= Time.deltaTime;
        }

        // Runs on every client before the ownership check. Example: vector (0,0,1), speed 1.25 and
        // a 0.02 s step move 0.025 units per step.
        this.transform.position += vector * speed * Time.deltaTime;
        if (rotateViaArc) {
            // Pitches the projectile 5 degrees per second about its local x axis.
            this.transform.Rotate(5f * Time.deltaTime, 0f, 0f);
        }

        // Non-owners only move their copy; lifetime and hits are decided by the owner.
        if (!photonView.isMine) {
            return;
        }

        timeToLive -= Time.deltaTime;
        // Lifetime expiry explodes with no hit and always destroys.
        if (timeToLive <= 0f) {
            Explode(this.transform.position, null, true);
        }

        int wall = (1 << LayerMask.NameToLayer("Wall"));
        int blocker = (1 << LayerMask.NameToLayer("Blocker"));
        int floor = (1 << LayerMask.NameToLayer("Floor"));
        int players = (1 << LayerMask.NameToLayer("Players"));
        int worldCreator = (1 << LayerMask.NameToLayer("WorldCreator"));
        int objects = (1 << LayerMask.NameToLayer("Objects"));

        // Limits the overlap test to these six layers.
        int totalLayerMask = wall | blocker | floor | players | worldCreator | objects;

        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 0.5f, totalLayerMask);
        if (hitColliders != null) {
            for (int i = 0; i < hitColliders.Length; i++) {
                if (hitColliders[i]) {
                    // Only the first collider with one of these tags is handled, then the method
                    // returns, so Explode runs at most once per step from hits. A Player hit
                    // passes destroy as false, so the projectile keeps flying through players.
                    if (
                        hitColliders[i].gameObject.tag == "Player" ||
                        hitColliders[i].gameObject.tag == "Wall" ||
                        hitColliders[i].gameObject.tag == "Untagged" ||
                        hitColliders[i].gameObject.tag == "WorldCreator"
                    ) {
                        bool destroy = false;
                        if (
                            hitColliders[i].gameObject.tag == "Wall" ||
                            hitColliders[i].gameObject.tag == "Untagged" ||
                            hitColliders[i].gameObject.tag == "WorldCreator"
                        ) {
                            destroy = true;
                        }

                        Explode(this.transform.position, hitColliders[i], destroy);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    ///Synchronize this explosion among all players
    ///Function called by Master Client. Pos, hit, and destroy will be the Master Client's parameters
    /// </summary>
    public void Explode(Vector3 pos, Collider hit, bool destroy) {
        // Only the owner applies damage, spawns effects and destroys.
        if (!photonView.isMine) {
            return;
        }

        bool alreadyHit = false;

        // The owner applies damage directly in offline mode or to its own player; otherwise only
        // the master client sends TakeDamage to the player's owner. The view ID is recorded in
        // either case.
        if (hit != null && hit.gameObject.tag == "Player") {
            PhotonView pv = hit.gameObject.GetComponent<Player>().photonView;
            if (!pIds.Contains(pv.viewID)) {
                pIds.Add(pv.viewID);
                if (PhotonNetwork.offlineMode || (pv != null && pv.isMine)) {
                    hit.gameObject.GetComponent<Player>().TakeDamage(damage, poison);
                } else {
                    if (PhotonNetwork.isMasterClient) {
                        if (pv != null) {
                            hit.gameObject.GetComponent<Player>().photonView.RPC("TakeDamage", hit.gameObject.GetComponent<Player>().photonView.owner, damage, poison);
                        }
                    }
                }
            } else {
                alreadyHit = true;
            }
        }

        // An effect spawns when the timer has run out or a new player is hit, and always when
        // destroying. Example: hitting the same player again sets alreadyHit, so no effect and no
        // timer reset.
        if (((explosionTimer <= 0f || (hit != null && hit.gameObject.tag == "Player")) && !alreadyHit) || destroy) {
            explosionTimer = 1.0f;
            // The effect uses the projectile's current position, not the pos argument.
            gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All, "AcidExplosionEffect", this.transform.position, Quaternion.identity);
        }

        if(destroy) {
            // beingDestroyed stops a second network destroy if Explode runs again, and disabling
            // the component stops FixedUpdate.
            if(!beingDestroyed) {
                PhotonNetwork.Destroy(base.gameObject);
            }
            beingDestroyed = true;
            this.enabled = false;
        }
    }
}
