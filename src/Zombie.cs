using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.UtilityScripts;
using UnityEngine.SceneManagement;

/// <summary>
/// A networked enemy. The master client targets, pathfinds and steers it, while other clients
/// interpolate the synced pose.
/// </summary>
public class Zombie : Photon.MonoBehaviour {

    /// <summary>
    /// This field hides the inherited photonView. Every RPC here goes through it, so it has to be
    /// assigned.
    /// </summary>
    public new PhotonView photonView;

    // Variables related to the zombies destinations and properties
    public int difficulty = 99;
    public int startupHealth = 500;
    public int startupMaxHealth = 500;
    public int startupSpeed = 220;
    public float startupDetectionRadius = 10f; // Player must be within this distance to detect this zombie
    public bool cullExempt = false;
    public bool endlessSeek = false;
    public GameEnemy enemy;

    // Tries to setup custom enemies with stuff
    public int startupType;
    public bool startupPlayerDetected;
    public bool startupPoisoned;
    public InventoryItem[] startupDropItems;
    
    // maxSpeed is here again for testing purposes
    public float maxSpeed = 0.8f;
    // All zombies will attack from melee, some others may attack with strikes from far away (special)
    public bool attackGrab = true;
    public bool attackStrike = false;
    public bool attackCloud = false;
    
    // Position and calculation vectors
    Vector3 truePosition = Vector3.zero;
    Vector3 onUpdatePos = Vector3.zero;
    Quaternion trueRotation = Quaternion.identity;
    Quaternion onUpdateRot = Quaternion.identity;
    Vector3 trueForce = Vector3.zero;
    float fraction;
    Vector3 lastUpdatePos = Vector3.zero;

    // Rigidbody2d component, attached to every zombie
    private Rigidbody2D rb2d = null;

    // Link to game manager in the game scripts in the main scene
    private GameManager gameManager = null;

    // The player this zombie is currently hunting
    public GameObject targetPlayer;

    // Audio for zombies being attacked or dying
    public AudioClip playerHitSFX;
    public AudioClip zombieHitSFX;
    public AudioClip deathSFX;
    // Audio for zombies moaning and groaning
    public AudioClip moanSFX;
    // Audio sources
    private AudioSource hitSource = null;
    private AudioSource growlSource = null;
    // Sound clips for zombies
    public AudioClip strikeSFX;
    public AudioClip eatSFX;
    public AudioClip vomitSFX;
    public AudioClip footstepsSFX;
    public AudioClip criticalSFX;
    private AudioSource footstepsSource = null;
    private float smallBloodSpawnTimer = 0f;

    // Melee-hit timer
    private float localMeleeHitTimer = 0f; // Timer for the second melee hit

    // These variables control the pathfinding zombie behaviour
    private float updateSeekTimer = 0f; // Timer to check if zombie is close enough to use seek, or blindly follow waypoints
    public bool blindSeek = false; // set if zombie can walk directly towards player
    private Vector2[] waypoints; // the current waypoint path of this zombie
    private bool waypointLock; // this zombie says if it has requested a new waypoint path, so it knows if it can request a new path for itself or not
    private bool drawDebugLines = false;

    private int animationState;
    private class EnemyState
    {
        public const int IDLE = 0;
        public const int WALKING = 1;
    }

    private Animator animator;
    private Animator[] childAnimator;
    private Collider2D c2d;

    // Set when the zombie is touching its target and should stop moving forward
    private bool stopAndTurn;

    // A list of objects to activate/destroy when this enemy dies, used for the new king boss
    public GameObject[] activateOnDeath;
    public GameObject[] destroyOnDeath;

    // Objective text sent to all players when this zombie dies
    public string objectiveOnDeath = string.Empty;

    // Use this for initialization
    void Awake() {
        c2d = GetComponent<Collider2D>();

        // The state is built from the startup fields before the instantiation data adjusts it.
        UpdateInternalState(new GameEnemy(startupType, startupHealth, startupMaxHealth, startupSpeed, startupDetectionRadius, startupPlayerDetected, startupPoisoned, startupDropItems));
        Opsive.ThirdPersonController.EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);

        // Changes the health and potentially other things based on instantiationData
        if(photonView != null && photonView.instantiationData != null && photonView.instantiationData.Length > 0)
        {
            Debug.Log("<color=yellow>Enemy health was: " + enemy.health + "</color>.");
            if (((int)photonView.instantiationData[0]) != -1) {
                // Integer division runs before the multiply, so health 500 with a divisor of 2
                // becomes 500 + 250 * 3 = 1250, and with 3 it becomes 500 + 166 * 3 = 998. A value
                // of -1 leaves health unchanged.
                enemy.health += (enemy.health / (int)photonView.instantiationData[0]) * 3;
            }
            Debug.Log("<color=yellow>Enemy health now: " + enemy.health + "</color>.");
            if(photonView.instantiationData.Length > 1)
            {
                Debug.Log("<color=yellow>Enemy speed was: " + enemy.speed + "</color>.");

                Debug.Log("<color=yellow>Enemy speed now: " + enemy.speed + "</color>.");
            }

            Debug.Log("Enemy had valid instantiation information.");
        }
    }

    void Start() {
        rb2d = GetComponent<Rigidbody2D>();
        rb2d.interpolation = RigidbodyInterpolation2D.Interpolate;
        // Requires a "GameScripts" object with a GameManager in the scene.
        gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();
        players = GameObject.FindGameObjectsWithTag("Player");
        

        animator = GetComponent<Animator>();
        if(animator) {
            // Animators stay off until SetAnimator turns on WALKING. Speed 0.5 halves playback.
            animator.enabled = false;
            animator.speed = 0.5f;
        }
        childAnimator = GetComponentsInChildren<Animator>();
        if (childAnimator != null && childAnimator.Length > 0) {
            for (int i = 0; i < childAnimator.Length; i++) {
                childAnimator[i].enabled = false;
                childAnimator[i].speed = 0.5f;
            }
        }
            

        // During Start, sets up all the source components for audio, with the sounds set above as clips
        hitSource = gameObject.AddComponent<AudioSource>();
        hitSource.minDistance = 0.1f;
        hitSource.maxDistance = 4.5f;
        // Fully 3D sources with linear falloff are heard only within their maxDistance: 4.5 for
        // hits, 3.5 for growls, 3 for footsteps.
        hitSource.spatialBlend = 1f;
        hitSource.panStereo = 1f;
        hitSource.rolloffMode = AudioRolloffMode.Linear;
        growlSource = gameObject.AddComponent<AudioSource>();
        growlSource.minDistance = 0.1f;
        growlSource.maxDistance = 3.5f;
        growlSource.spatialBlend = 1f;
        growlSource.panStereo = 1f;
        growlSource.rolloffMode = AudioRolloffMode.Linear;
        growlSource.volume = 1f;
        footstepsSource = gameObject.AddComponent<AudioSource>();
        footstepsSource.maxDistance = 3f;
        footstepsSource.minDistance = 0.1f;
        footstepsSource.spatialBlend = 1f;
        footstepsSource.rolloffMode = AudioRolloffMode.Linear;
        footstepsSource.panStereo = 1f;
        footstepsSource.volume = 0.5f;
        footstepsSource.loop = true;
        footstepsSource.clip = footstepsSFX;
        
        StartCoroutine(SoundOut());

        // This overrides any inspector value. From here on, FixedUpdate clamps velocity to 0.45,
        // below the 0.7 cap in Update.
        maxSpeed = 0.45f;
    }

    void LateUpdate() {
        if(drawDebugLines) {
            drawDebugLines = false;
            DrawDebugLinesOneOff();
        }
    }

    public void SetAudioPause() {
        if(gameManager.IsPaused()) {
            if (!hitSource.mute) { hitSource.mute = true; };
            if (!growlSource.mute) { growlSource.mute = true; };
            if (!footstepsSource.mute) { footstepsSource.mute = true; };

            // Sets animator to idle while paused
            if (animationState != EnemyState.IDLE) {
                // Repeated every paused frame until the animation state reads IDLE.
                photonView.RPC("SetAnimator", PhotonTargets.All, EnemyState.IDLE);
            }
        } else if(PhotonNetwork.offlineMode) {
            // Sources are unmuted only in offline mode.
            if (hitSource.mute) { hitSource.mute = false; };
            if (growlSource.mute) { growlSource.mute = false; };
            if (footstepsSource.mute) { footstepsSource.mute = false; };
        }
    }
    private GameObject[] players;

    void Update() {
        // Nothing runs until the game manager has finished its first time setup
        if(!gameManager.firstTimeSetupDone) {
            return;
        }

        SetAudioPause();
        if(gameManager.IsPaused()) {
            return;
        }

        // If the victory screen is displayed...or the final horde is over, has to come after the pausing is checked above (do not reorder)
        if(gameManager.victoryController == null || gameManager.victoryController.state == VictoryController.EndState.TEAMWIPE || gameManager.victoryController.state == VictoryController.EndState.VICTORY || gameManager.victoryController.state == VictoryController.EndState.BOTDEATH) {
            // The state is set locally and then sent to others, so the master does not apply it
            // twice.
            if(PhotonNetwork.isMasterClient && animationState != EnemyState.IDLE) {
                SetAnimator(EnemyState.IDLE);
                photonView.RPC("SetAnimator", PhotonTargets.Others, EnemyState.IDLE);
            }

            if(footstepsSource.isPlaying)
                footstepsSource.Stop();
            return;
        }

        // Update timer for spawning blood stain on floor when hit in melee
        if(smallBloodSpawnTimer > 0)
            smallBloodSpawnTimer -= Time.deltaTime;

        // Melee timer that prevents the enemy from constantly being hit in the same time window
        if (localMeleeHitTimer > 0) {
            localMeleeHitTimer -= Time.deltaTime;
        }

        // Limit the velocity of all zombies (Hard limit. Clamps VELOCITY to only max vel instead of just adding force)
        if (rb2d.velocity.magnitude > 0.7f) {
            rb2d.velocity = Vector3.ClampMagnitude(rb2d.velocity, 0.7f);
        }

        // Footsteps...
        if(animationState == EnemyState.WALKING) {
            if(!footstepsSource.isPlaying) {
                footstepsSource.Play();
            }
        } else {
            if(footstepsSource.isPlaying) {
                footstepsSource.Stop();
            }
        }

        // Stationary special attacks (Toxic Cloud, Strikes, etc.)
        if(enemy.holdingTime > 0) {
            // Stop moving the zombie and show appropriate animation
            if(animationState != EnemyState.IDLE) {
                photonView.RPC("SetAnimator", PhotonTargets.All, EnemyState.IDLE);
            }

            // When the countdown passes below zero, the hold and the held player are cleared.
            enemy.holdingTime -= Time.deltaTime;
            if(enemy.holdingTime < 0f) {
                enemy.holdingTime = 0f;
                enemy.isHoldingPlayer = false;
                enemy.holdingPlayer = null;
            }
        }
        // Clients only interpolate the synced position and rotation
        if(!PhotonNetwork.isMasterClient) {
            // Pos sync (client)
            fraction = fraction + (Time.deltaTime * 9);
            // Vector3.zero stands for "nothing received yet". Until the first update arrives, the
            // client keeps its own position.
            if(truePosition != Vector3.zero) {
                float diffX = Mathf.Abs(transform.position.x - truePosition.x);
                float diffY = Mathf.Abs(transform.position.y - truePosition.y);
                // A gap of 3 units or more on either axis snaps straight to the synced position
                // instead of sliding there.
                if(diffX >= 3 || diffY >= 3) {
                    transform.position = truePosition;
                    fraction = 1.0f;
                } else {
                    transform.position = Vector3.Lerp(onUpdatePos, truePosition, fraction);
                }
            }

            if(trueRotation != Quaternion.identity) {
                transform.rotation = Quaternion.Lerp(onUpdateRot, trueRotation, fraction);
            }

            // Clients stop here, so targeting, pathfinding and steering below run only on the
            // master client.
            return;
        }

        // Stop moving the zombie while it is in an attack
        if(enemy.holdingTime > 0)
            return;

        TargetNearestPlayer();

        // The ! check also catches a target object that has been destroyed.
        if(!targetPlayer || targetPlayer == null) {
            stopAndTurn = false;
            return;
        }

        // Finds player and then seeks after them only if they are found
        if(enemy.playerDetected) {
            // Pop top of target stack if near it with this zombie
            if(waypoints != null && waypoints.Length > 0 && c2d.OverlapPoint(waypoints[0])) {
                // Reaching the head of the path removes it, so the next point becomes the goal.
                waypoints = RemoveIndices(waypoints, 0);
            }

            // Check if we need to request a new path every 1.5 seconds
            updateSeekTimer -= Time.deltaTime;
            // A new path is requested at most every 1.5 s.
            if(!waypointLock && updateSeekTimer <= 0) {
                int zombieSet = 1 << LayerMask.NameToLayer("Bot");
                int playerSet = 1 << LayerMask.NameToLayer("Players");
                int layerMask = zombieSet | playerSet;

                // Overrides pathfind if the zombie can LOS the player
                blindSeek = false;

                // The scan radius is detectionRadius / 9, about 1.11 units at the default of 10.
                // Nearby zombies are returned too, but only the target counts.
                foreach(Collider2D col in Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), enemy.detectionRadius / 9, layerMask)) {
                    if(col.gameObject == targetPlayer) {
                        if(PolyNav2D.current.CheckLOS(new Vector2(transform.position.x, transform.position.y), new Vector2(targetPlayer.transform.position.x, targetPlayer.transform.position.y))) {
                            blindSeek = true;
                            waypoints = null;
                            break;
                        }
                    }
                }

                // If no blind seek, then pathfind as normal. New frame targets nearest player.
                if(!blindSeek) {
                    Vector2 startPos = new Vector2(transform.position.x, transform.position.y);
                    Vector2 finishPos = new Vector2(targetPlayer.transform.position.x, targetPlayer.transform.position.y);
                    // SetNewWaypoints receives the path through a callback. The old waypoints stay
                    // in use until it runs.
                    PolyNav2D.current.FindPath(startPos, finishPos, SetNewWaypoints);

                    if(animationState != EnemyState.WALKING) {
                        photonView.RPC("SetAnimator", PhotonTargets.All, EnemyState.WALKING);
                    }
                }

                updateSeekTimer = 1.5f;
            }

            Vector3 lookDir = Vector3.zero;
            if(waypoints == null || waypoints.Length == 0) {
                lookDir = targetPlayer.transform.position - transform.position;
            } else {
                lookDir = new Vector3(waypoints[0].x, waypoints[0].y, 0) - transform.position;
            }

            // Not necessary, but if doing division from something hitting null...
            if(lookDir == Vector3.zero) {
                return;
            }

            // Zombie rotation
            // -------------------------------------------------
            bool blindStop = false;
            // With one waypoint left and no line of sight to it, the zombie still turns toward it.
            if(waypoints != null && waypoints.Length == 1 && !PolyNav2D.current.CheckLOS(new Vector2(transform.position.x, transform.position.y), waypoints[0])) {
                blindStop = true;
            }

            // Rotate towards the player or the first waypoint
            if(blindSeek || blindStop || (waypoints != null && waypoints.Length > 0 && PolyNav2D.current.CheckLOS(new Vector2(transform.position.x, transform.position.y), waypoints[0]))) {
                float rotationZ = Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg;
                Quaternion rot = Quaternion.AngleAxis(rotationZ, Vector3.forward);
                transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 3f);
            }
            // -------------------------------------------------

            if(!stopAndTurn) {
                // Seek next point
                float angleRads = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
                Vector3 force = new Vector3(0, 0, 0);
                force.x += Mathf.Cos(angleRads);
                force.y += Mathf.Sin(angleRads);

                // Limit max speed
                if(rb2d.velocity.magnitude < maxSpeed) {
                    // Force builds up per frame while the zombie is under maxSpeed and is applied
                    // once in FixedUpdate. With speed 220 this is 30800 per second, or about 513
                    // per frame at 60 fps.
                    trueForce += force * (enemy.speed * 140f) * Time.deltaTime;
                }

                // Set the movement animation
                if(animationState != EnemyState.WALKING) {
                    photonView.RPC("SetAnimator", PhotonTargets.All, EnemyState.WALKING);
                }
            }
        }
    }

    void FixedUpdate() {
        // Nothing runs until the game manager has finished its first time setup
        if(!gameManager.firstTimeSetupDone) {
            return;
        }

        SetAudioPause();
        if(gameManager.IsPaused()) {
            return;
        }

        // If the victory screen is displayed
        if(gameManager.victoryController == null || gameManager.victoryController.state == VictoryController.EndState.VICTORY) {
            if(PhotonNetwork.isMasterClient && animationState != EnemyState.IDLE) {
                SetAnimator(EnemyState.IDLE);
                photonView.RPC("SetAnimator", PhotonTargets.Others, EnemyState.IDLE);
            }

            if(footstepsSource.isPlaying)
                footstepsSource.Stop();
            return;
        }

        // Forces from every Update since the last physics step are applied together and then
        // cleared, so none are lost or applied twice when several frames fall between steps.
        if(trueForce != Vector3.zero) {
            rb2d.AddForce(trueForce);
            trueForce = Vector3.zero;
        }

        rb2d.velocity = Vector3.ClampMagnitude(rb2d.velocity, maxSpeed);
    }
    

    public Vector3 EqualizeForce(Vector3 inForce)
    {
        return inForce;
    }
    
    // Remove array element at specified index and resize array
    Vector2[] RemoveIndices(Vector2[] IndicesArray, int RemoveAt) {
        // RemoveAt must be a valid index. An empty array throws, because the new size would be -1.
        // Removing index 0 from [a, b, c] gives [b, c].
        Vector2[] newIndicesArray = new Vector2[IndicesArray.Length - 1];

        int j = 0;
        for(int i = 0; i < IndicesArray.Length; i++) {
            if(i != RemoveAt) {
                newIndicesArray[j] = IndicesArray[i];
                j++;
            }
        }

        return newIndicesArray;
    }

    void SetNewWaypoints(Vector2[] paths) {
        // A null or empty path keeps the previous waypoints.
        if((paths == null) || (paths != null && paths.Length == 0)) {
            drawDebugLines = true;
            waypointLock = false;
            return;
        }

        // Removes the first waypoint of the path
        if(paths != null && paths.Length > 0) {
            // The first point is dropped. The path was requested from the zombie's own position.
            paths = RemoveIndices(paths, 0);
        }

        // Sets new waypoints on the zombie
        waypoints = paths;
        waypointLock = false;

        drawDebugLines = true;
        
        return;
    }

    void DrawDebugLinesOneOff() {
        if(Debug.isDebugBuild) {
            if(waypoints != null) {
                for(int i = 0; i < waypoints.Length; i++) {
                    if(i == 0) {
                        Debug.DrawLine(new Vector3(rb2d.position.x, rb2d.position.y, 0), new Vector3(waypoints[i].x, waypoints[i].y, 0), Color.cyan, 1);
                    } else {
                        Debug.DrawLine(new Vector3(waypoints[i - 1].x, waypoints[i - 1].y, 0), new Vector3(waypoints[i].x, waypoints[i].y, 0), Color.cyan, 1);
                    }
                }
            }
        }
    }
    
    void OnCollisionStay2D(Collision2D collision) {
        // rb2d is set in Start, so collisions before that are ignored.
        if(!rb2d) {
            return;
        }

        SetAudioPause();
        if(gameManager.IsPaused()) {
            return;
        }

        InitiateGrab(collision);
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if(!rb2d) {
            return;
        }

        if(!gameManager.firstTimeSetupDone) {
            return;
        }

        // If the victory screen is displayed
        if(gameManager.victoryController == null || gameManager.victoryController.state == VictoryController.EndState.VICTORY) {
            if(PhotonNetwork.isMasterClient && animationState != EnemyState.IDLE) {
                SetAnimator(EnemyState.IDLE);
                photonView.RPC("SetAnimator", PhotonTargets.Others, EnemyState.IDLE);
            }

            if(footstepsSource.isPlaying)
                footstepsSource.Stop();
            return;
        }


        // Stop and turn to face player if zombie is close enough
        if(collision.gameObject.tag == "Player" && targetPlayer != null && collision.gameObject.GetPhotonView().viewID == targetPlayer.GetPhotonView().viewID) {
            // While touching the target, forward force stops but turning continues.
            stopAndTurn = true;
        }

        InitiateGrab(collision);
    }

    void OnCollisionExit2D(Collision2D collision) {
        if(!rb2d) {
            return;
        }

        if(!gameManager.firstTimeSetupDone) {
            return;
        }

        // If the victory screen is displayed
        if(gameManager.victoryController == null || gameManager.victoryController.state == VictoryController.EndState.VICTORY) {
            if(PhotonNetwork.isMasterClient && animationState != EnemyState.IDLE) {
                SetAnimator(EnemyState.IDLE);
                photonView.RPC("SetAnimator", PhotonTargets.Others, EnemyState.IDLE);
            }

            if(footstepsSource.isPlaying)
                footstepsSource.Stop();
            return;
        }

        // If the player no longer touches the zombie, then remove his stopped state
        if(collision.gameObject.tag == "Player" && targetPlayer != null && collision.gameObject.GetPhotonView().viewID == targetPlayer.GetPhotonView().viewID || targetPlayer == null) {
            stopAndTurn = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if(!gameManager.firstTimeSetupDone) {
            return;
        }

        // If the victory screen is displayed
        if(gameManager.victoryController == null || gameManager.victoryController.state == VictoryController.EndState.VICTORY) {
            if(PhotonNetwork.isMasterClient && animationState != EnemyState.IDLE) {
                SetAnimator(EnemyState.IDLE);
                photonView.RPC("SetAnimator", PhotonTargets.Others, EnemyState.IDLE);
            }

            if(footstepsSource.isPlaying)
                footstepsSource.Stop();
            return;
        }

        // EnemyHealth takes damage if they are hit my melee
        // Each melee ("Melee" tag) has a PhotonView on its parent
        if(collision.tag == "Melee") {
            // Only the client that owns the weapon's parent view handles the hit. That way one
            // swing is counted once, not once per client that sees the overlap.
            PhotonView ownerView = collision.transform.parent.gameObject.GetComponent<PhotonView>();
            if(ownerView == null || !ownerView.isMine) {
                return;
            }

            // Local melee hit timer prevents the enemy from instantly taking a double hit
            if(localMeleeHitTimer > 0) {
                return;
            }
                
            // A 1.1 s local cooldown. A second melee trigger inside that window does nothing.
            localMeleeHitTimer = 1.1f;

            // Holding time of 1 s on every client freezes the zombie's movement after the hit.
            photonView.RPC("SetHoldingTime", PhotonTargets.All, 1.0f);

            Player otherScript = collision.gameObject.transform.parent.gameObject.GetComponent<Player>();
            if(otherScript == null) {
                return;
            }

            int damage = 0;
            float rigidbodyForce = 0f;
            int critChance = 0;
            // An equipped slot outside 0 to 7 counts as bare-handed. Any equipped item not listed
            // below leaves damage, force and crit chance at 0.
            if((otherScript.player.inventory.equippedItem < 0 || otherScript.player.inventory.equippedItem > 7)) {
                damage = 25;
                rigidbodyForce = 45f;
                critChance = 35;
            } else {
                switch(otherScript.player.inventory.items[otherScript.player.inventory.equippedItem].name) {
                    case 17:
                        damage = 80;
                        rigidbodyForce = 35f;
                        critChance = 40;
                        break;
                    case 29:
                        damage = 130;
                        rigidbodyForce = 45f;
                        critChance = 45;
                        break;
                    case 30:
                        damage = 150;
                        rigidbodyForce = 45f;
                        critChance = 50;
                        break;
                    default:
                        break;
                }
            }

            // Stand bonuses (melee damage, melee crit, melee force)
            switch(gameManager.gameCharacter) {
                case Character.STAN:
                    Debug.Log("Stand deals more melee damage, more knockback and better chance of a crit!");
                    // Integer fifth, so +20% rounded down: 25 becomes 30 and 150 becomes 180.
                    damage += damage / 5;
                    rigidbodyForce += 10f;
                    critChance += 20;
                    break;
            }

            // Bare-handed force is 45 * 10 = 450, and 900 on a critical.
            rigidbodyForce *= 10f;

            // Chance of criticals and double damage on that critical
            bool didCrit = false;
            // This assigns the result to didCrit and tests it in the same step.
            if(didCrit = otherScript.DidCritical(critChance)) {
                Debug.Log("Melee Critical Hit!");
                damage *= 2;
                rigidbodyForce *= 2f;

                if(gameManager.GetSteamStats() != null) {
                    gameManager.GetSteamStats().IncrementStat(Stat.TOTAL_CRITICAL, 1, true);
                }
            }

            // Deal damage to the enemy, then apply the rigidbodyForce
            TakeDamage(damage, true, collision.gameObject.transform.parent.gameObject);
            SmartDetect(collision.gameObject.transform.parent.gameObject);

            // The push follows the attacker's facing, not the line between the two bodies.
            float angleRads = collision.transform.parent.eulerAngles.magnitude * Mathf.Deg2Rad;
            Vector3 force = new Vector3(0, 0, 0);
            force.x += Mathf.Cos(angleRads);
            force.y += Mathf.Sin(angleRads);
            ApplyForce(force * rigidbodyForce);

            // This enemy has been hit by damage (hitSource) (Play sound effect on all ends)
            photonView.RPC("PlaySound", PhotonTargets.All, Sounds.CRITICAL);

            // Spawn blood coming from enemy (crit blood looks slightly different)
            if(didCrit) {
                photonView.RPC("SpawnBloodCritical", PhotonTargets.All, new Vector3(transform.position.x, transform.position.y, transform.position.z));
            } else {
                photonView.RPC("SpawnBloodStrike", PhotonTargets.All, new Vector3(transform.position.x, transform.position.y, transform.position.z));
            }

            // Spawn a small blood stain when the enemy is hit - don't spam them all over the ground
            if(smallBloodSpawnTimer <= 0f) {
                gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All, "BloodStainSmall", transform.position, transform.rotation);
                smallBloodSpawnTimer = 2.5f;
            }
        }
    }

    // This sets local properties of the class that are synced around
    private void UpdateInternalState(GameEnemy state)
    {
        enemy = state;
    }

    public void TakeDamage(int damage, bool showEffects, GameObject attacker = null)
    {
        // Reduce the health
        enemy.health -= damage;
        // Other clients subtract the same amount so their health copy matches for the kill and
        // death checks.
        photonView.RPC("InflictDamageNetwork", PhotonTargets.Others, damage);

        if (showEffects)
        {
            photonView.RPC("PlaySound", PhotonTargets.All, Sounds.ZOMBIEHIT);
        }

        // If this damage killed the enemy
        if(enemy.health <= 0 && enemy.health + damage > 0)
        {
            if (attacker != null)
            {
                attacker.GetComponent<Player>().player.kills += 1;
                // In the melee path the attacker is the locally owned player, so the property is
                // written to the matching PhotonNetwork.player.
                this.SetPlayerProperty("kills", attacker.GetComponent<Player>().player.kills);

                if (SceneManager.GetActiveScene().name == "Lab" || SceneManager.GetActiveScene().name == "Sunken" || SceneManager.GetActiveScene().name == "Lyceum" || SceneManager.GetActiveScene().name == "Inferno" || SceneManager.GetActiveScene().name == "Depths" || SceneManager.GetActiveScene().name == "Garage" || SceneManager.GetActiveScene().name == "Triage" || SceneManager.GetActiveScene().name == "Torrid")
                {
                    AddPointsBasedOnKill();
                }

                if (gameManager.GetSteamStats() != null)
                {
                    gameManager.GetSteamStats().IncrementStat(Stat.ALL_KILLS, 1, true);
                }

                // Types 0 to 5 also count toward the zombie kill stat.
                if(enemy.type == 0 || enemy.type == 1 || enemy.type == 2 || enemy.type == 3 || enemy.type == 4 || enemy.type == 5)
                {
                    if (gameManager.GetSteamStats() != null)
                    {
                        gameManager.GetSteamStats().IncrementStat(Stat.ZOMBIE_KILLS, 1, true);
                    }
                }
            }

            // Destroy me
            if (PhotonNetwork.offlineMode)
            {
                
                // Offline the object is destroyed directly. Online the master is asked, and
                // DestroyMe acts only for the view's owner.
                Destroy(this.gameObject);
            }
            else
            {
                photonView.RPC("DestroyMe",  PhotonTargets.MasterClient);
            }
        }
    }

    // A player's attack that empties the Opsive health ends the enemy as a melee kill does; the attack
    // already counted the kill. The wave's end kills with no attacker, and that is no death of the next wave.
    private void OnDeath(Vector3 position, Vector3 force, GameObject attacker)
    {
        if (attacker != null)
        {
            // Passing the full remaining health drops it to exactly 0, so TakeDamage's kill check
            // fires once. No attacker is passed, so the kill is not credited a second time.
            TakeDamage(enemy.health, false);
        }
    }

    public void AddPointsBasedOnKill() {
        // Offline doesnt need RPCs to check this, connected does
        if(!PhotonNetwork.offlineMode && !PhotonNetwork.connected) {
            return;
        }

        // This is called every time...multiple calls of this method will add more points than necessary
        if(enemy.health > 0)
            return;

        // Score goes to the local player.
        PhotonNetwork.player.AddScore(gameManager.GetPointsBasedOnKill(enemy.type));
    }

    private GameObject FindPlayerWithViewID(int id) {
        // If there are players with that game id, then get their gameObject and avoid returning null
        // Need to reinitiate the players arraylist because extra players can join

        players = GameObject.FindGameObjectsWithTag("Player");
        // The list is rebuilt on every call so players who joined later are found. Each
        // Player-tagged object is expected to carry a PhotonView.
        for(int i = 0; i < players.Length; i++) {
            if(players[i].gameObject.GetComponent<PhotonView>().viewID == id) {
                return players[i].gameObject;
            }
        }

        // Player left?
        return null;
    }

    public void SmartDetect(GameObject attacker) {
        // They have found a player and have taken a hostile interest in them, now seek and destroy
            if (!enemy.playerDetected || targetPlayer == null)
            {
                // The attacker becomes the target
                targetPlayer = attacker;
                enemy.playerDetected = true;
                
                endlessSeek = true;
                stopAndTurn = false;

                // Sync up the zombie targets for enemies that haven't detected players to begin with
                photonView.RPC("UpdateHuntingState", PhotonTargets.Others, enemy.playerDetected, targetPlayer.GetComponent<PhotonView>().viewID);
            }
    }

    private void TargetNearestPlayer()
    {
        // These considerations are only done on the master client
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        if (endlessSeek && targetPlayer == null)
        {
            // Lost the current player, pick a random new one
            players = GameObject.FindGameObjectsWithTag("Player");
            if(players == null || players.Length <= 0) {
                return;
            }

            // Setting new target player
            targetPlayer = players[UnityEngine.Random.Range(0, players.Length)].gameObject;
            enemy.playerDetected = true;
            stopAndTurn = false;
            blindSeek = false;

            photonView.RPC("UpdateHuntingState", PhotonTargets.Others, enemy.playerDetected, targetPlayer.GetComponent<PhotonView>().viewID);

            return;
        }

        // If the zombie is blind seeking, ignore redundant calls to look for a closer player
        if(targetPlayer != null && blindSeek) {
            return;
        }

        // https://docs.unity3d.com/ScriptReference/Physics2D.OverlapCircleAll.html
        foreach(Collider2D col in Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), enemy.detectionRadius / 9)) {
            // The first player found who is closer than the current target is taken at once. That
            // player is not always the nearest of all.
            if(col.tag == "Player" && targetPlayer != col.gameObject && (targetPlayer == null || Vector3.Distance(transform.position, col.transform.position) < Vector3.Distance(transform.position, targetPlayer.transform.position))) {
                enemy.playerDetected = true;
                targetPlayer = col.gameObject;
                endlessSeek = true;
                photonView.RPC("UpdateHuntingState", PhotonTargets.Others, enemy.playerDetected, targetPlayer.GetComponent<PhotonView>().viewID);
                return;
            }
        }

        // If they have lost their player, set them as not having one
        if(targetPlayer == null) {
            enemy.playerDetected = false;
            stopAndTurn = false;
        }
    }

    // Pushes the zombie backwards, away from the direction it faces
    public void JoltBackwards(float force) {
        float angleRads = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
        Vector3 backward = new Vector3(0, 0, 0);
        backward.x -= Mathf.Cos(angleRads);
        backward.y -= Mathf.Sin(angleRads);
        ApplyForce(backward * force);
    }

    public void ApplyForce(Vector3 force)
    {
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient)
        {
            // A non-master client pushes its own copy at once and sends the unscaled force to the
            // master, which scales it by 100 itself. A force of (1, 0) * 450 adds 45000 on both
            // sides.
            trueForce += force * 100f;
            photonView.RPC("ApplyForceNetwork", PhotonTargets.MasterClient, force);
        }
        else
        {
            ApplyForceNetwork(force);
        }
    }

    [PunRPC]
    private void ApplyForceNetwork(Vector3 force)
    {
        // Only the master or an offline game accepts the force, so a stray call on a client adds
        // nothing twice.
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient)
        {
            return;
        }

        trueForce += force * 100f;
    }

    [PunRPC]
    private void SetHoldingTime(float time)
    {
        enemy.holdingTime = time;
    }
    
    // Starts a random attack on a player the zombie collides with
    public void InitiateGrab(Collision2D collision) {
        // If no one is holding, initiate an attack
        if(collision.gameObject.tag == "Player" && !enemy.isHoldingPlayer && enemy.holdingTime <= 0) {
            Player otherScript = collision.gameObject.GetComponent<Player>();
            GamePlayer target = otherScript.player;

            // Attacks are resolved only on the client controlling the victim: the local main
            // player, or a bot when on the master.
            if((target.mainPlayer == false && otherScript.isBot == false) || (target.mainPlayer == false && otherScript.isBot == true && !PhotonNetwork.isMasterClient)) {
                return;
            }

            // Won't grab or strike, if this player is already held or invulnerable
            if(target.holdTime > 0 || target.invulnTime > 0) {
                return;
            }

            if(otherScript != null && target != null) {
                rb2d.velocity = Vector3.zero;
                rb2d.angularVelocity = 0f;

                // Pick a random attack from the list of those they can do
                List<string> attacks = new List<string>();
                if(attackGrab) {
                    attacks.Add("grab");
                }

                if(attackStrike) {
                    attacks.Add("strike");
                }

                if(attackCloud) {
                    attacks.Add("cloud");
                }

                if(attacks.Count <= 0) {
                    return;
                }

                // Each enabled attack has an equal chance.
                int randomizedAttack = UnityEngine.Random.Range(0, attacks.Count);
                if(attacks[randomizedAttack] == "grab") {
                    AttemptGrabAndHoldPlayer(otherScript, collision.gameObject);
                } else if(attacks[randomizedAttack] == "strike") {
                    AttemptStrikePlayer(otherScript, collision.gameObject);
                } else if(attacks[randomizedAttack] == "cloud") {
                    AttemptCloudPlayer(otherScript, collision.gameObject);
                }
            }
        }
    }
    
    public RaycastHit2D checkInFront(float distance, string layer = null) {
        int layerMask = 1 << LayerMask.NameToLayer(layer);
        return checkInFront(distance, layerMask);
    }

    public RaycastHit2D checkInFront(float distance, int layerMask) {
        float angleRads = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
        Vector3 dir = new Vector3(0, 0, 0);
        dir.x += Mathf.Cos(angleRads);
        dir.y += Mathf.Sin(angleRads);

        // Visual indicator
        Debug.DrawRay(transform.position, dir, Color.red, 0.5f);

        // Start, direction, distance
        RaycastHit2D hit;
        if(layerMask != -1) {
            hit = Physics2D.Raycast(transform.position, dir, distance, layerMask);
        }
        else {
            hit = Physics2D.Raycast(transform.position, dir, distance);
        }

        // If we hit something in the distance away
        return hit;
    }
    
    public bool AttemptGrabAndHoldPlayer(Player pScript, GameObject pObj) {
        int zombieSet = 1 << LayerMask.NameToLayer("Bot");
        int playerSet = 1 << LayerMask.NameToLayer("Players");
        int layerMask = zombieSet | playerSet;

        RaycastHit2D hit = checkInFront(0.35f, layerMask);
        if(hit) {
            // The ray must hit this player first. Another zombie in between, within 0.35 units,
            // blocks the attack.
            if(hit.collider.gameObject == pObj) {
                // Attempt to grab the player in front of them
                enemy.holdingPlayer = pScript;
                enemy.isHoldingPlayer = true;
                // The zombie stays busy for 4 s while the player is held for 2 s.
                enemy.holdingTime = 4f;

                pScript.player.holdTime = 2f;

                // Additional time to give invulnerable allows a player to get grabbed and break free of struggle without another zombie starting a grab immediately afterward
                pScript.DisplayHoldingIndicator("<color=red>Grabbed!</color>");
                pScript.player.invulnTime = 3f;
                pScript.player.holdZombie = this;

                // Poisoned zombies have a chance to show poison effects on the damage
                bool showEffects = false;
                // A poisoned zombie shows poison effects on about 20% of its hits.
                if(enemy.poisoned && UnityEngine.Random.Range(0f, 1f) <= 0.2f) {
                    showEffects = true;
                }

                pScript.TakeDamage(25, showEffects);

                // Other clients, the master included, stop moving the zombie for the same time.
                photonView.RPC("UpdateAttackState", PhotonTargets.Others, true, 4f);
                photonView.RPC("SpawnBloodStrike", PhotonTargets.All, new Vector3(hit.transform.position.x, hit.transform.position.y, transform.position.z));

                // Sound FXs
                pScript.photonView.RPC("PlaySound", PhotonTargets.All, Sounds.PLAYERHIT);
                photonView.RPC("PlaySound", PhotonTargets.All, Sounds.ZOMBIEEAT);

                // Vibration of controller for zombie grabbing player
                gameManager.VibrateController(1.0f, 0.5f, 0.5f);
                return true;
            }
        }

        // Didn't do anything
        return false;
    }

    public bool AttemptStrikePlayer(Player pScript, GameObject pObj) {
        int zombieSet = 1 << LayerMask.NameToLayer("Bot");
        int playerSet = 1 << LayerMask.NameToLayer("Players");
        int layerMask = zombieSet | playerSet;

        RaycastHit2D hit = checkInFront(0.35f, layerMask);
        if(hit) {
            if(hit.collider.gameObject == pObj) {
                enemy.holdingPlayer = pScript;
                enemy.isHoldingPlayer = true;
                enemy.holdingTime = 1.5f;

                // Prevents instantly being hit with alot of attacks
                pScript.player.invulnTime = 3f;

                // Poisoned zombies have a chance to show poison effects on the damage
                bool showEffects = false;
                if(enemy.poisoned && UnityEngine.Random.Range(0f, 1f) <= 0.2f) {
                    showEffects = true;
                }

                pScript.TakeDamage(25, showEffects);

                // Does a mild force on the player when hit forward
                float angleRads = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
                Vector3 force = new Vector3(0, 0, 0);
                force.x += Mathf.Cos(angleRads);
                force.y += Mathf.Sin(angleRads);
                pScript.ApplyForce(force * 15f);

                photonView.RPC("UpdateAttackState", PhotonTargets.Others, true, 1.5f);
                photonView.RPC("SpawnBloodStrike", PhotonTargets.All, new Vector3(hit.point.x, hit.point.y, transform.position.z));
                photonView.RPC("PlaySound", PhotonTargets.All, Sounds.STRIKEHIT);

                // Vibration of controller for zombie striking player
                gameManager.VibrateController(1.0f, 0.5f, 0.5f);

                // Push the one that was hit
                pObj.GetComponent<Rigidbody2D>().AddForce(force * 200f, ForceMode2D.Impulse);

                return true;
            }
        }

        // Didn't do anything
        return false;
    }

    [PunRPC]
    public void SpawnBloodStrike(Vector3 position) {
        Debug.Log("Spawning blood strike effect");
        gameManager.InstantiatePrefabLocal("BloodStrike", position, Quaternion.identity);
    }

    [PunRPC]
    public void SpawnBloodCritical(Vector3 position) {
        Debug.Log("Spawning blood critical effect");
        gameManager.InstantiatePrefabLocal("BloodCritical", position, Quaternion.identity);
    }

    public bool AttemptCloudPlayer(Player pScript, GameObject pObj) {
        int zombieSet = 1 << LayerMask.NameToLayer("Bot");
        int playerSet = 1 << LayerMask.NameToLayer("Players");
        int layerMask = zombieSet | playerSet;

        RaycastHit2D hit = checkInFront(0.35f, layerMask);
        if(hit) {
            if(hit.collider.gameObject == pObj) {
                enemy.holdingPlayer = pScript;
                enemy.isHoldingPlayer = true;
                enemy.holdingTime = 2f;

                // Spawn the vomit attack
                if(enemy.poisoned) {
                    // A poisoned zombie spawns the poison variant of the cloud.
                    photonView.RPC("SpawnPoisonToxicAttack", PhotonTargets.All, new Vector3(hit.point.x, hit.point.y, transform.position.z));
                } else {
                    photonView.RPC("SpawnToxicAttack", PhotonTargets.All, new Vector3(hit.point.x, hit.point.y, transform.position.z));
                }

                photonView.RPC("UpdateAttackState", PhotonTargets.Others, true, 2f);

                // Sound FXs
                photonView.RPC("PlaySound", PhotonTargets.All, Sounds.VOMIT);

                return true;
            }
        }

        // Didn't do anything
        return false;
    }

    [PunRPC]
    public void SpawnToxicAttack(Vector3 position) {
        Debug.Log("Spawning toxic attack");
        gameManager.InstantiatePrefabLocal("ToxicAttack", position, Quaternion.identity);
    }

    [PunRPC]
    public void SpawnPoisonToxicAttack(Vector3 position) {
        Debug.Log("Spawning poison toxic attack");
        gameManager.InstantiatePrefabLocal("ToxicPoisonAttack", position, Quaternion.identity);
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        // Reads must match the owner's SendNext order: position, then rotation. The current pose
        // becomes the start of the interpolation in Update.
        if(stream.isReading) {  // Runs on clients
            if(!photonView.isMine) {
                truePosition = (Vector3)stream.ReceiveNext();
                onUpdatePos = transform.position; // actual updated position
                fraction = 0;                          // value changed in Update most recenty
                trueRotation = (Quaternion)stream.ReceiveNext();
                onUpdateRot = transform.rotation;
            }
        } else if(photonView.isMine) {	// Runs on the owner
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
    }

    [PunRPC]
    public void InflictDamageNetwork(int damage)
    {
        // Reduce the health
        enemy.health -= damage;
    }

    [PunRPC]
    private void UpdateHuntingState(bool playerDetected, int id) {
        // An id of -1 means the zombie has no target.
        if(id == -1) {
            enemy.playerDetected = false;
            return;
        }

        // Null when no player with that view is present. Update then stops until a target is
        // found.
        targetPlayer = FindPlayerWithViewID(id);
        enemy.playerDetected = playerDetected;
        endlessSeek = true;
    }

    [PunRPC]
    private void UpdateAttackState(bool isHolding, float holdingTime) {
        enemy.isHoldingPlayer = isHolding;
        enemy.holdingTime = holdingTime;
    }

    [PunRPC]
    private void DestroyMe()
    {
        if (photonView.isMine) {
            // Health is forced to 0 before destruction so OnDestroy treats this as a death.
            enemy.health = 0;
            PhotonNetwork.Destroy(this.gameObject);
        }
    }

    [PunRPC]
    public void PlaySound(int sound)
    {
        switch(sound)
        {
            case Sounds.PLAYERHIT:
                if(playerHitSFX != null)
                {
                    hitSource.PlayOneShot(playerHitSFX);
                }
                break;
            case Sounds.ZOMBIEHIT:
                if(zombieHitSFX != null)
                {
                    hitSource.PlayOneShot(zombieHitSFX);
                }
                break;
            case Sounds.STRIKEHIT:
                if(strikeSFX != null)
                {
                    hitSource.PlayOneShot(strikeSFX);
                }
                break;
            case Sounds.ZOMBIEEAT:
                if(eatSFX != null)
                {
                    hitSource.PlayOneShot(eatSFX);
                }
                break;
            case Sounds.VOMIT:
                if(vomitSFX != null)
                {
                    hitSource.PlayOneShot(vomitSFX);
                }
                break;
            case Sounds.CRITICAL:
                if(criticalSFX != null)
                {
                    hitSource.PlayOneShot(criticalSFX);
                }
                break;
            default:
                break;
        }
    }
    
    public void SetPlayerProperty<T>(string key, T value)
    {
        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable { { key, value } };
        // This writes to the local player. Keys not named here are left as they are.
        PhotonNetwork.player.SetCustomProperties(customProp);
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        // Drop the current target, a new one is picked later
        if(endlessSeek) {
            enemy.playerDetected = false;
            targetPlayer = null;
            blindSeek = false;
        }
    }

    private IEnumerator SoundOut() {
        while(true) {
            // Wait 5 to 10 seconds before playing this sound again
            growlSource.PlayOneShot(moanSFX);
            // Float Range includes both ends, so the gap is anywhere from 5 to 10 s. The first
            // moan plays at once.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5.00f, 10.00f));
        }
    }

    bool isQuitting = false;

    
    void OnDestroy()
    {
        // When online but no longer in a room, nothing in this method runs.
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.inRoom)
        {
            return;
        }

        // Don't run the OnDestroy method if the game is quitting
        if (isQuitting) {
            return;
        }

        // A nonzero "rst" room property skips all death handling below.
        int rst = gameManager.GetRoomProperty<int>("rst");
        if(rst != 0) {
            return;
        }

        // ...stopping the wave spawner from deleting too many zombies...
        // ...by checking if they are dead first.
        if(enemy.health <= 0) {
            MonsterSpawn[] hordeSpawns = FindObjectsOfType<MonsterSpawn>();
            if(hordeSpawns != null) {
                for(int i = 0; i < hordeSpawns.Length; i++) {
                    if(hordeSpawns[i].isHorde)
                        hordeSpawns[i].deaths++;
                }
            }
        }

        if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)
        {
            // A zombie removed while still alive gives no drops, objectives or powerups.
            if(enemy.health > 0)
                return;

            if(activateOnDeath != null && activateOnDeath.Length > 0)
            {
                for (int i = 0; i < activateOnDeath.Length; i++)
                {
                    if(activateOnDeath[i] != null)
                    {
                        activateOnDeath[i].SetActive(true);
                    }
                }
            }

            if(destroyOnDeath != null && destroyOnDeath.Length > 0)
            {
                for (int i = 0; i < destroyOnDeath.Length; i++)
                {
                    if (destroyOnDeath[i] != null)
                    {
                        PhotonNetwork.Destroy(destroyOnDeath[i]);
                    }
                }
            }

            if(objectiveOnDeath != string.Empty)
            {
                gameManager.photonView.RPC("UpdateObjectiveText", PhotonTargets.All, objectiveOnDeath);
            }

            // Drop items on death (reset them afterwards so they are not dropped twice)
            if(enemy.dropItems != null && enemy.dropItems.Length > 0) {
                for(int i = 0; i < enemy.dropItems.Length; i++) {
                    if(enemy.dropItems[i].name != 0) {
                        gameManager.DiscardItem(new InventoryItem(enemy.dropItems[i].name, enemy.dropItems[i].count), transform.position, transform.rotation);
                        // Emptied after dropping so a second pass over the same list drops
                        // nothing.
                        enemy.dropItems[i].name = 0;
                        enemy.dropItems[i].count = 0;
                    }
                }
            }
            
            bool spawnedPowerup = false;
            if(IsOnslaught()) {
                // Range over 0 to 999. Values 0 to 44 (45 of 1000) give 4.5%, and 45 to 114 (70 of
                // 1000) give 7%.
                int chance = UnityEngine.Random.Range(0, 1000);

                Debug.Log("<color=yellow>Random drop chance for powerup: " + chance + "</Color>");
                // 4.5% chance of credits
                if(chance < 45) {
                    gameManager.InstantiateScenePrefab("Powerup Credits", transform.position);
                    spawnedPowerup = true;
                }
                // 7% chance of damage
                else if(chance < 115) {
                    gameManager.InstantiateScenePrefab("Powerup Damage", transform.position);
                    spawnedPowerup = true;
                }
            }
        }

        // Spawn remains and a blood stain where the zombie was
        gameManager.InstantiatePrefabLocal("Remains2", transform.position, transform.rotation);
        gameManager.InstantiatePrefabLocal("BloodStain4", transform.position, transform.rotation);
    }

    private bool IsExperiments() {
        if(SceneManager.GetActiveScene().name == "Sunken" || SceneManager.GetActiveScene().name == "Garage" || SceneManager.GetActiveScene().name == "Torrid" || SceneManager.GetActiveScene().name == "Clear" || SceneManager.GetActiveScene().name == "Depths") {
            return true;
        }

        return false;
    }

    private bool IsOnslaught() {
        if(SceneManager.GetActiveScene().name == "Lab" || SceneManager.GetActiveScene().name == "Lyceum" || SceneManager.GetActiveScene().name == "Inferno" || SceneManager.GetActiveScene().name == "Care" || SceneManager.GetActiveScene().name == "Prison2" || SceneManager.GetActiveScene().name == "Triage") {
            return true;
        }

        return false;
    }

    void OnApplicationQuit()    {
        // Set so OnDestroy skips death handling while the application shuts down.
        isQuitting = true;
    }

    [PunRPC]
    public void SetAnimator(int state) {
        // The state is recorded only when the root has an Animator.
        if(!animator) {
            return;
        }

        animationState = state;
        if(state == EnemyState.IDLE) {
            Debug.Log("Setting enemy to idle");
            animator.enabled = false;
            if(childAnimator != null) {
                for(int i = 0; i < childAnimator.Length; i++) {
                    childAnimator[i].enabled = false;
                }
            }
        } else if(state == EnemyState.WALKING) {
            animator.enabled = true;
            if(childAnimator != null) {
                for(int i = 0; i < childAnimator.Length; i++) {
                    childAnimator[i].enabled = true;
                }
            }
        }
    }
}
