using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Opsive.ThirdPersonController;
using DMM;
using Rewired;
using ExitGames.Client.Photon;
using ExaGames.Common.FloatingTextEffect;

public class Player : Photon.MonoBehaviour
{
    // Constants
    private const float BARRICADE_TIMEOUT = 30f;

    // Game objects
    public GameManager gameManager;
    /// <summary>
    /// Assigned in Awake from the attached PhotonView. isMine separates the owning client from
    /// remote copies, and every RPC this class sends goes through it.
    /// </summary>
    public PhotonView photonView;

    // Synchronization
    float fraction = 0;
    /// <summary>
    /// Interpolation progress used by OtherPlayerUpdate for remote copies; it grows by 9 per
    /// second, so a full blend from onUpdateRot to trueRotation takes about 0.11 s, and fraction
    /// does the same for position.
    /// </summary>
    float fractionRot = 0;

    // Important states
    bool running = false;
    /// <summary>
    /// True while the aim button is held or a fire cooldown is still running, and also whenever
    /// ToggleLasersight sets it. FireWeapon and MeleeAttack refuse to act without it, and Use
    /// refuses to act while it is set.
    /// </summary>
    public bool aiming = false;
    /// <summary>
    /// Auto-aim rotation toward a target. Euler angles of zero act as the "no target" value, which
    /// OtherPlayerUpdate and RotatePlayer test before they rotate toward it.
    /// </summary>
    private Quaternion aimingLocation;
    private float spinTimer = 0f; // logically makes the character aim at the closest enemy when locking onto target

    // Cooldowns
    float fireCooldown = 0;
    float reloadingCooldown = 0; // must wait this long to continue firing after reloading
    /// <summary>
    /// Update counts this down each frame and clamps it at zero; Use and ToggleFlashlight do
    /// nothing while it is above zero.
    /// </summary>
    public float useCooldown = 0; // "global" cooldown for player equipment, also disables movement and attacked when "bigger" than zero
    /// <summary>
    /// Countdown to the next poison tick, reset to 15 seconds after each tick; because it starts at
    /// zero, a freshly poisoned player takes the first tick on the next frame.
    /// </summary>
    public float poisonTimer = 0;
    /// <summary>
    /// Seconds left before another barricade is allowed; BuildBarricade sets it and
    /// MainPlayerUpdate counts it down while filling the blockade bar from it.
    /// </summary>
    float barricadeTimeout = 0;

    // Components
    public Rigidbody2D rb2d = null;
    /// <summary>
    /// Used by BotUpdate to decide that the bot has reached its next waypoint: the waypoint counts
    /// as reached once this collider contains the point.
    /// </summary>
    CircleCollider2D c2d = null;
    new Camera cam = null;
    Vector3 size;
    /// <summary>
    /// The laser line is enabled while aiming with a firearm; aimDot is moved to the first hit
    /// found by CalculateFire.
    /// </summary>
    LineRenderer aimLine = null;
    GameObject aimDot = null;
    /// <summary>
    /// Interaction hint icon above the player; SetAHAIcon shows, hides and tints it through
    /// noticeSpriteActual.
    /// </summary>
    GameObject noticeSprite = null;
    SpriteRenderer noticeSpriteActual = null;
    public Animator animator = null;
    ParticleSystem bulletImpactPS; // gunfire impact effects
    public ParticleSystem bulletImpactBloodPS; // blood impact effect
    ParticleSystem bulletImpactBloodPS2; // blood impact effect
    ParticleSystem bulletImpactBloodPS3; // blood impact effect

    // a little blood spurt when a bullet hits the bad guy (and other related, overlapping blood effects)
    float smallBloodTimeout = 0;

    // same as above, but specific to the local player instead of globally
    float smallBloodPersonalTimeout = 0;

    // melee weapon vars
    float meleeTimer = 0;
    public GameObject melee;
    public TrailRenderer meleeTR;
    /// <summary>
    /// ToggleMeleeAnimation puts the melee object back at this local position before each swing, so
    /// every swing starts from the same place.
    /// </summary>
    Vector3 meleeStartingLocalPosition;

    // Weapon FX components
    GameObject muzzleFlashAnim;
    GameObject loadingIndicator;
    TextMesh loadingIndicatorText;
    Light flashLight;
    Light muzzleflashLight;
    /// <summary>
    /// Set to 0.15 s by ToggleMuzzleflash; while it is positive AimWeapon neither re-applies the
    /// aiming sprite nor leaves the aiming state.
    /// </summary>
    float muzzleFlashCooldown;

    // weapon sounds
    public AudioClip handgunFireSFX;
    public AudioClip aimHandgunSFX;
    public AudioClip fireDingSFX;
    public AudioClip useSFX;
    public AudioClip reloadHandgunSFX;
    public AudioClip emptyGunSFX;
    public AudioClip hitSFX;
    public AudioClip failSFX;
    public AudioClip shotgunFireSFX;
    public AudioClip reloadShotgunSFX;
    public AudioClip magnumFireSFX;
    public AudioClip reloadMagnumSFX;
    public AudioClip assaultRifleFireSFX;
    public AudioClip reloadAssaultRifleSFX;
    public AudioClip pistolFireSFX;
    public AudioClip reloadPistolSFX;
    public AudioClip handsFireSFX;
    public AudioClip knifeFireSFX;
    public AudioClip criticalSFX;
    public AudioClip purchaseSFX;
    public AudioClip grenadeFireSFX;
    public AudioClip reloadGrenadeSFX;
    public AudioClip footstepsSFX;
    public AudioClip powerupSFX;
    public AudioClip powerupDamageSFX;
    public AudioClip barricadeSFX;
    public AudioClip brokenWeaponSFX;

    // sound sources
    public AudioSource weaponFireSource; // for weapon/status sfx
    AudioSource hitSource; // for damage sfx
    AudioSource heartbeatSource; // for low health sfx
    AudioSource footstepsSource; // for footsteps sfx
    AudioSource powerupSource; // for equipment sfx

    // Sprite swapping
    public Material lightMat;
    public Sprite idleSprite, aimSprite, attackSprite; // these refer to the SpriteManager, not the PlayerSpriteSwapper
    public Sprite playerIdleSprite, playerPunchSprite, playerKnifeSprite, playerAxeSprite, playerPickSprite; // these are explicit to the player
    public Sprite playerHandgunSprite, playerMagnumSprite, playerShotgunSprite, playerARSprite, playerGrenadeSprite; // these are explicit to the player
    SpriteRenderer playerSpriteRenderer;
    /// <summary>
    /// SetPlayerSprite keeps exactly one of these three objects active: the walk object, the run
    /// object, or the static sprite object for idle, aiming and firing.
    /// </summary>
    public GameObject playerSpriteObject, playerRunObject, playerWalkObject;

    // other controllers
    public InventoryController inventoryController = null;
    public NoteController noteController = null;
    public LockController lockController = null;
    public IngameOptionsController ingameOptionsController = null;
    public GameOverController gameOverController = null;
    public VictoryController victoryController = null;

    // camera
    public GameObject mainCamera;
    public Camera mainCameraActual;

    // miscellaneous counter for blockades
    int barricadesBuilt;

    // Bot variables
    public bool isBot = false;

    // Opsive
    RigidbodyCharacterController rbcc;

    // Collliders for shooting (sadly necessary for multiplayer update rate)
    BoxCollider pointBlankShot;
    /// <summary>
    /// Trigger boxes found by child name in Awake. FireWeaponLogic requires a close-range target to
    /// overlap the box that matches rbcc.outbreakAim (0 level, 1 up, 2 down), and requires a
    /// long-range target to overlap longRangeShot, which is only tried when outbreakAim is 0.
    /// </summary>
    BoxCollider pointBlankShotUp;
    BoxCollider pointBlankShotDown;
    BoxCollider longRangeShot;

    // Damage taking
    public OB3DHitReaction hitReaction;

    // Tracks when gameplay input is blocked
    bool oldBlockPlayerAction = false;

    // Bot states
    public class BotState
    {
        /// <summary>
        /// Integer codes stored in botState. BotUpdate moves between them: FOLLOW while pathing to
        /// the current player, ATTACK while a visible enemy is in range, and IDLE otherwise.
        /// </summary>
        public const int BOT_IDLE = 0;
        public const int BOT_FOLLOW = 1;
        public const int BOT_ATTACK = 2;
    }
    /// <summary>
    /// Current bot behaviour code, read by BotUpdate, BotFixedUpdate and the laser toggle.
    /// </summary>
    public int botState = BotState.BOT_IDLE;
    /// <summary>
    /// Seconds until BotUpdate asks PolyNav2D for a fresh path to the player; it is reset to 1
    /// after each request.
    /// </summary>
    public float botWaypointTimer = 0;
    Vector2[] botWaypoints; // this are the bot's next waypoints until it reaches the player logic destination
    /// <summary>
    /// Set while a PolyNav2D path request is outstanding and cleared by SetNewWaypoints, so
    /// BotUpdate never starts a second request before the first answer arrives.
    /// </summary>
    bool botWaypointLock = false;

    // Bot "instincts"
    float botThreatTimer = 0f;
    /// <summary>
    /// Enemy chosen by the threat scan; BotFixedUpdate turns the bot toward it while in the attack
    /// state.
    /// </summary>
    public GameObject botTargetEnemy = null;
    float botClosePlayerTimer = 0f; // timer to check to see if bot is close to the player (to avoid applying forces on the bot)
    bool botCloseToPlayer = false; // bot routine updates this value, FixedUpdate and Update use this

    // Bot attack cooldown
    float botAttackTimer = 0f;
    /// <summary>
    /// Counts down to the next one-second health regeneration tick for bots.
    /// </summary>
    float botHealTimer = 0f;

    // Bot states after death
    public bool botDefeatOnDeath = false;

    // Bot stationary mode
    public bool botIsStationary = false;

    // Physics and network synchronization
    Vector3 trueForce = Vector3.zero;
    /// <summary>
    /// Latest networked position for a remote copy. OtherPlayerUpdate blends from onUpdatePos
    /// toward it, and a zero value means nothing has been received yet, so no smoothing is done.
    /// </summary>
    Vector3 truePosition = Vector3.zero;
    Vector3 onUpdatePos = Vector3.zero;
    /// <summary>
    /// Latest networked rotation for a remote copy; the identity rotation is treated as "not
    /// received" and skips rotation smoothing.
    /// </summary>
    Quaternion trueRotation = Quaternion.identity;
    Quaternion onUpdateRot = Quaternion.identity;

    // Player state
    public GamePlayer player = new GamePlayer();
    public float speed = 0.8f;
    public float turnSpeed = 125f;
    /// <summary>
    /// Replaced in Awake by the saved PlayerPrefs value when one exists.
    /// </summary>
    public float turnSensitivity = 0.35f;
    public float botMaxSpeed = 0.8f;

    // Bot attack weapon stats
    public InventoryItem botWeapon = new InventoryItem(1, 15);

    /// <summary>
    /// Bot weapon stats start out as these defaults; BotSetWeapon overwrites them according to
    /// botWeapon.name, and ids it does not know leave them unchanged.
    /// </summary>
    float botReloadCooldown = 2.5f;
    int botDamage = 100;
    float botFireCooldown = 0.55f;
    /// <summary>
    /// Rounds left in the bot's magazine. Each volley that hits removes one, and at zero the next
    /// attack starts a reload instead of dealing damage.
    /// </summary>
    int botClip = 15;
    int botMaxClip = 15;
    int botReloadSFX = (int)SOUND.RELOADHANDGUN;
    float botWeaponKnockback = 3.25f;
    int botWeaponFireSFX = (int)SOUND.HANDGUN;

    // Mischellaneous
    private int meleeAttacks = 2;

    /// <summary>
    /// Called to reflect the pause state in audio and visuals. While paused it mutes footsteps and
    /// heartbeat, drops a walking or running sprite to idle and hides the muzzle flash; when not
    /// paused it unmutes those two sources only in offline mode.
    /// </summary>
    public void SetAudioPause()
    {
        if (gameManager.IsPaused())
        {
            if (!footstepsSource.mute)
            {
                footstepsSource.mute = true;
            }
            if (!heartbeatSource.mute)
            {
                heartbeatSource.mute = true;
            }
            // Without this the walk or run animation object would stay active under the pause
            // screen.
            if (player.inventory.multiplayerState == SpriteState.WALKING || player.inventory.multiplayerState == SpriteState.RUNNING)
            {
                SetLocalPlayerSprite(SpriteState.IDLE);
            }
            if (muzzleflashLight.enabled = true)
            {
                muzzleflashLight.enabled = false;
            }
            if (muzzleFlashAnim.GetActive())
            {
                muzzleFlashAnim.SetActive(false);
            }
        }
        else if (PhotonNetwork.offlineMode)
        {
            if (heartbeatSource.mute)
            {
                heartbeatSource.mute = false;
            }
            if (footstepsSource.mute)
            {
                footstepsSource.mute = false;
            }
        }
    }

    /// <summary>
    /// Caches components and builds the audio sources. The four shot boxes are looked up by exact
    /// child name, so renaming a child makes transform.Find return null and the GetComponent call
    /// throw.
    /// </summary>
    void Awake()
    {
        photonView = GetComponent<PhotonView>();
        rbcc = GetComponent<RigidbodyCharacterController>();
        pointBlankShot = transform.Find("PointBlankShot").GetComponent<BoxCollider>();
        pointBlankShotUp = transform.Find("PointBlankShotUp").GetComponent<BoxCollider>();
        pointBlankShotDown = transform.Find("PointBlankShotDown").GetComponent<BoxCollider>();
        longRangeShot = transform.Find("LongRangeShot").GetComponent<BoxCollider>();

        // Only remote copies get a floating name label showing the owner's name; a random number
        // from 0 to 999 is appended to the label title.
        if (!photonView.isMine)
        {
            ExaGames.Common.FloatingTextEffect.FloatingTextEffect.Create("TItle" + UnityEngine.Random.Range(0, 1000).ToString(),
                                                            new Vector3(0f, 1f, 0f), photonView.owner.name,
                                                            ExaGames.Common.FloatingTextEffect.Types.GENERIC, 0f, transform);
        }

        // Make sure the lights ignore the correct layer
        Light[] lights = this.GetComponentsInChildren<Light>(true);
        if (lights != null)
        {
            for (int i = 0; i < lights.Length; i++)
            {
                // XOR flips the IgnoreLight bit in each child light's culling mask, so a light
                // that lit that layer stops lighting it and one that ignored it starts lighting
                // it; running this twice would restore the original masks.
                lights[i].cullingMask ^= 1 << LayerMask.NameToLayer("IgnoreLight");
            }
        }

        // Requires a scene object named "GameScripts" carrying a GameManager; otherwise this
        // throws and the rest of Awake does not run.
        gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();
        // FindObjectOfType returns whichever active camera it finds first, not necessarily the one
        // held in mainCamera.
        cam = UnityEngine.Object.FindObjectOfType<Camera>();

        // All five sources use fully 3D sound with linear rolloff from 1 to 20 units: full volume
        // within 1 unit of the player, silent beyond 20.
        float weaponFireMax = 20f;

        weaponFireSource = this.gameObject.AddComponent<AudioSource>();
        weaponFireSource.spatialBlend = 1.0f;
        weaponFireSource.minDistance = 1.0f;
        weaponFireSource.maxDistance = weaponFireMax;
        weaponFireSource.rolloffMode = AudioRolloffMode.Linear;

        hitSource = this.gameObject.AddComponent<AudioSource>();
        hitSource.spatialBlend = 1.0f;
        hitSource.minDistance = 1.0f;
        hitSource.maxDistance = weaponFireMax;
        hitSource.rolloffMode = AudioRolloffMode.Linear;

        // The heartbeat source plays at 0.4 volume so the low-health loop sits under weapon
        // sounds.
        heartbeatSource = this.gameObject.AddComponent<AudioSource>();
        heartbeatSource.volume = 0.4f;
        heartbeatSource.spatialBlend = 1.0f;
        heartbeatSource.minDistance = 1.0f;
        heartbeatSource.maxDistance = weaponFireMax;
        heartbeatSource.rolloffMode = AudioRolloffMode.Linear;

        footstepsSource = this.gameObject.AddComponent<AudioSource>();
        footstepsSource.spatialBlend = 1.0f;
        footstepsSource.minDistance = 1.0f;
        footstepsSource.maxDistance = weaponFireMax;
        footstepsSource.rolloffMode = AudioRolloffMode.Linear;

        powerupSource = this.gameObject.AddComponent<AudioSource>();
        powerupSource.spatialBlend = 1.0f;
        powerupSource.minDistance = 1.0f;
        powerupSource.maxDistance = weaponFireMax;
        powerupSource.rolloffMode = AudioRolloffMode.Linear;
        // The clip is assigned here, but PlaySound plays powerup sounds with PlayOneShot, which
        // passes its own clip.
        powerupSource.clip = powerupSFX;

        // PlayerPrefs - set up first load with defaults
        if (PlayerPrefs.HasKey("turnSensitivity.txt"))
        {
            // A saved sensitivity overrides the field default of 0.35; without the key the default
            // stays.
            turnSensitivity = PlayerPrefs.GetFloat("turnSensitivity.txt");
            Debug.Log("GameManager :: Awake() - Turn sensitivity found and set to: " + turnSensitivity);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Scan for danger every second
        StartCoroutine(scanForDanger());
    }

    // Update is called once per frame
    void Update()
    {
        // Only the locally controlled character runs this per-frame logic; bots and remote copies
        // return at once.
        if (!player.mainPlayer)
        {
            return;
        }

        // New Opsive cutscene
        if (player.blockPlayerAction && !oldBlockPlayerAction)
        {
            // Only a change of blockPlayerAction sends the Opsive input event, false when blocking
            // starts and true when it ends, so the event fires once per transition rather than
            // every frame.
            oldBlockPlayerAction = player.blockPlayerAction;
            Opsive.ThirdPersonController.EventHandler.ExecuteEvent(this.gameObject, "OnAllowGameplayInput", false);
        }
        else if (!player.blockPlayerAction && oldBlockPlayerAction)
        {
            oldBlockPlayerAction = player.blockPlayerAction;
            Opsive.ThirdPersonController.EventHandler.ExecuteEvent(this.gameObject, "OnAllowGameplayInput", true);
        }

        if (player != null && player.health <= 0)
        {
            return;
        }

        if (gameManager.IsPaused()) 
        {
            return;
        }

        if (player.poisoned)
        {
            // Poison ticks even before the blockPlayerAction check below, so a blocked player
            // still takes poison damage.
            this.poisonTimer -= Time.deltaTime;
            if (poisonTimer <= 0f)
            {
                // One tick every 15 seconds.
                poisonTimer = 15f;
                // A tick is skipped when health is 10 or less. Otherwise damage is 5 plus five
                // times the summed perk poison damage, truncated: a perk sum of 0.4 gives 5 + 2 =
                // 7 before TakeDamage applies its own scaling.
                if (player.health > 10)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Player has taken poison damage");
                    }
                    float poisonPerk = 0f;
                    int[] perks = gameManager.xpSystem.playerStats.GetEquippedPerks(gameManager.gameCharacter);
                    if (perks != null)
                    {
                        for (int i = 0; i < perks.Length; i++)
                        {
                            // A value of -1 marks an empty perk slot.
                            if (perks[i] == -1) continue;
                            poisonPerk += gameManager.xpSystem.perk[perks[i]].poisonDmg;
                        }
                    }
                    // The false argument keeps a poison tick from rolling for a fresh poisoning
                    // inside TakeDamage.
                    TakeDamage(5 + (int)(5f * poisonPerk), false);
                }
                else
                {
                    Debug.Log("Poison would have killed player. Not taking damage");
                }
            }
        }

        // While gameplay is blocked the use cooldown stops counting down and Use is not called.
        if (player.blockPlayerAction)
        {
            return;
        }

        if (useCooldown > 0f)
        {
            // Clamped at zero so the checks elsewhere, which use "> 0", behave the same as an
            // exact zero.
            useCooldown -= Time.deltaTime;
            if (useCooldown < 0f)
            {
                useCooldown = 0f;
            }
        }

        // Use reads the Interact button itself and returns at once when it is not pressed.
        Use();
    }

    // Fixed Update is called once per physics update
    void FixedUpdate()
    {
    }

    // Bot weapon stat setup
    // ===========================================
    public void BotSetWeapon()
    {
        // Copies the fixed stat row for botWeapon.name into the bot fields and refills botClip to
        // the full magazine. Knockback here is on the ApplyForce scale used by BotUpdate, which
        // adds 5 before applying it.
        switch (botWeapon.name)
        {
            // pistol
            case 1:
                botMaxClip = 15;
                botReloadCooldown = 2.5f;
                botReloadSFX = (int)SOUND.RELOADHANDGUN;
                botClip = 15;
                botDamage = 15;
                botFireCooldown = 0.55f;
                // A knockback of 26 becomes a force magnitude of 31 once BotUpdate adds 5.
                botWeaponKnockback = 26.0f;
                botWeaponFireSFX = (int)SOUND.HANDGUN;
                break;
            // high-capacity pistol
            case 28:
                botMaxClip = 9;
                botReloadCooldown = 2.5f;
                botReloadSFX = (int)SOUND.RELOADPISTOL;
                botClip = 9;
                botDamage = 20;
                botFireCooldown = 0.7f;
                botWeaponKnockback = 28.0f;
                botWeaponFireSFX = (int)SOUND.PISTOL;
                break;
            // smg
            case 31:
                botMaxClip = 23;
                botReloadCooldown = 2.5f;
                botReloadSFX = (int)SOUND.RELOADPISTOL;
                botClip = 23;
                botDamage = 8;
                botFireCooldown = 0.2f;
                botWeaponKnockback = 19.6f;
                botWeaponFireSFX = (int)SOUND.PISTOL;
                break;
            // burst pistol
            case 32:
                botMaxClip = 13;
                botReloadCooldown = 3.5f;
                botReloadSFX = (int)SOUND.RELOADPISTOL;
                botClip = 13;
                botDamage = 40;
                botFireCooldown = 1.5f;
                botWeaponKnockback = 42.0f;
                botWeaponFireSFX = (int)SOUND.PISTOL;
                break;
            // shotgun
            case 8:
                botMaxClip = 8;
                botReloadCooldown = 2.5f;
                botReloadSFX = (int)SOUND.RELOADSHOTGUN;
                botClip = 8;
                botDamage = 15;
                botFireCooldown = 1f;
                botWeaponKnockback = 190f;
                botWeaponFireSFX = (int)SOUND.SHOTGUN;
                break;
            // tactical shotgun
            case 34:
                botMaxClip = 5;
                botReloadCooldown = 2f;
                botReloadSFX = (int)SOUND.RELOADSHOTGUN;
                botClip = 5;
                botDamage = 20;
                botFireCooldown = 1.1f;
                botWeaponKnockback = 52.5f;
                botWeaponFireSFX = (int)SOUND.SHOTGUN;
                break;
            // magnum
            case 11:
                botMaxClip = 6;
                botReloadCooldown = 3f;
                botReloadSFX = (int)SOUND.RELOADMAGNUM;
                botClip = 6;
                botDamage = 50;
                botFireCooldown = 1.3f;
                botWeaponKnockback = 32.0f;
                botWeaponFireSFX = (int)SOUND.MAGNUM;
                break;
            // assault rifle
            case 15:
                botMaxClip = 20;
                botReloadCooldown = 3f;
                botReloadSFX = (int)SOUND.RELOADAR;
                botClip = 20;
                botDamage = 5;
                botFireCooldown = 0.1f;
                botWeaponKnockback = 3.9f;
                botWeaponFireSFX = (int)SOUND.AR;
                break;
            // smoothbore rifle
            case 35:
                botMaxClip = 7;
                botReloadCooldown = 2.5f;
                botReloadSFX = (int)SOUND.RELOADAR;
                botClip = 7;
                botDamage = 20;
                botFireCooldown = 0.5f;
                botWeaponKnockback = 24f;
                botWeaponFireSFX = (int)SOUND.AR;
                break;
            // frag grenades
            case 36:
                botMaxClip = 6;
                botReloadCooldown = 3f;
                botReloadSFX = (int)SOUND.RELOADGRENADE;
                botClip = 6;
                botDamage = 100;
                botFireCooldown = 1f;
                botWeaponKnockback = 4f;
                botWeaponFireSFX = (int)SOUND.GRENADEFIRE;
                break;
            // sticky grenades
            case 37:
                botMaxClip = 6;
                botReloadCooldown = 4f;
                botReloadSFX = (int)SOUND.RELOADGRENADE;
                botClip = 6;
                botDamage = 120;
                botFireCooldown = 1.5f;
                botWeaponKnockback = 4f;
                botWeaponFireSFX = (int)SOUND.GRENADEFIRE;
                break;
            default:
                break;
        }
    }
    // ===========================================

    public void BotUpdate()
    {
        // Only offline bots needs to be updated
        if (!PhotonNetwork.offlineMode)
        {
            // Bots are simulated only in offline mode; online this returns before touching any bot
            // state.
            return;
        }

        // Reloading and waiting
        if (reloadingCooldown > 0f)
        {
            // Reload countdown, clamped at zero; BotUpdate's attack and BotFixedUpdate's movement
            // both wait for it.
            reloadingCooldown -= Time.deltaTime;
            if (reloadingCooldown <= 0f)
            {
                reloadingCooldown = 0f;
            }
        }
        // Indicator priority: being grabbed beats reloading, and the indicator is hidden when
        // neither applies.
        if (player.holdTime > 0f)
        {
            DisplayHoldingIndicator("<color=red>Grabbed!</color>");
        }
        else if (reloadingCooldown > 0f)
        {
            DisplayHoldingIndicator("Reloading...");
        }
        else
        {
            loadingIndicator.SetActive(false);
        }

        // Logic for similar blood blasts (which cland into one another)
        if (smallBloodTimeout > 0f)
        {
            // Each timeout just counts down while positive; it can end slightly below zero, which
            // the "<= 0" checks elsewhere treat as expired.
            smallBloodTimeout -= Time.deltaTime;
        }
        if (smallBloodPersonalTimeout > 0f)
        {
            smallBloodPersonalTimeout -= Time.deltaTime;
        }

        // Bot lasersight
        if (botState != BotState.BOT_ATTACK)
        {
            // The bot's laser line shows only in the attack state.
            aimLine.enabled = false;
        }

        // Health regeneration
        botHealTimer -= Time.deltaTime;
        // Regenerates 2 health per second, or 1 on HARD and BIOHAZARD, clamped to maxHealth: at 99
        // of 100 on normal, 99 + 2 = 101 is clamped to 100.
        if (botHealTimer <= 0f)
        {
            int repairAmount = 2;
            if (gameManager.gameDifficulty == Difficulty.HARD)
            {
                repairAmount = 1;
            }
            else if (gameManager.gameDifficulty == Difficulty.BIOHAZARD)
            {
                repairAmount = 1;
            }
            player.health += repairAmount;
            if (player.health > player.maxHealth)
            {
                player.health = player.maxHealth;
            }
            botHealTimer = 1f;
        }

        /*
         * STATE: Determines if we're close to the player 
         */
        botClosePlayerTimer -= Time.deltaTime;
        if (botClosePlayerTimer <= 0f)
        {
            // Every 0.3 s the bot checks a 0.4-unit circle for the current human player;
            // BotFixedUpdate stops pushing the bot forward while it is that close.
            botClosePlayerTimer = 0.3f;
            bool anyPlayerClose = false;
            int layerMask = 1 << LayerMask.NameToLayer("Players");
            Collider2D[] hits = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), 0.4f, layerMask);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].tag == "Player")
                {
                    // Skips the bot's own collider and any player other than
                    // gameManager.curPlayer, so only the followed player counts.
                    if (hits[i].gameObject == this.gameObject || hits[i].gameObject != gameManager.curPlayer.gameObject)
                    {
                        continue;
                    }
                    anyPlayerClose = true;
                    botCloseToPlayer = true;
                    break;
                }
            }
            if (!anyPlayerClose)
            {
                botCloseToPlayer = false;
            }
        }

        /*
         * STATE: Detects if there's an enemy nearby that's in sight
         */
        if (botWeapon.name != 0 && botWeapon.name != -1)
        {
            // Threat scanning runs only while the bot holds a weapon, i.e. botWeapon.name is
            // neither 0 nor -1.
            botThreatTimer -= Time.deltaTime;
            if (botThreatTimer <= 0f)
            {
                bool foundThreat = false;
                // Scans every 1.5 seconds.
                botThreatTimer = 1.5f;

                bool anyPlayerClose = false;
                int layerMask;
                Collider2D[] hits;

                // If we're not stationary, then make sure a player is nearby to even bother looking
                if (!botIsStationary)
                {
                    // A moving bot looks for enemies only while the followed player is within 1
                    // unit; a stationary bot always looks.
                    layerMask = 1 << LayerMask.NameToLayer("Players");
                    hits = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), 1f, layerMask);
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].tag == "Player")
                        {
                            if (hits[i].gameObject == this.gameObject || hits[i].gameObject != gameManager.curPlayer.gameObject)
                            {
                                continue;
                            }
                            anyPlayerClose = true;
                            break;
                        }
                    }
                }

                if (anyPlayerClose || botIsStationary)
                {
                    // The first enemy within 1 unit that is tagged Zombie and visible by PolyNav2D
                    // line of sight becomes the target and switches the bot into attack with the
                    // laser on.
                    layerMask = 1 << LayerMask.NameToLayer("Enemies");
                    hits = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), 1f, layerMask);
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].tag == "Zombie")
                        {
                            if (PolyNav2D.current.CheckLOS(new Vector2(transform.position.x, transform.position.y),
                                                           new Vector2(hits[i].transform.position.x, hits[i].transform.position.y)))
                            {
                                botTargetEnemy = hits[i].gameObject;
                                botState = BotState.BOT_ATTACK;
                                // Sprite update
                                SetLocalPlayerSprite(SpriteState.AIMING);
                                // Set the lasersight to on
                                ToggleLasersight(true);
                                foundThreat = true;
                                break;
                            }
                        }
                    }
                    // No visible enemy this scan ends an attack and returns the bot to idle.
                    if (!foundThreat && botState == BotState.BOT_ATTACK)
                    {
                        botState = BotState.BOT_IDLE;
                        // Sprite update
                        SetLocalPlayerSprite(SpriteState.IDLE);
                        // Set the lasersight to off
                        ToggleLasersight(false);
                    }
                }
                else
                {
                    // When the followed player is out of range mid-attack, a moving bot goes back
                    // to following and a stationary one goes idle.
                    if (botState == BotState.BOT_ATTACK)
                    {
                        if (!botIsStationary)
                        {
                            botState = BotState.BOT_FOLLOW;
                        }
                        else
                        {
                            botState = BotState.BOT_IDLE;
                        }
                        // Set the lasersight to off
                        ToggleLasersight(false);
                    }
                }
            }
        }

        /*
         * STATE: If in "attack" mode, attack the target until it's dead
         */
        if (botState == BotState.BOT_ATTACK)
        {
            botAttackTimer -= Time.deltaTime;
            // Fires only when the attack timer has run out and no reload is in progress.
            if (botAttackTimer <= 0f && reloadingCooldown <= 0f)
            {
                bool impact = false;

                // See how many enemies are in proximity
                RaycastHit2D[] hits = CalculateFireAll(botWeapon);
                if (hits != null)
                {
                    for (int j = 0; j < hits.Length; j++)
                    {
                        if (!hits[j])
                        {
                            continue;
                        }
                        if (hits[j].collider.tag == "Zombie") // first thing we'll see is the terrain
                        {
                            RaycastHit2D hit = hits[j];
                            Zombie enemy = hits[j].collider.gameObject.GetComponent<Zombie>();
                            if (enemy != null)
                            {
                                // With an empty magazine the bot reloads instead of dealing
                                // damage; break leaves the hit loop, and if nothing was hit
                                // earlier in this volley the timer below is set to 0.1 s, after
                                // which the reload countdown blocks firing.
                                if (botClip <= 0)
                                {
                                    reloadingCooldown = botReloadCooldown;
                                    botClip = botMaxClip;
                                    photonView.RPC("PlaySound", PhotonTargets.All, new object[] { botReloadSFX });
                                    DisplayHoldingIndicator("Reloading...");
                                    break;
                                }
                                // Bot damage is reduced on harder settings by integer division: a
                                // base of 15 gives 15 - 3 = 12 on HARD and 15 - 5 = 10 on
                                // BIOHAZARD.
                                int useDamage = botDamage;
                                if (gameManager.gameDifficulty == Difficulty.HARD)
                                {
                                    useDamage = botDamage - (botDamage / 4);
                                }
                                else if (gameManager.gameDifficulty == Difficulty.BIOHAZARD)
                                {
                                    useDamage = botDamage - (botDamage / 3);
                                }

                                // HIT!
                                // Apply force (and we have to do it so that it doesn't slow down
                                float hitAngleRot = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
                                Vector3 unaffectedForce = new Vector3(0f, 0f, 0f);
                                unaffectedForce = new Vector3(0f, 0f, 0f);
                                unaffectedForce.x += Mathf.Cos(hitAngleRot);
                                unaffectedForce.y += Mathf.Sin(hitAngleRot);
                                // Knockback pushes along the bot's facing with magnitude
                                // botWeaponKnockback + 5; 26 for the pistol becomes 31.
                                enemy.ApplyForce(unaffectedForce * (botWeaponKnockback + 5f)); // make me heavy captain - big old force on hit

                                // SmartDetect runs before TakeDamage, so the zombie registers its
                                // attacker before the damage is applied.
                                enemy.SmartDetect(this.gameObject);
                                enemy.TakeDamage(useDamage, true, this.gameObject);
                                photonView.RPC("SpawnBloodStrike", PhotonTargets.All,
                                               new object[] { new Vector3(hit.point.x, hit.point.y, transform.position.z) });
                                if (smallBloodTimeout <= 0f)
                                {
                                    smallBloodTimeout = 1.5f;
                                }
                                impact = true;
                            }
                        }
                    }
                }
                // A volley with no hit retries in 0.1 s without spending a round. A volley with
                // any hit waits the full fire cooldown and spends exactly one round, even when a
                // shotgun's five rays hit three zombies.
                if (!impact)
                {
                    botAttackTimer = 0.1f;
                }
                else
                {
                    botAttackTimer = botFireCooldown;
                    photonView.RPC("PlaySound", PhotonTargets.All, new object[] { botWeaponFireSFX });
                    ToggleMuzzleflash();
                    botClip -= 1;
                }
            }
        }

        /*
         * STATE: Set a new destination for the player if it's in "following" "idle" mode
         */
        if (botState != BotState.BOT_ATTACK && gameManager.curPlayer != null &&
            !botWaypointLock && !botIsStationary)
        {
            // Path refreshes happen only outside attack, while no request is pending and the bot
            // is not stationary.
            botWaypointTimer -= Time.deltaTime;
            // A new path is requested when the one-second timer expires or the bot has no
            // waypoints left.
            if (botWaypointTimer <= 0f || botWaypoints == null || botWaypoints.Length == 0)
            {
                if (!botWaypointLock)
                {
                    Vector2 pathStartPosition = new Vector2(transform.position.x, transform.position.y);
                    Vector2 pathEndPosition = new Vector2(gameManager.curPlayer.transform.position.x, gameManager.curPlayer.transform.position.y);
                    // The lock is set before FindPath because the SetNewWaypoints callback may
                    // arrive later, and this stops a second request in the meantime.
                    botWaypointLock = true;
                    PolyNav2D.current.FindPath(pathStartPosition, pathEndPosition, SetNewWaypoints);
                    botState = BotState.BOT_FOLLOW;
                    // Set the lasersight to off
                    ToggleLasersight(false);
                    // Repaths at most about once per second while a path is held.
                    botWaypointTimer = 1f;
                }
            }
        }

        /*
         * CLOSE ENOUGH - Erase this waypoint
         */
        if (botWaypoints != null && botWaypoints.Length > 0 &&
            c2d.OverlapPoint(botWaypoints[0]))
        {
            // Once the bot's circle collider covers the next waypoint, that point is dropped and
            // the rest shift down by one.
            botWaypoints = RemoveIndices(botWaypoints, 0);
        }
    }

    /// <summary>
    /// Physics-step steering for bots in offline mode: chooses a direction, turns toward it, adds
    /// walking or running force along the current facing, then applies and clears trueForce.
    /// </summary>
    public void BotFixedUpdate()
    {
        // Only offline bots needs to be updated
        if (!PhotonNetwork.offlineMode)
        {
            return;
        }

        /*
         * MOVEMENT - Move towards the target (rotate only)
         */
        Vector3 force = Vector3.zero;

        // Look at target and move towards
        if (player.holdTime <= 0f && reloadingCooldown <= 0f)
        {
            // Movement and turning pause while the bot is grabbed or reloading.
            if (botState == BotState.BOT_FOLLOW || botState == BotState.BOT_IDLE)
            {
                // Try to go after the player first and just follow
                if (gameManager.curPlayer != null)
                {
                    // With a clear line of sight the bot heads straight for the player; otherwise
                    // it heads for the next waypoint.
                    if (PolyNav2D.current.CheckLOS(new Vector2(transform.position.x, transform.position.y),
                                                   new Vector2(gameManager.curPlayer.transform.position.x,
                                                               gameManager.curPlayer.transform.position.y)))
                    {
                        force = gameManager.curPlayer.transform.position - transform.position;
                    }
                    else if (botWaypoints != null && botWaypoints.Length > 0)
                    {
                        force = botWaypoints[0] - new Vector2(transform.position.x, transform.position.y);
                    }
                }
                else if (botWaypoints != null && botWaypoints.Length > 0)
                {
                    force = botWaypoints[0] - new Vector2(transform.position.x, transform.position.y);
                }
            }
            else if (botState == BotState.BOT_ATTACK && botTargetEnemy != null)
            {
                force = botTargetEnemy.transform.position - transform.position;
            }
            // No direction means no turning; returning here also skips flushing trueForce, so any
            // force already accumulated waits for a later step.
            if (force == Vector3.zero)
            {
                return;
            }
            // Turns a fraction of the way toward the direction each step, with a Slerp factor of 3
            // × deltaTime, so the bot swings round smoothly instead of snapping.
            float angle = Mathf.Atan2(force.y, force.x) * Mathf.Rad2Deg;
            Quaternion desiredRot = Quaternion.AngleAxis(angle, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, desiredRot, Time.deltaTime * 3f);

            // Move towards (if in "follow" mode)
            if (botState == BotState.BOT_FOLLOW && !botCloseToPlayer)
            {
                // Pushes along the bot's current facing, not the target direction, so turning and
                // moving blend while the Slerp catches up.
                float moveAngleRot = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
                Vector3 moveForce = new Vector3(0f, 0f, 0f);
                moveForce.x += Mathf.Cos(moveAngleRot);
                moveForce.y += Mathf.Sin(moveAngleRot);

                // The bot runs only while the followed player runs. At deltaTime 0.02 the added
                // force is 500 when running versus 440 when walking.
                bool runBot = false;
                if (gameManager.curPlayer != null)
                {
                    if (gameManager.curPlayer.running)
                    {
                        runBot = true;
                    }
                }

                if (runBot)
                {
                    trueForce += moveForce * 25000f * Time.deltaTime;
                    SetLocalPlayerSprite(SpriteState.RUNNING);
                    ToggleLasersight(false);
                }
                else
                {
                    trueForce += moveForce * 22000f * Time.deltaTime;
                    SetLocalPlayerSprite(SpriteState.WALKING);
                    ToggleLasersight(false);
                }
            }
            else if (botState == BotState.BOT_FOLLOW && botCloseToPlayer)
            {
                SetLocalPlayerSprite(SpriteState.IDLE);
                ToggleLasersight(false);
            }
        }

        /*
         * PHYSICS - Apply the accumulated forces
         */
        if (trueForce != Vector3.zero)
        {
            // All force gathered this step is applied in one AddForce and then cleared.
            rb2d.AddForce(trueForce);
            trueForce = Vector3.zero;
        }
    }

    /// <summary>
    /// Callback for PolyNav2D.FindPath. A null or empty path only releases the lock, keeping the
    /// old waypoints. Otherwise the first point, which is the start position, is dropped; a
    /// one-point path therefore becomes empty, and BotUpdate requests again next frame.
    /// </summary>
    private void SetNewWaypoints(Vector2[] paths)
    {
        // Failed path
        if (paths == null || (paths != null && paths.Length == 0))
        {
            botWaypointLock = false;
            return;
        }

        // Remove the first path (which the object is alreay near)
        if (paths != null && paths.Length > 0) 
        {
            paths = RemoveIndices(paths, 0);
        }
        // Success path
        this.botWaypoints = paths;
        botWaypointLock = false;
    }

    /// <summary>
    /// Returns a new array without the element at RemoveAt, e.g. [a, b, c] with index 0 gives [b,
    /// c]. An empty input throws because the new length would be negative, and an index outside the
    /// array throws once j passes the end of the new array.
    /// </summary>
    private Vector2[] RemoveIndices(Vector2[] IndicesArray, int RemoveAt)
    {
        Vector2[] newIndicesArray = new Vector2[IndicesArray.Length - 1];
        int i = 0;
        int j = 0;
        while (i < IndicesArray.Length)
        {
            if (i != RemoveAt)
            {
                newIndicesArray[j] = IndicesArray[i];
                j++;
            }
            i++;
        }
        return newIndicesArray;
    }

    /*
     *  Synchronizes the player's info to the playerList 
     */
    public void SyncPlayerInfo()
    {
        // Publishes the whole local inventory, health, poison flag and reset shot counters to
        // Photon in one property update; only the main human player does this.
        if (!player.mainPlayer)
        {
            return;
        }

        // This is only for players (for now), and not bots
        if (isBot)
        {
            return;
        }

        // One hashtable is built so all keys go out in a single SetCustomProperties call instead
        // of one per key.
        ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable();
        for (int i = 0; i < player.inventory.items.Length; i++)
        {
            table.Add("Slot" + i.ToString() + "Name", player.inventory.items[i].name);
            table.Add("Slot" + i.ToString() + "Count", player.inventory.items[i].count);
        }
        table.Add("Health", player.health);
        table.Add("MaxHealth", player.maxHealth);
        table.Add("Poison", player.poisoned ? 1 : 0);
        // Add shooting statistics local to the game for the sake of keeping track of perks
        table.Add("kills", 0);
        table.Add("svalid", 0); // shots valid
        table.Add("sfire", 0);  // shots fired
        // End of shooting statistics
        if (player.inventory.inventorySize == 6)
        {
            // invplus is 1 when the inventory has six slots and 0 otherwise.
            table.Add("invplus", 1);
        }
        else
        {
            table.Add("invplus", 0);
        }
        SetPlayerProperty(table);
    }

    /*
     * Updates the main player
     */
    void MainPlayerUpdate()
    {
        // Logic for similar blood blasts (which cland into one another)
        if (smallBloodTimeout > 0f)
        {
            // Per-frame routine for the local character, in order: effect timeouts, barricade bar,
            // poison, fire and reload cooldowns, then Use, AimWeapon, reload, attack, flashlight
            // and barricade input.
            smallBloodTimeout -= Time.deltaTime;
        }
        if (smallBloodPersonalTimeout > 0f)
        {
            smallBloodPersonalTimeout -= Time.deltaTime;
        }

        // Barricade placement delay
        if (barricadeTimeout > 0f)
        {
            // When the timeout expires the bar is hidden; until then it shows the fraction of time
            // remaining.
            barricadeTimeout -= Time.deltaTime;
            if (barricadeTimeout <= 0f)
            {
                gameManager.blockadeBar.SetActive(false);
            }
            else
            {
                // Bar fill is the remaining time as a percentage of the timeout that was set: on a
                // non-6 character with two barricades built the timeout was 32, so 16 seconds left
                // shows 50.
                gameManager.blockadeBarActual.Value = (barricadeTimeout / (gameManager.gameCharacter == 6 ? BARRICADE_TIMEOUT : BARRICADE_TIMEOUT + barricadesBuilt)) * 100f;
            }
        }

        // poison effects
        if (player.poisoned)
        {
            this.poisonTimer -= Time.deltaTime;
            if (poisonTimer <= 0f)
            {
                // Unlike the tick in Update, this one also spawns a poison effect on every client
                // and plays the hit sound, which PlaySound maps from the FOOTSTEPS code.
                poisonTimer = 15f;
                // Spawn in a poison strike
                photonView.RPC("SpawnPoisonStrike", PhotonTargets.All, new object[] { new Vector3(this.transform.position.x, 
                                                                                              this.transform.position.y, transform.position.z) });
                if (player.health > 10)
                {
                    Debug.Log("Player has taken poison damage");
                    TakeDamage(5);
                    PlaySound((int)SOUND.FOOTSTEPS);
                }
                else
                {
                    Debug.Log("Poison would have killed player. Not taking damage");
                }
            }
        }

        // end the state early
        running = false;

        // firing cooldown
        if (fireCooldown > 0)
        {
            // When the fire cooldown ends the holding indicator is hidden.
            fireCooldown -= Time.deltaTime;
            if (fireCooldown <= 0)
            {
                fireCooldown = 0;
                loadingIndicator.SetActive(false);
            }
        }

        // reloading cooldown
        if (reloadingCooldown > 0)
        {
            reloadingCooldown -= Time.deltaTime;
            if (reloadingCooldown <= 0)
            {
                reloadingCooldown = 0;
                if (fireCooldown <= 0 && reloadingCooldown <= 0 && loadingIndicator.GetActive() && loadingIndicatorText.text == "<color=red>Grabbed!</color>")
                {
                    loadingIndicator.SetActive(false);
                }
            }
        }

        // run while the attack button is held (if not aiming)
        if (!aiming && gameManager.rwPlayer.GetButton("Attack"))
        {
            running = true;
        }

        // Use an item 
        Use();

        // aim weapon
        AimWeapon();

        // reload
        if (aiming && gameManager.rwPlayer.GetButtonDown("Inventory") && fireCooldown <= 0 && useCooldown <= 0)
        {
            // A reload needs aiming, the Inventory button and both cooldowns at zero.
            ReloadWeapon();
        }

        // melee or firearm analysis
        if (player.inventory.equippedItem < 0 || player.inventory.equippedItem > 7 || player.inventory.items[player.inventory.equippedItem].name == 17 ||
            player.inventory.items[player.inventory.equippedItem].name == 29 || player.inventory.items[player.inventory.equippedItem].name == 30)
        {
            // No weapon equipped (equippedItem -1 or any slot outside 0-7) or a knife, hatchet or
            // pickaxe (ids 17, 29, 30) takes the melee path; everything else goes to FireWeapon.
            this.MeleeAttack();
        }
        else
        {
            this.FireWeapon();
        }

        // toggle flashlight
        if (gameManager.rwPlayer.GetButtonDown("Flashlight"))
        {
            // The flashlight key is ignored while the chat box has input focus.
            if (gameManager.chatBoxController == null || !gameManager.chatBoxController.inUse)
            {
                ToggleFlashlight();
            }
        }

        // build a barricade
        if (this.gameManager.rwPlayer.GetButtonDown("Barricade"))
        {
            this.BuildBarricade();
        }
    }

    /// <summary>
    /// Places a networked barricade at the player's feet. It refuses while chatting, aiming, firing
    /// or reloading, during the timeout, or with any enemy within 0.25 units, and each refusal that
    /// reports a reason shows a message and plays the fail sound.
    /// </summary>
    public void BuildBarricade()
    {
        if (gameManager.chatBoxController != null && gameManager.chatBoxController.inUse)
        {
            return;
        }

        if (aiming)
        {
            return;
        }

        if (fireCooldown > 0 || reloadingCooldown > 0)
        {
            return;
        }

        // Rebuilding during the timeout only shows a message; the timeout is not reset.
        if (barricadeTimeout > 0f)
        {
            gameManager.inspectionController.Enable("I can't build another barricade yet.", 3f);
            weaponFireSource.PlayOneShot(failSFX);
            return;
        }

        // Run through enemies and see if any are too close
        int layerMask = 1 << LayerMask.NameToLayer("Enemies");
        // Any enemy collider within 0.25 units blocks the build.
        Collider2D[] hits = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), 0.25f, layerMask);
        if (hits != null && hits.Length > 0)
        {
            gameManager.inspectionController.Enable("The creature is too close. I can't build here.", 3f);
            weaponFireSource.PlayOneShot(failSFX);
            return;
        }

        // If we can still build, then let's build and network it
        if (gameManager.gameCharacter == 6)
        {
            // Character 6 builds a different blocker prefab and gets a fixed timeout below.
            gameManager.InstantiatePrefab("Blocker Nora", this.transform.position, Quaternion.identity);
        }
        else
        {
            gameManager.InstantiatePrefab("Blocker", this.transform.position, Quaternion.identity);
        }
        // The smoke puff is spawned locally on every client by GameManager's RPC, while the
        // blocker itself goes through InstantiatePrefab.
        gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                                    new object[] { "Effect Smoke", this.transform.position, this.transform.rotation });
        photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.BARRICADEBUILT });
        // The counter rises before the timeout is computed, so the first barricade on a non-6
        // character gives 30 + 1 = 31 seconds and the second 32.
        barricadesBuilt++;
        if (gameManager.gameCharacter == 6)
        {
            barricadeTimeout = BARRICADE_TIMEOUT;
        }
        else
        {
            barricadeTimeout = BARRICADE_TIMEOUT + barricadesBuilt;
        }
        // The bar starts full and MainPlayerUpdate drains it.
        gameManager.blockadeBarActual.Value = 100;
        gameManager.blockadeBarActual.TransitoryValue = 100;
        gameManager.blockadeBar.SetActive(true);
    }

    /// <summary>
    /// Shows the small status text above the player; callers hide it with
    /// loadingIndicator.SetActive(false).
    /// </summary>
    public void DisplayHoldingIndicator(string text)
    {
        loadingIndicator.SetActive(true);
        loadingIndicatorText.text = text;
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Eases the camera toward the player, or toward player.cameraPos when one is set and following
    /// is off. A zero cameraPos counts as unset. Both branches move position and orthographic size
    /// by a deltaTime fraction each frame, which gives an exponential ease rather than a fixed
    /// speed.
    /// </summary>
    void UpdateCamera()
    {
        Vector3 pos = this.transform.position;
        Vector3 target = player.cameraPos;
        if (player.cameraFollowsPlayer || target == Vector3.zero)
        {
            Vector3 cpos = new Vector3(rb2d.transform.position.x, rb2d.transform.position.y, mainCamera.transform.position.z);
            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, cpos, Time.deltaTime);
            mainCameraActual.orthographicSize = Mathf.Lerp(mainCameraActual.orthographicSize, player.cameraDistance, Time.deltaTime);
        }
        else
        {
            Vector3 cpos = new Vector3(target.x, target.y, mainCamera.transform.position.z);
            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, cpos, Time.deltaTime);
            mainCameraActual.orthographicSize = Mathf.Lerp(mainCameraActual.orthographicSize, player.cameraDistance, Time.deltaTime);
        }
    }

    /// <summary>
    /// Presentation for copies of other players: smooths position and rotation toward the last
    /// networked values and shows the aim line while they aim a firearm.
    /// </summary>
    void OtherPlayerUpdate()
    {
        if (!photonView.isMine)
        {
            if (truePosition != Vector3.zero)
            {
                float distancex = Mathf.Abs(this.transform.position.x - truePosition.x);
                float distancey = Mathf.Abs(this.transform.position.y - truePosition.y);
                // A gap of 3 units or more on either axis snaps to the networked position: a copy
                // at x = 0 told x = 3.5 jumps straight there.
                if (distancex >= 3f || distancey >= 3)
                {
                    this.transform.position = truePosition;
                    fraction = 1f;
                }
                else
                {
                    // Smaller gaps blend from onUpdatePos toward truePosition at 9 per second of
                    // fraction.
                    fraction = fraction + Time.deltaTime * 9;
                    transform.position = Vector3.Lerp(onUpdatePos, truePosition, fraction);
                }
            }

            if (trueRotation != Quaternion.identity)
            {
                fractionRot = fractionRot + Time.deltaTime * 9;
                transform.rotation = Quaternion.Lerp(onUpdateRot, trueRotation, fractionRot);
            }
        }

        // Assign movement accroding to aiming
        if (aiming)
        {
            // Melee weapons never turn the copy or show the aim line.
            if (!IsItAMeleeWeapon(player.inventory.multiplayerWeapon))
            {
                if (aimingLocation.eulerAngles != Vector3.zero)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, aimingLocation, Time.deltaTime * 5f);
                }
                aimLine.enabled = true;
            }
        }
        else
        {
            aiming = false;
            aimLine.enabled = false;
        }
    }

    /// <summary>
    /// Maps SOUND codes to clips: weapon and status sounds go to weaponFireSource, hit sounds to
    /// hitSource and equipment sounds to powerupSource. PlayOneShot lets overlapping sounds layer
    /// on the same source, and unknown codes play nothing.
    /// </summary>
    [PunRPC]
    public void PlaySound(int sound)
    {
        switch (sound)
        {
            case (int)SOUND.PUNCH:
                weaponFireSource.PlayOneShot(handsFireSFX);
                break;
            case (int)SOUND.KNIFE:
                weaponFireSource.PlayOneShot(knifeFireSFX);
                break;
            case (int)SOUND.HANDGUN:
                weaponFireSource.PlayOneShot(handgunFireSFX);
                break;
            case (int)SOUND.PISTOL:
                weaponFireSource.PlayOneShot(pistolFireSFX);
                break;
            case (int)SOUND.SHOTGUN:
                weaponFireSource.PlayOneShot(shotgunFireSFX);
                break;
            case (int)SOUND.MAGNUM:
                weaponFireSource.PlayOneShot(magnumFireSFX);
                break;
            case (int)SOUND.AR:
                weaponFireSource.PlayOneShot(assaultRifleFireSFX);
                break;
            case (int)SOUND.RELOADHANDGUN:
            // Both pistol-class reload codes play the handgun reload clip.
            case (int)SOUND.RELOADPISTOL:
                weaponFireSource.PlayOneShot(reloadHandgunSFX);
                break;
            case (int)SOUND.RELOADMAGNUM:
                weaponFireSource.PlayOneShot(reloadMagnumSFX);
                break;
            case (int)SOUND.RELOADSHOTGUN:
                weaponFireSource.PlayOneShot(reloadShotgunSFX);
                break;
            case (int)SOUND.RELOADAR:
                weaponFireSource.PlayOneShot(reloadAssaultRifleSFX);
                break;
            case (int)SOUND.GRENADEFIRE:
                weaponFireSource.PlayOneShot(grenadeFireSFX);
                break;
            case (int)SOUND.RELOADGRENADE:
                weaponFireSource.PlayOneShot(reloadGrenadeSFX);
                break;
            // FOOTSTEPS and KICK both play hitSFX on the hit source; TakeDamage and the poison
            // tick send FOOTSTEPS for their hit sound.
            case (int)SOUND.FOOTSTEPS:
                hitSource.PlayOneShot(hitSFX);
                break;
            case (int)SOUND.KICK:
                hitSource.PlayOneShot(hitSFX);
                break;
            case (int)SOUND.EMPTYGUN:
                weaponFireSource.PlayOneShot(emptyGunSFX);
                break;
            case (int)SOUND.AIM:
                weaponFireSource.PlayOneShot(aimHandgunSFX);
                break;
            case (int)SOUND.CRITICALHIT:
                weaponFireSource.PlayOneShot(criticalSFX);
                break;
            case (int)SOUND.POWERUPSOUND:
                powerupSource.PlayOneShot(powerupSFX);
                break;
            case (int)SOUND.POWERUPDAMAGESOUND:
                powerupSource.PlayOneShot(powerupDamageSFX);
                break;
            case (int)SOUND.BARRICADEBUILT:
                powerupSource.PlayOneShot(barricadeSFX);
                break;
            case (int)SOUND.BROKENWEAPONSFX:
                powerupSource.PlayOneShot(brokenWeaponSFX);
                break;
            default:
               break;

        }
    }

    /// <summary>
    /// 3D probe for interactables ahead of the player. With no layer names it checks Objects,
    /// Interactable and Door; otherwise one or two named layers. Trigger colliders are included.
    /// </summary>
    public RaycastHit[] isInFront3D(string layerName = "", string layerName2 = "")
    {
        // Detects typical interactable objects
        int layerMask;
        if (layerName == string.Empty)
        {
            int a = 1 << LayerMask.NameToLayer("Objects");
            int b = 1 << LayerMask.NameToLayer("Interactable");
            int c = 1 << LayerMask.NameToLayer("Door");
            layerMask = a | b | c;
        }
        else
        {
            int a = 1 << LayerMask.NameToLayer(layerName);
            if (layerName2 != string.Empty)
            {
                layerMask = a | (1 << LayerMask.NameToLayer(layerName2));
            }
            else
            {
                layerMask = a;
            }
        }
        // Cast a short ray in front of the player
        Vector3 fwd = transform.forward;
        // The ray starts 1 unit up and 1 unit behind the player along its forward axis and runs
        // 1.5 units, so it covers from 1 unit behind to 0.5 units in front.
        Vector3 rayStartPosition = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
        rayStartPosition = rayStartPosition - transform.forward;
        Debug.DrawRay(rayStartPosition, fwd);
        return Physics.RaycastAll(rayStartPosition, fwd, 1.5f, layerMask, QueryTriggerInteraction.Collide);
    }

    /// <summary>
    /// 2D counterpart of isInFront3D, used by SetAHAIcon. The facing direction comes from the z
    /// angle, and the layer mask is chosen the same way as in the 3D version.
    /// </summary>
    public RaycastHit2D[] isInFront(string layerName = "", string layerName2 = "")
    {
        float hitAngleRot = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
        Vector3 force = new Vector3(0f, 0f, 0f);
        force = new Vector3(0f, 0f, 0f);
        force.x += Mathf.Cos(hitAngleRot);
        force.y += Mathf.Sin(hitAngleRot);
        Ray ray2d = new Ray(transform.position, force);

        int layerMask;
        if (layerName == string.Empty)
        {
            int a = 1 << LayerMask.NameToLayer("Objects");
            int b = 1 << LayerMask.NameToLayer("Interactable");
            int c = 1 << LayerMask.NameToLayer("Door");
            layerMask = a | b | c;
        }
        else
        {
            int a = 1 << LayerMask.NameToLayer(layerName);
            if (layerName2 != string.Empty)
            {
                layerMask = a | (1 << LayerMask.NameToLayer(layerName2));
            }
            else
            {
                layerMask = a;
            }
        }
        // The ray starts a fifth of a unit behind the player (force is a unit vector) and covers
        // 0.4 units, ending about 0.2 units ahead.
        Debug.DrawRay(transform.position, force, Color.magenta, 1f);

        // Cast a short ray in front of the player
        return Physics2D.RaycastAll(transform.position - force / 5f, force / 10f, 0.4f, layerMask);
    }

    /// <summary>
    /// 3D firing for the equipped firearm at firePoint. Grenade ids spawn a networked projectile
    /// and return. Other weapons compute one damage value and one critical roll for the whole shot,
    /// then sweep a close-range sphere and a long-range sphere cast. Each sweep runs a pass for
    /// blockable objects and a pass for zombies, capped at clip enemies, blocked by walls, and
    /// deduplicated by PhotonView id.
    /// </summary>
    public void FireWeaponLogic(Transform firePoint)
    {
        // update firearm ammo avaliable
        SetPlayerProperty("Slot" + player.inventory.equippedItem + "Count", player.inventory.items[player.inventory.equippedItem].count);

        // variable changes due to perks and character and traits
        InventoryItem item = player.inventory.items[player.inventory.equippedItem];
        float firearmDmgBonus = 0f;
        float handgunDmgBonus = 0f;
        float shotgunDmgBonus = 0f;
        float assaultRifleDmgBonus = 0f;
        float grenadeLauncherDmgBonus = 0f;
        float magnumDmgBonus = 0f;
        float criticalHitBonus = 0f;
        // Perks add to the general firearm and explosive bonuses; the trait tables below are
        // indexed by the current character.
        int[] equippedPerks = gameManager.xpSystem.playerStats.GetEquippedPerks(gameManager.gameCharacter);
        if (equippedPerks != null)
        {
            for (int i = 0; i < equippedPerks.Length; i++)
            {
                if (equippedPerks[i] == -1) continue;
                firearmDmgBonus += gameManager.xpSystem.perk[equippedPerks[i]].fireDmg;
                grenadeLauncherDmgBonus += gameManager.xpSystem.perk[equippedPerks[i]].explosiveDmg;
            }
        }
        firearmDmgBonus += gameManager.xpSystem.playerTraits.firearmDmgBonus[gameManager.gameCharacter];
        handgunDmgBonus += gameManager.xpSystem.playerTraits.handgunDmgBonus[gameManager.gameCharacter];
        shotgunDmgBonus += gameManager.xpSystem.playerTraits.shotgunDmgBonus[gameManager.gameCharacter];
        assaultRifleDmgBonus += gameManager.xpSystem.playerTraits.assaultRifleDmgBonus[gameManager.gameCharacter];
        grenadeLauncherDmgBonus += gameManager.xpSystem.playerTraits.grenadeLauncherDmgBonus[gameManager.gameCharacter];
        magnumDmgBonus += gameManager.xpSystem.playerTraits.magnumDmgBonus[gameManager.gameCharacter];
        criticalHitBonus += gameManager.xpSystem.playerTraits.criticalHitBonus[gameManager.gameCharacter];

        // Grenade shooting is special because it spawns a projectile
        if (item.name == 36 || item.name == 37)
        {
            // Launch force is 3 for id 36 and 10.75 for id 37.
            float force = 5f;
            if (item.name == 36)
            {
                force = 3f;
            }
            else if (item.name == 37)
            {
                force = 10.75f;
            }
            object[] custom = new object[4];
            // The launch direction depends on aim mode: level, tilted slightly up, or angled down.
            // Each adds a tenth of firePoint.right, and custom[3] carries the mode to the
            // projectile.
            if (rbcc.outbreakAim == 0)
            {
                custom[0] = -firePoint.forward + firePoint.right / 10f; // No hitangle 
                custom[3] = 0;
            }
            else if (rbcc.outbreakAim == 1)
            {
                custom[0] = -firePoint.forward + firePoint.up / 10f + firePoint.right / 10f; // Angleup hit angle
                custom[3] = 1;
            }
            else
            {
                custom[0] = -firePoint.forward - firePoint.up + firePoint.right / 10f; // Anglepoint hit angle
                custom[3] = 2;
            }
            int difficultyBoost = 0;
            if (gameManager.gameDifficulty == Difficulty.NIGHTMARE)
            {
                // Nightmare adds a fifth on top: a bonus of 0.25 gives 600 + 150 = 750, a boost of
                // 750 / 5 = 150, and a total of 900.
                difficultyBoost = ((600 + (int)(600f * grenadeLauncherDmgBonus)) / 5); // a 20% damage boost is better than point saving (and easier to calc)
            }
            custom[1] = 600 + (int)(600f * grenadeLauncherDmgBonus) + difficultyBoost;
            custom[2] = force;
            // The instantiation data array arrives at the spawned grenade on every client as
            // direction, damage, force and aim mode.
            PhotonNetwork.Instantiate("Grenade Bullet",
                                      firePoint.position + firePoint.forward / 2f,
                                      firePoint.rotation, 0, custom);
            gameManager.VibrateController();
            return;
        }

        // Set firearm stats
        int damage = 0, clip = 1, criticalChance = 0;
        // Per weapon: base damage scaled by its class bonus, clip as the maximum number of enemies
        // one shot can hit, and criticalChance in parts per thousand. The magnum's 1000 exceeds
        // every possible roll, so it crits on every shot.
        if (item.name == 1)
        {
            damage = 100;
            damage += (int)(damage * handgunDmgBonus);
            clip = 1;
            criticalChance = 50;
        }
        else if (item.name == 28)
        {
            damage = 135;
            damage += (int)(damage * handgunDmgBonus);
            clip = 1;
            criticalChance = 40;
        }
        else if (item.name == 31)
        {
            damage = 65;
            damage += (int)(damage * handgunDmgBonus);
            clip = 1;
            criticalChance = 20;
        }
        else if (item.name == 32)
        {
            damage = 110;
            damage += (int)(damage * handgunDmgBonus);
            clip = 2;
            criticalChance = 10;
        }
        else if (item.name == 8)
        {
            damage = 400;
            damage += (int)(damage * shotgunDmgBonus);
            clip = 2;
            criticalChance = 30;
        }
        else if (item.name == 34)
        {
            damage = 60;
            damage += (int)(damage * shotgunDmgBonus);
            clip = 3;
            criticalChance = 40;
        }
        else if (item.name == 11)
        {
            damage = 500;
            damage += (int)(damage * magnumDmgBonus);
            clip = 3;
            criticalChance = 1000;
        }
        else if (item.name == 15)
        {
            damage = 150;
            damage += (int)(damage * assaultRifleDmgBonus);
            clip = 1;
            criticalChance = 20;
        }
        else if (item.name == 35)
        {
            damage = 200;
            damage += (int)(damage * assaultRifleDmgBonus);
            clip = 2;
            criticalChance = 40;
        }
        else if (item.name == 36)
        {
            damage = 325;
            damage += (int)(damage * grenadeLauncherDmgBonus);
            clip = 1;
            criticalChance = 20;
        }
        else if (item.name == 37)
        {
            damage = 600;
            damage += (int)(damage * grenadeLauncherDmgBonus);
            clip = 1;
            criticalChance = 20;
        }
        // The general firearm bonus compounds on the class-bonused value: a handgun at 100 with a
        // 0.1 class bonus becomes 110, and a 0.2 firearm bonus then adds 22 to make 132.
        damage += (int)(damage * firearmDmgBonus);
        if (gameManager.gameDifficulty == Difficulty.NIGHTMARE)
        {
            damage += damage / 5; // a 20% damage boost is better than point saving
        }
        // One roll per shot from 0 to 999 doubles damage for every target when it is at or below
        // chance plus bonus; chance 50 with a 0.02 trait bonus succeeds on 71 of 1000 rolls.
        int criticalBonus = (int)(criticalHitBonus * 1000);
        int criticalRoll = UnityEngine.Random.Range(0, 1000);
        if (criticalRoll <= criticalChance + criticalBonus)
        {
            damage *= 2;
        }

        // General raycast to find hits
        bool impact = false;
        // Steam stats are updated only when the stats object exists; the local shot counter is
        // published either way.
        if (gameManager.GetSteamStats() != null)
        {
            gameManager.GetSteamStats().IncrementStat((int)Stat.TOTAL_FIRE, 1, true);
        }
        player.shotsFired++;
        SetPlayerProperty("sfire", player.shotsFired);
        // Targets are searched on the Enemies and Objects layers, while the Wall layer is used
        // only to test whether something blocks the line of fire.
        int blockableLayers = (1 << LayerMask.NameToLayer("Enemies")) | (1 << LayerMask.NameToLayer("Objects"));
        LayerMask overlapLayers = blockableLayers;
        int wallLayer = (1 << LayerMask.NameToLayer("Wall"));

        // Hits are measured from one unit above the player's origin.
        Vector3 localStart = this.transform.position + new Vector3(0f, 1f, 0f);
        if (Debug.isDebugBuild)
        {
            Debug.DrawRay(localStart, transform.forward, Color.red, 1f);
        }
        // PhotonView ids already processed this shot, shared by both sweeps so no object is
        // counted twice.
        List<int> playerHitList = new List<int>();
        int enemyCounter = 0;
        int blockableCounter = 0;

        // Close range - uses OverlapSphere
        Collider[] hits = Physics.OverlapSphere(localStart, 2f, overlapLayers);
        if (hits != null)
        {
            // Overlap results are copied and sorted by distance, so the nearest targets use up the
            // clip cap first.
            List<Collider> closeRangeHits = new List<Collider>(hits);
            closeRangeHits = closeRangeHits
            .OrderBy(x => Vector3.Distance(transform.position, x.transform.position))
            .ToList();
            // enemyCounter and blockableCounter carry across both sweeps, so enemies hit at close
            // range count against the long-range cap, and a blockable object found at close range
            // ends the long-range blockable pass at once.
            for (int i = 0; i < 2; i++) // 2 passes, first one for blockable layers, second one for enemies
            {
                for (int j = 0; j < closeRangeHits.Count(); j++)
                {
                    // Once clip enemies are hit, both passes of this sweep stop.
                    if (enemyCounter >= clip) // we hit the target cap
                    {
                        break;
                    }
                    // The blockable pass handles at most one object per shot.
                    if (i == 0 && blockableCounter > 0) // if we hit a blockable layer, then we're done early
                    {
                        break;
                    }
                    if ((i == 1 && closeRangeHits[j].tag != "Zombie")  // this is a zombie/enemy layer pass so check that
                        || (i == 0 && closeRangeHits[j].tag != "嘣")) // this is a blockable layer pass so check that
                    {
                        continue;
                    }
                    // Close range accepts a target only if it overlaps the point-blank box for the
                    // current aim mode; aim modes other than 0, 1 and 2 skip every target.
                    if (rbcc.outbreakAim == 0)
                    {
                        if (!pointBlankShot.bounds.Intersects(closeRangeHits[j].bounds))
                        {
                            continue;
                        }
                    }
                    else if (rbcc.outbreakAim == 1)
                    {
                        // Upward aim ignores objects whose name contains "Reptile".
                        if (closeRangeHits[j].gameObject.name.Contains("Reptile"))
                        {
                            continue;
                        }
                        if (!pointBlankShotUp.bounds.Intersects(closeRangeHits[j].bounds))
                        {
                            continue;
                        }
                    }
                    else if (rbcc.outbreakAim == 2)
                    {
                        if (!pointBlankShotDown.bounds.Intersects(closeRangeHits[j].bounds))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    int enemyPhotonID = closeRangeHits[j].gameObject.GetPhotonView().viewID;
                    if (playerHitList.Contains(enemyPhotonID))
                    {
                        continue;
                    }
                    // A wall between the muzzle height and a point one unit above the target
                    // blocks that target.
                    if (Physics.Linecast(localStart, closeRangeHits[j].gameObject.transform.position + new Vector3(0f, 1f, 0f), wallLayer))
                    {
                        continue;
                    }
                    // A blockable object hands off to ProcessExplosiveBarrel and is recorded so
                    // the long-range sweep skips it.
                    if (i == 0 && closeRangeHits[j].gameObject.tag == "嘣") // blockable layer (for zombies to block shots)
                    {
                        ProcessExplosiveBarrel(closeRangeHits[j]);
                        playerHitList.Add(enemyPhotonID);
                        blockableCounter++; // only drop the hits once
                    }
                    else if (i == 1 && closeRangeHits[j].gameObject.tag == "Zombie") // or enemy
                    {
                        // A zero point tells FireWeaponLogicHit to find the blood position by its
                        // own linecast; the critical flag repeats the shot-wide roll.
                        impact = FireWeaponLogicHit(impact, closeRangeHits[j].gameObject, Vector3.zero, damage,
                                                    criticalRoll <= criticalChance + criticalBonus, true);
                        playerHitList.Add(enemyPhotonID);
                        enemyCounter++;
                    }
                }
            }
        }

        // SPECIFIC - Adds on to the target list from the targets normal list (overrides)
        RaycastHit[] sphereHits = Physics.SphereCastAll(localStart, 5f, transform.forward, 8f, overlapLayers);
        // The long-range sweep casts a 5-unit sphere 8 units forward; only level aim uses it, and
        // a target must also overlap the longRangeShot box.
        if (sphereHits != null)
        {
            List<RaycastHit> specificHits = new List<RaycastHit>(sphereHits);
            specificHits = specificHits
            .OrderBy(x => Vector3.Distance(transform.position, x.transform.position))
            .ToList();
            for (int i = 0; i < 2; i++) // 2 passes, first one for blockable layers, second one for enemies
            {
                for (int j = 0; j < specificHits.Count(); j++)
                {
                    if (enemyCounter >= clip) // we hit the target cap
                    {
                        break;
                    }
                    if (i == 0 && blockableCounter > 0) // if we hit a blockable layer, then we're done early
                    {
                        break;
                    }
                    if ((i == 1 && specificHits[j].collider.tag != "Zombie")  // this is a zombie/enemy layer pass so check that
                        || (i == 0 && specificHits[j].collider.tag != "嘣")) // this is a blockable layer pass so check that
                    {
                        continue;
                    }
                    if (rbcc.outbreakAim != 0)
                    {
                        continue;
                    }
                    if (!longRangeShot.bounds.Intersects(specificHits[j].collider.bounds))
                    {
                        continue;
                    }
                    int enemyPhotonID = specificHits[j].collider.gameObject.GetPhotonView().viewID;
                    if (playerHitList.Contains(enemyPhotonID))
                    {
                        continue;
                    }
                    // The wall check aims at 1.3 units above the target, higher than the
                    // close-range check's 1 unit.
                    if (Physics.Linecast(localStart, specificHits[j].collider.transform.position + new Vector3(0f, 1.3f, 0f), wallLayer))
                    {
                        continue;
                    }
                    if (i == 0) // blockable layer (for zombies to block shots)
                    {
                        if (specificHits[j].collider.gameObject.tag == "嘣")
                        {
                            ProcessExplosiveBarrel(specificHits[j].collider);
                            playerHitList.Add(enemyPhotonID);
                            blockableCounter++; // only drop the hits once
                            continue;
                        }
                    }
                    if (i == 1) // or enemy
                    {
                        if (specificHits[j].collider.gameObject.tag == "Zombie")
                        {
                            impact = FireWeaponLogicHit(impact, specificHits[j].collider.gameObject, specificHits[j].point, damage,
                                                        criticalRoll <= criticalChance + criticalBonus, false);
                            playerHitList.Add(enemyPhotonID);
                            enemyCounter++;
                        }
                    }
                }
            }
        }

        // Spawn effects on walls and floors
        if (!impact)
        {
            // Runs only when no enemy was hit. The shotgun (id 8) repeats the wall and floor
            // impact cast four times; other weapons cast once.
            int impactLayers = 1;
            if (item.name == 8)
            {
                impactLayers = 4; // random each time, 4 seems to work
            }
            for (int i = 0; i < impactLayers; i++)
            {
                int wallLayerBlockedToo = (1 << LayerMask.NameToLayer("Wall"));
                int floorLayerNotBlockedToo = (1 << LayerMask.NameToLayer("Floor"));
                int overlapLayersForImpact = wallLayerBlockedToo | floorLayerNotBlockedToo;
                RaycastHit overlapTest;
                Vector3 impactDirection;

                // Impact direction follows the aim mode as in the grenade launch, without the
                // sideways offset.
                if (rbcc.outbreakAim == 0)
                {
                    impactDirection = -firePoint.forward;
                }
                else if (rbcc.outbreakAim == 1)
                {
                    impactDirection = -firePoint.forward + firePoint.up / 10f; // Angleup hit angle
                }
                else
                {
                    impactDirection = -firePoint.forward - firePoint.up; // Anglepoint hit angle
                }

                // Searches up to 10 units for a wall or floor to mark.
                bool localImpact = Physics.Raycast(firePoint.position, impactDirection, out overlapTest, 10f, overlapLayersForImpact);
                if (localImpact)
                {
                    // Spawn effect
                    float localCorrectionx = UnityEngine.Random.Range(-0.2f, 0.2f);
                    float localCorrectiony = UnityEngine.Random.Range(-0.2f, 0.2f);
                    Vector3 modf = overlapTest.point + (overlapTest.transform.right * localCorrectionx) + (overlapTest.transform.up * localCorrectiony);
                    Quaternion rotator = Quaternion.LookRotation(overlapTest.normal);
                    // The metal impact effect is spawned on every client at the hit point, facing
                    // out of the surface.
                    gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                           new object[] { "BulletImpactMetal", overlapTest.point, rotator });
                }
            }
        }

        // vibrate controller!
        gameManager.VibrateController();
    }

    /// <summary>
    /// Detonates a shot blockable object: a networked explosion with data 700 is spawned 0.6 units
    /// above it. If it carries OB3DExplosiveBarrel, Die runs on every client and the tag is
    /// cleared, so later tag checks no longer select it.
    /// </summary>
    public void ProcessExplosiveBarrel(Collider hit)
    {
        if (hit == null) return;
        object[] nade = new object[1];
        nade[0] = 700;
        PhotonNetwork.Instantiate("Grenade Explosion Big",
                                  new Vector3(hit.transform.position.x, hit.transform.position.y + 0.6f, hit.transform.position.z),
                                  this.transform.rotation, 0, nade);
        // Inoperable!
        OB3DExplosiveBarrel barrel = hit.GetComponent<OB3DExplosiveBarrel>();
        if (barrel != null)
        {
            barrel.photonView.RPC("Die", PhotonTargets.All);
            barrel.tag = "Untagged";
        }
    }

    /// <summary>
    /// Applies one enemy hit from FireWeaponLogic: distance and aim-mode adjustments, blood
    /// effects, CharacterHealth damage and knockback, hit reaction, and stats. statsHitRegistered
    /// makes the stats block run only for the first hit of a shot, and the method returns true so
    /// the caller carries that flag into later hits.
    /// </summary>
    public bool FireWeaponLogicHit(bool statsHitRegistered, GameObject hit, Vector3 point, int damage, bool critical, bool noSpray = false)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("<color=red>HIT! - </color>" + gameObject.name);
        }

        // Both ends are raised 1.3 units so distance is measured between body heights.
        Vector3 shooterPosition = transform.position + new Vector3(0f, 1.3f, 0f);
        Vector3 targetPosition = hit.transform.position + new Vector3(0f, 1.3f, 0f);
        InventoryItem item = player.inventory.items[player.inventory.equippedItem];

        // Shotgun damage and knockback fall off with distance, and it spawns two blood effects
        float knockbackBoost = 0f; // for crit
        int bloodEffectCount = 1;
        // Shotgun falloff: beyond 4 units no damage, beyond 3 half off, beyond 2 a third off,
        // beyond 1.2 a quarter off, else full; 400 damage at 2.5 units becomes 400 - 133 = 267
        // with knockback boost 150. Aiming up then doubles damage to 534 and adds 50 to the boost.
        if (item.name == 8)
        {
            float distanceToBadGuy = Vector3.Distance(shooterPosition, targetPosition);
            if (distanceToBadGuy > 4f)
            {
                damage = 0;
                knockbackBoost = 0f;
            }
            else if (distanceToBadGuy > 3f)
            {
                damage -= (damage / 2);
                knockbackBoost = 50f;
                bloodEffectCount = 2;
            }
            else if (distanceToBadGuy > 2f)
            {
                damage -= (damage / 3);
                knockbackBoost = 150f;
                bloodEffectCount = 2;
            }
            else if (distanceToBadGuy > 1.2f)
            {
                damage -= (damage / 4);
                knockbackBoost = 300f;
                bloodEffectCount = 2;
            }
            else
            {
                knockbackBoost = 500f;
                bloodEffectCount = 2;
            }

            if (rbcc.outbreakAim == 1)
            {
                damage *= 2;
                knockbackBoost += 50f;
            }
        }
        else if (item.name == 1 || item.name == 28 || item.name == 32)
        {
            // Handgun ids 1, 28 and 32 get a fixed knockback boost of 90.
            knockbackBoost = 90f;
        }

        // outbreakAim angle - for calculating the blood splatter position (not enemies position, thats the parent's position)
        Vector3 angles = transform.rotation.eulerAngles;
        angles = new Vector3(angles.x, angles.y + 180, angles.z);
        Quaternion rotator = Quaternion.Euler(angles);
        float positionCorrection = 0f;
        // Effect height and extras by aim: down or a target named with "Crawl" uses 0.3 and adds
        // 25 knockback, level uses 1.3, and up uses 1.42 and adds a tenth damage to non-shotguns
        // (200 becomes 220).
        if (rbcc.outbreakAim == 2 || hit.gameObject.name.Contains("Crawl"))
        {
            positionCorrection = 0.3f;
            knockbackBoost += 25f;
        }
        else if (rbcc.outbreakAim == 0)
        {
            positionCorrection = 1.3f;
        }
        else if (rbcc.outbreakAim == 1)
        {
            positionCorrection = 1.42f;
            if (item.name != 8)
            {
                damage += (damage / 10);
            }
        }

        // spawn the blood effects (twice for the shotgun)
        for (int j = 0; j < bloodEffectCount; j++)
        {
            // small random offset for the effect
            float localCorrectionx = UnityEngine.Random.Range(-0.2f, 0.2f);
            float localCorrectiony = UnityEngine.Random.Range(-0.2f, 0.2f);
            // Without a contact point, a linecast against the Enemies layer finds where the shot
            // meets the body; its x and z are combined with the corrected height.
            if (point == Vector3.zero)
            {
                RaycastHit correctionHit;
                Physics.Linecast(this.transform.position + new Vector3(0f, positionCorrection, 0f), hit.transform.position + new Vector3(0f, positionCorrection, 0f),
                                 out correctionHit, 1 << LayerMask.NameToLayer("Enemies"));
                Vector3 localAdjustedLocation = new Vector3(correctionHit.point.x, hit.transform.position.y + positionCorrection, correctionHit.point.z);
                Vector3 overall = (localAdjustedLocation + (transform.right * localCorrectionx) + (transform.up * localCorrectiony)) + transform.forward / 10f;
                // Effect choice: critical hits and shotgun shots aimed up use the crit blood,
                // handgun id 1 and rifle id 15 use the minor blood, everything else uses the
                // regular one.
                if (critical || (item.name == 8 && rbcc.outbreakAim == 1))
                {
                    gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                       new object[] { "BloodBallCrit", overall, rotator });
                }
                else if (item.name == 1 || item.name == 15)
                {
                    gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                      new object[] { "BloodBallMinor", overall, rotator });
                }
                else
                {
                    gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                      new object[] { "BloodBall", overall, rotator });
                }
            }
            else
            {
                Vector3 adjustedLocation = new Vector3(point.x, hit.transform.position.y + positionCorrection, point.z);
                Vector3 overall = (adjustedLocation + (transform.right * localCorrectionx) + (transform.up * localCorrectiony)) + transform.forward / 10f;
                if (critical || (item.name == 8 && rbcc.outbreakAim == 1))
                {
                    gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                       new object[] { "BloodBallCrit", overall, rotator });
                }
                else if (item.name == 1 || item.name == 15)
                {
                    gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                      new object[] { "BloodBallMinor", overall, rotator });
                }
                else
                {
                    gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All,
                      new object[] { "BloodBall", overall, rotator });
                }
            }
        }

        // Apply damage
        CharacterHealth health = hit.GetComponent<CharacterHealth>();
        // Force is the player's forward direction times 150 plus the boost; a point-blank shotgun
        // blast pushes with 650. The last argument is true only for downward aim.
        health.Damage(damage, point, transform.forward * (150f + knockbackBoost), 0f,
                                                          this.gameObject, hit.gameObject, (rbcc.outbreakAim == 2));
        OB3DHitReaction hitBody = hit.GetComponentInChildren<OB3DHitReaction>();
        // A shotgun hit beyond 4 units does no damage and triggers no hit reaction.
        if (hitBody != null && damage > 0)
        {
            hitBody.RequestHitReaction(false, damage);
        }
        // First hit of the shot only: crit sound, valid-hit counter and Steam stats. Kills and
        // score (20 for a target named with "Brute", 5 otherwise) are counted only inside the
        // Steam-stats branch.
        if (!statsHitRegistered)
        {
            // Register a hit and an impact
            if (critical)
            {
                photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.CRITICALHIT });
            }
            player.shotsHitValid++;
            SetPlayerProperty("svalid", player.shotsHitValid);
            statsHitRegistered = true;
            if (gameManager.GetSteamStats() != null)
            {
                if (health.CurrentHealth <= 0f)
                {
                    player.kills++;
                    SetPlayerProperty("kills", player.kills);
                    gameManager.GetSteamStats().IncrementStat((int)Stat.ALL_KILLS, 1, true);
                    if (health.gameObject.name.Contains("Brute"))
                    {
                        gameManager.GetSteamStats().IncrementStat((int)Stat.BRUTE_KILLS, 1, true);
                        PhotonNetwork.player.AddScore(20);
                    }
                    else
                    {
                        gameManager.GetSteamStats().IncrementStat((int)Stat.ZOMBIE_KILLS, 1, true);
                        PhotonNetwork.player.AddScore(5);
                    }
                }
                gameManager.GetSteamStats().IncrementStat((int)Stat.TOTAL_FIRE_HIT, 1, true);
                if (critical)
                {
                    gameManager.GetSteamStats().IncrementStat((int)Stat.TOTAL_CRITICAL, 1, true);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Interact action. It first toggles a door hit by a short forward ray, then scans ahead: the
    /// first item found is picked up, and if none, the first note, lock, interest or door in the
    /// hit list is handled.
    /// </summary>
    void Use()
    {
        // Nothing happens without a fresh Interact press, or while aiming, chatting or on use
        // cooldown.
        if (!gameManager.rwPlayer.GetButtonDown("Interact") || aiming)
        {
            return;
        }
        if (gameManager.chatBoxController != null && gameManager.chatBoxController.inUse)
        {
            return;
        }
        if (useCooldown > 0f)
        {
            return;
        }

        // Check door first (because of cutscenes, we need to use old directional output raycast)
        Ray ray = new Ray(this.transform.position + new Vector3(0f, 1.3f, 0f), this.transform.forward);
        RaycastHit hit;
        // The door state change runs on every client; the method then continues, so an item or
        // object in range can also be used by the same press.
        if (Physics.Raycast(ray, out hit, 1.4f, 1 << LayerMask.NameToLayer("Door"), QueryTriggerInteraction.Collide) && hit.collider.CompareTag("Door"))
        {
            DoorScript doorScript = hit.collider.transform.parent.GetComponent<DoorScript>();
            if (doorScript != null && doorScript.photonView != null)
            {
                doorScript.photonView.RPC("ChangeDoorState", PhotonTargets.All);
            }
        }

        // Check a little bit further
        RaycastHit[] hits = isInFront3D();
        // Items take priority: the first one found ends the method, whether the pickup request is
        // sent or refused.
        if (hits != null && hits.Length > 0)
        {
            // Items only
            for (int j = 0; j < hits.Length; j++)
            {
                if (hits[j].collider.tag != "Item")
                {
                    continue;
                }
                if (hits[j].collider.tag == "Item")
                {
                    Item item = hits[j].collider.gameObject.GetComponent<Item>();

                    // update owner of item, if it's being picked up ... so other players can't pick it up at same time
                    if (item.underContention)
                    {
                        // Another living player holding the contention on this item blocks the
                        // pickup; contention by this player or by a dead player does not.
                        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
                        {
                            if (PhotonNetwork.playerList[i].ID == PhotonNetwork.player.ID)
                            {
                                continue;
                            }
                            if (PhotonNetwork.playerList[i].ID == item.underContentionOwner &&
                                (int)PhotonNetwork.playerList[i].customProperties["Health"] > 0)
                            {
                                gameManager.inspectionController.Enable("<color=yellow>" + PhotonNetwork.playerList[i].name + "</color> is interacting with this item already." +
                                                                        "<BR>Wait until they're finished and try again.", 3f);
                                return;
                            }
                        }
                    }

                    // Check if theres even room in inventory for it (keeps the server traffic down)
                    if (!player.inventory.IsThereRoom(item.item.name))
                    {
                        gameManager.inspectionController.Enable("Not enough inventory space to pick\nup the <color=yellow>" + gameManager.NameToName(item.item.name) + "</color>.", 3f);
                        weaponFireSource.PlayOneShot(failSFX);
                        return;
                    }
                    // The master client decides the pickup from the item's PhotonView id.
                    gameManager.photonView.RPC("CanIPickUp", PhotonTargets.MasterClient, hits[j].collider.gameObject.GetPhotonView().viewID);
                    return;
                }
            }

            // Do the rest (this excludes items)
            for (int j = 0; j < hits.Length; j++)
            {
                // Only these tags are handled; other hits are skipped.
                if (hits[j].collider.tag != "Note" && hits[j].collider.tag != "Lock" && 
                    hits[j].collider.tag != "Interest" && hits[j].collider.tag != "Door")
                {
                    continue;
                }
                if (hits[j].collider.tag == "Note")
                {
                    Note note = hits[j].collider.gameObject.GetComponent<Note>();
                    // A note with no content, or with no note controller, ends the interaction
                    // silently.
                    if (!noteController || !note || note.content == null || note.content.Length == 0)
                    {
                        return;
                    }
                    weaponFireSource.PlayOneShot(useSFX);
                    note.viewed = true;
                    gameManager.EnterNoteView(note.content);
                    return;
                }
                else if (hits[j].collider.tag == "Lock")
                {
                    // An already unlocked lock ends the interaction.
                    Lock lock2 = hits[j].collider.gameObject.GetComponent<Lock>();
                    if (!lockController || !lock2 || lock2.alreadyUnlocked)
                    {
                        return;
                    }

                    // update owner of item, if it's being picked up ... so other players can't pick it up at same time
                    if (lock2.underContention)
                    {
                        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
                        {
                            if (PhotonNetwork.playerList[i].ID == PhotonNetwork.player.ID)
                            {
                                continue;
                            }
                            if (PhotonNetwork.playerList[i].ID == lock2.underContentionOwner &&
                                (int)PhotonNetwork.playerList[i].customProperties["Health"] > 0)
                            {
                                gameManager.inspectionController.Enable("<color=yellow>" + PhotonNetwork.playerList[i].name + "</color> is interacting with this object already." +
                                                                        "<BR>Wait until they're finished and try again.", 3f);
                                return;
                            }
                        }
                    }

                    // The master client decides the lock attempt from its PhotonView id.
                    gameManager.photonView.RPC("CanILock", PhotonTargets.MasterClient, hits[j].collider.gameObject.GetPhotonView().viewID);
                    return;
                }
                else if (hits[j].collider.tag == "Interest")
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Found a valid interest");
                    }
                    Interest interest = hits[j].collider.gameObject.GetComponent<Interest>();
                    // Interests with no text (unless they grant victory) or already viewed with
                    // viewOnce set are skipped, and the loop moves on to the next hit.
                    if (!gameManager.inspectionController || !interest || interest.interestText == null || 
                        (interest.interestText.Length == 0 && !interest.victory) ||
                        (interest.viewOnce && interest.viewed))
                    {
                        continue;
                    }
                    weaponFireSource.PlayOneShot(useSFX);
                    // Linked objects are activated on every client through the interest's RPC, and
                    // listed objects are destroyed over the network.
                    if (interest.activateOnUse != null && interest.activateOnUse.Length > 0 && interest.photonView != null)
                    {
                        interest.photonView.RPC("ActivateThenDie", PhotonTargets.All);
                    }
                    if (interest.destroyOnUse != null && interest.destroyOnUse.Length > 0)
                    {
                        for (int i = 0; i < interest.destroyOnUse.Length; i++)
                        {
                            if (interest.destroyOnUse[i] != null)
                            {
                                PhotonNetwork.Destroy(interest.destroyOnUse[i]);
                            }
                        }
                    }
                    // Victory wins over purchase, and purchase over plain inspection text.
                    if (interest.victory)
                    {
                        gameManager.photonView.RPC("Victory", PhotonTargets.All);
                    }
                    else if (interest.purchasable)
                    {
                        HandlePurchase(interest);
                    }
                    else
                    {
                        gameManager.inspectionController.Enable(interest);
                        interest.viewed = true;
                    }
                    // Hides the hint icon after using an interest.
                    SetAHAIcon(false);
                }
                else if (hits[j].collider.tag == "Door")
                {
                    Door door = hits[j].collider.gameObject.GetComponent<Door>();
                    if (door == null)
                    {
                        continue;
                    }
                    // A failed unlock plays the fail sound and explains; a successful one plays
                    // the unlock sound. Either way the interaction ends.
                    if (!door.TryUnlock(player.lockpick))
                    {
                        weaponFireSource.PlayOneShot(failSFX);
                        if (door.interactText == "<SHOWREQS>")
                        {
                            // List the missing requirements
                            string requirements = "I'll need the ";
                            int missing = 0;
                            // Counts unmet requirements first so the joining words can be chosen;
                            // unlockReqs and unlockReqsMet are indexed together and must be the
                            // same length.
                            for (int k = 0; k < door.unlockReqsMet.Length; k++)
                            {
                                if (!door.unlockReqsMet[k])
                                {
                                    missing++;
                                }
                            }
                            for (int k = 0; k < door.unlockReqs.Length; k++)
                            {
                                if (door.unlockReqsMet[k])
                                {
                                    continue;
                                }
                                requirements = requirements + "<color=yellow>" + gameManager.NameToName(door.unlockReqs[k]) + "</color>";
                                // With two items left the joiner is " and ", with more it is ", ",
                                // and the last item gets none: for three, A gets ", ", B gets "
                                // and ".
                                if (missing == 2)
                                {
                                    requirements += " and ";
                                }
                                else if (missing > 1)
                                {
                                    requirements += ", ";
                                }
                                missing--;
                            }
                            requirements += " to use it.";
                            gameManager.inspectionController.Enable(requirements, 3f);
                        }
                        else
                        {
                            gameManager.inspectionController.Enable(door.interactText, 3f);
                        }
                    }
                    else
                    {
                        weaponFireSource.PlayOneShot(inventoryController.unlockDoorSFX);
                    }
                    return;
                }
            }
        }
    }

    public void HandlePurchase(Interest interest)
    {
        // Online but outside a room, purchases do nothing.
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.inRoom)
        {
            return;
        }
        if (!interest.purchasable)
        {
            return;
        }
        // Score is compared against the interest's current price, so a score of 120 buys a
        // 100-point item and leaves 20.
        if (PhotonNetwork.player.GetScore() < interest.itemToPurchaseCost)
        {
            // Fail
            gameManager.inspectionController.Enable("Not enough points to purchase the <color=yellow>" + gameManager.NameToName(interest.itemToPurchase) + "</color>.", 3f);
            Debug.Log("Failed to purchase item because not enough points.");
            return;
        }
        InventoryItem item = new InventoryItem(interest.itemToPurchase, interest.itemToPurchaseCount);
        // Lucky bonus and auto-equip are both off for purchases; points are taken only after the
        // item was added.
        if (AddItemToInventory(item, false, false))
        {
            // Success
            PhotonNetwork.player.SetScore(PhotonNetwork.player.GetScore() - interest.itemToPurchaseCost);
            gameManager.inspectionController.Enable("You've purchased the <color=yellow>" + 
                                                gameManager.NameToName(interest.itemToPurchase) + "</color>.\nIt has been added to your inventory.", 3f);
            // AddToCost is called on the interest after each successful purchase.
            interest.AddToCost();
            weaponFireSource.PlayOneShot(purchaseSFX);
        }
        else
        {
            // Fail
            weaponFireSource.PlayOneShot(failSFX);
            Debug.Log("Failed to purchase item because inventory is full.");
        }
    }

    /// <summary>
    /// Aim handling for the local player. A fresh press picks an auto-aim target, plays the aim
    /// sound and starts a 0.55 s fire lockout. Holding the button, or any remaining fire cooldown,
    /// keeps the player aiming with the laser dot on the first raycast hit. Letting go clears the
    /// aim once the fire and muzzle-flash cooldowns have run out.
    /// </summary>
    void AimWeapon()
    {
        // aiming (auto-aim first) ---------------
        float hitAngleRot = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
        Vector3 force = new Vector3(0f, 0f, 0f);
        
        if (gameManager.rwPlayer.GetButtonDown("Aim") || gameManager.rwPlayer.GetButtonDown("ManAim"))
        {
            // Aim at the direction you're heading
            if (!aiming)
            {
                // Aim when you press the button
                spinTimer = 0f;

                // Auto-aim at the closest visible enemy
                Vector3 closestEnemy = GetClosestEnemy();
                // GetClosestEnemy returns zero when no visible enemy was found, which clears the
                // target.
                if (closestEnemy != Vector3.zero)
                {
                    // Manual aim leaves aimingLocation as it was; after a release it is already
                    // zero, so no auto-turn happens.
                    if (!gameManager.rwPlayer.GetButtonDown("ManAim"))
                    {
                        Vector3 dir = closestEnemy - this.transform.position;
                        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                        aimingLocation = Quaternion.AngleAxis(angle, Vector3.forward);
                    }
                }
                else
                {
                    aimingLocation.eulerAngles = Vector3.zero;
                }
                photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.AIM });
                // The 0.55 s cooldown delays the first shot after raising the weapon and keeps the
                // aiming branch active for that long even if the button is let go.
                fireCooldown = 0.55f; // this is a dynamic constant (because with the latest update, aiming functionality changed)
                if (player.inventory.equippedItem >= 0 && player.inventory.equippedItem <= 7 &&
                    !IsItAMeleeWeapon(player.inventory.items[player.inventory.equippedItem].name))
                {
                    ToggleLasersight(true);
                }
                SetAHAIcon(false);
            }
        }
        // A positive fire cooldown keeps the player aiming, so aiming persists through each shot's
        // recovery.
        if (gameManager.rwPlayer.GetButton("Aim") || gameManager.rwPlayer.GetButton("ManAim") || fireCooldown > 0f)
        {
            // Turn aiming on
            aiming = true;
            if (muzzleFlashCooldown <= 0f)
            {
                SetLocalPlayerSprite(SpriteState.AIMING);
            }
            // The laser and dot appear only for firearms in slots 0-7.
            if (player.inventory.equippedItem >= 0 && player.inventory.equippedItem <= 7 &&
                !IsItAMeleeWeapon(player.inventory.items[player.inventory.equippedItem].name))
            {
                aimLine.enabled = true;
                InventoryItem item = GetCurrentWeapon();
                if (item != null)
                {
                    // The dot is placed at the first hit along the weapon's range.
                    RaycastHit2D hit = CalculateFire(item);
                    aimDot.SetActive(true);
                    aimDot.transform.position = new Vector3(hit.point.x, hit.point.y, aimDot.transform.position.z);
                    // Characters 0 and 1 lower the dot by 0.05 and character 3 by 0.07 in local
                    // space.
                    if (player.character == 1 || player.character == 0)
                    {
                        aimDot.transform.localPosition -= new Vector3(0f, 0.05f, 0f);
                    }
                    else if (player.character == 3)
                    {
                        aimDot.transform.localPosition -= new Vector3(0f, 0.07f, 0f);
                    }
                }
            }
        }
        else
        {
            // Fix aiming
            if (fireCooldown > 0f || muzzleFlashCooldown > 0f)
            {
                // Aiming stays on until both cooldowns end.
                return;
            }
            // Clearing runs only on the frame aiming actually ends, turning off the laser,
            // restoring the hint icon and the idle sprite.
            if (aiming)
            {
                if (player.inventory.equippedItem >= 0 && player.inventory.equippedItem <= 7 &&
                    !IsItAMeleeWeapon(player.inventory.items[player.inventory.equippedItem].name))
                {
                    ToggleLasersight(false);
                }
                aimingLocation.eulerAngles = Vector3.zero;
                SetAHAIcon(true);
                SetLocalPlayerSprite(SpriteState.IDLE);
            }
            aiming = false;
            aimLine.enabled = false;
            aimDot.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the position of the first enemy within 2 units, in the order OverlapCircleAll
    /// returns them, that PolyNav2D line of sight can see; the results are not sorted by distance
    /// here. Vector3.zero means none.
    /// </summary>
    private Vector3 GetClosestEnemy()
    {
        int layerMask = 1 << LayerMask.NameToLayer("Enemies");
        Collider2D[] hits = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), 2f, layerMask);
        if (hits == null)
        {
            return Vector3.zero;
        }
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i])
            {
                if (PolyNav2D.current.CheckLOS(new Vector2(transform.position.x, transform.position.y),
                                               new Vector2(hits[i].gameObject.transform.position.x, 
                                                           hits[i].gameObject.transform.position.y)))
                {
                    return hits[i].gameObject.transform.position;
                }
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 2D hitscan firing for the local player: checks the Attack press, aiming, a slot of 0-7 and
    /// the cooldown. It reloads instead when the magazine is empty, spends one round, sets
    /// per-weapon stats and cooldown, launches grenades as projectiles, and resolves hits from
    /// CalculateFireAll.
    /// </summary>
    void FireWeapon()
    {
        // cooldown of fire is significant
        if (!gameManager.rwPlayer.GetButtonDown("Attack"))
        {
            return;
        }
        if (!aiming)
        {
            return;
        }
        // Non-firearm
        if (player.inventory.equippedItem < 0 || player.inventory.equippedItem > 7)
        {
            return;
        }
        if (fireCooldown > 0)
        {
            return;
        }

        // Check and see if there's enough ammo to fire, otherwise reload and stop here
        InventoryItem item = GetCurrentWeapon();
        // An empty magazine attempts a reload and does not fire this press.
        if (item.count <= 0)
        {
            ReloadWeapon();
            return;
        }

        // Fire (with charging stuff)
        item.count--;
        SetPlayerProperty("Slot" + player.inventory.equippedItem + "Count", item.count);
        SetLocalPlayerSprite(SpriteState.AIMING);
        // knockback stays 3.25 for the handgun-class weapons (1, 28, 31, 32), which do not set
        // their own.
        int damage = 0, clip = 1;
        float knockback = 3.25f;
        int criticalChance = 0;
        if (item.name == 1)
        {
            damage = 100;
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.HANDGUN });
            fireCooldown = 0.55f;
            clip = 1;
            criticalChance = 50;
        }
        else if (item.name == 28)
        {
            damage = 135;
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.PISTOL });
            fireCooldown = 0.7f;
            clip = 1;
            criticalChance = 40;
        }
        else if (item.name == 31)
        {
            damage = 65;
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.PISTOL });
            fireCooldown = 0.2f;
            clip = 1;
            criticalChance = 20;
        }
        else if (item.name == 32)
        {
            damage = 110;
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.PISTOL });
            fireCooldown = 1.5f;
            clip = 2;
            criticalChance = 10;
        }
        else if (item.name == 8)
        {
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.SHOTGUN });
            damage = 400;
            fireCooldown = 1f;
            knockback = 19f;
            clip = 2;
            criticalChance = 30;
        }
        else if (item.name == 34)
        {
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.SHOTGUN });
            damage = 60;
            fireCooldown = 1.1f;
            knockback = 5.25f;
            clip = 3;
            criticalChance = 40;
        }
        else if (item.name == 11)
        {
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.MAGNUM });
            damage = 500;
            fireCooldown = 1.3f;
            knockback = 8f;
            clip = 3;
            criticalChance = 1000;
        }
        else if (item.name == 15)
        {
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.AR });
            damage = 150;
            fireCooldown = 0.1f;
            knockback = 1.3f;
            clip = 1;
            criticalChance = 20;
        }
        else if (item.name == 35)
        {
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.AR });
            damage = 200;
            fireCooldown = 0.5f;
            knockback = 4f;
            clip = 2;
            criticalChance = 40;
        }
        else if (item.name == 36)
        {
            // Send event to master client, it creates an object and sends it back
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.GRENADEFIRE });
            damage = 325;
            fireCooldown = 1f;
            knockback = 4f;
            clip = 1;
            criticalChance = 20;
        }
        else if (item.name == 37)
        {
            // Send event to master client, it creates an object and sends it back
            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.GRENADEFIRE });
            damage = 600;
            fireCooldown = 1.5f;
            knockback = 4f;
            clip = 1;
            criticalChance = 20;
        }
        // Knockback is scaled by 30 before use: the handgun's 3.25 becomes 97.5 and the shotgun's
        // 19 becomes 570.
        knockback *= 30f;

        // Direction the player is facing
        float angle = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
        Vector3 fireDirection = new Vector3(0f, 0f, 0f);
        fireDirection = new Vector3(0f, 0f, 0f);
        fireDirection.x += Mathf.Cos(angle);
        fireDirection.y += Mathf.Sin(angle);

        // Grenade ids spawn a networked projectile with direction, damage and force as data, then
        // return before any hitscan.
        if (item.name == 36 || item.name == 37)
        {
            float force = 5f; // same as grande bullet code
            if (item.name == 36)
            {
                force = 3f;
            }
            else if (item.name == 37)
            {
                force = 1.75f;
            }
            object[] custom = new object[3];
            custom[0] = fireDirection;
            custom[1] = damage; // total damage
            custom[2] = force; // physics force (not sent because remains same)
            PhotonNetwork.Instantiate("Grenade Bullet",
                                  transform.position + fireDirection / 6f, this.transform.rotation,
                                  0, custom);
            ToggleMuzzleflash();
            gameManager.VibrateController();
            return;
        }

        // The shot counter rises whether or not anything is hit; the valid-hit counter rises only
        // on zombie hits.
        RaycastHit2D[] hits = CalculateFireAll(item); // presents hits like a normal hitscan weapon
        player.shotsFired++;
        if (gameManager.GetSteamStats() != null)
        {
            gameManager.GetSteamStats().IncrementStat((int)Stat.TOTAL_FIRE, 1, true);
        }

        if (hits != null && hits.Length > 0)
        {
            bool validHitThisProjectile = false;
            bool impactBank = false;
            List<int> playerHitList = new List<int>();
            for (int j = 0; j < hits.Length; j++)
            {
                // Non-shotguns examine at most min(clip, 3) entries of the hit list, whatever they
                // are, so a clip of 1 looks only at the first thing the ray touches.
                if (item.name != 8 && item.name != 34)
                {
                    if (j >= clip || j >= 3) // if the hit is over capacity
                    {
                        break;
                    }
                }
                if (!hits[j])
                {
                    continue;
                }
                RaycastHit2D hit = hits[j];
                if (hit.collider.tag == "Zombie") // first thing we'll see is the terrain
                {
                    int hitDamage = damage;
                    float hitKnockback = knockback;
                    bool critical = false;
                    // Unlike FireWeaponLogic, the critical roll happens per zombie hit, doubling
                    // damage and knockback: 150 becomes 300.
                    if (critical = DidCritical(criticalChance))
                    {
                        Debug.Log("Critical Hit!");
                        hitDamage *= 2;
                        hitKnockback *= 2f;
                    }
                    // Character 4 then loses a fifth of firearm damage: 300 becomes 240.
                    if (gameManager.gameCharacter == 4) // stand
                    {
                        Debug.Log("Stand deals less firearm damage!");
                        hitDamage -= (hitDamage / 5);
                    }
                    // Counts one valid hit per shot however many zombies are struck.
                    if (!validHitThisProjectile)
                    {
                        player.shotsHitValid++;
                        validHitThisProjectile = true;
                        if (gameManager.GetSteamStats() != null)
                        {
                            gameManager.GetSteamStats().IncrementStat((int)Stat.TOTAL_FIRE_HIT, 1, true);
                            if (critical)
                            {
                                gameManager.GetSteamStats().IncrementStat((int)Stat.TOTAL_CRITICAL, 1, true);
                            }
                        }
                    }
                    Zombie enemy = hit.collider.gameObject.GetComponent<Zombie>();
                    if (enemy != null)
                    {
                        enemy.ApplyForce(fireDirection * hitKnockback);
                        enemy.SmartDetect(this.gameObject);
                        // A zombie struck by several shotgun rays takes damage from each, but the
                        // second argument is true and the blood strike spawns only on its first
                        // hit of this shot.
                        enemy.TakeDamage(hitDamage, !playerHitList.Contains(enemy.photonView.viewID), this.gameObject);
                        if (!playerHitList.Contains(enemy.photonView.viewID))
                        {
                            photonView.RPC("SpawnBloodStrike", PhotonTargets.All,
                                           new object[] { new Vector3(hit.point.x, hit.point.y, transform.position.z) });
                            if (smallBloodTimeout <= 0f)
                            {
                                smallBloodTimeout = 1.5f;
                            }
                        }
                        if (critical)
                        {
                            photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.CRITICALHIT });
                            photonView.RPC("SpawnBloodCritical", PhotonTargets.All,
                                           new object[] { enemy.transform.position });
                        }
                        if (!playerHitList.Contains(enemy.photonView.viewID))
                        {
                            playerHitList.Add(enemy.photonView.viewID);
                        }
                    }
                    continue; // almost an impact
                }
                else if (hit.collider.tag == "Wall" || hit.collider.tag == "Item" || hit.collider.tag == "Note" || hit.collider.tag == "Door"
                         || hit.collider.tag == "Blocker")
                {
                    // Remove overlap for special multpile hits (shotgun and tactical shotgun)
                    ToggleBulletImpact(new Vector3(hit.point.x, hit.point.y, bulletImpactPS.transform.position.z), !impactBank);
                    if (item.name != 8 && item.name != 34)
                    {
                        break;
                    }
                    impactBank = true; // all other impact bank hits cannot spawn the effects (there can be multiple shotgun hits)
                }
                else if (hit.collider.tag == "Player")
                {
                    // Hitting another player only spawns a blood strike once per player; no damage
                    // is dealt here.
                    Player otherPlayer = hit.collider.gameObject.GetComponent<Player>();
                    if (otherPlayer != null && !playerHitList.Contains(otherPlayer.photonView.viewID))
                    {
                        // Did friendly-fire, but we need it to work
                        photonView.RPC("SpawnBloodStrike", PhotonTargets.All,
                                       new object[] { new Vector3(hit.point.x, hit.point.y, transform.position.z) });
                        playerHitList.Add(otherPlayer.photonView.viewID);
                    }
                }
            }
        }

        // spawn a muzzleflash effect
        ToggleMuzzleflash();

        // vibrate controller!
        gameManager.VibrateController();

        // show statistics
        SetPlayerProperty("sfire", player.shotsFired);
        SetPlayerProperty("svalid", player.shotsHitValid);
    }

    /// <summary>
    /// Random.Range with integers returns 0 to 999, and the roll succeeds when it is at or below
    /// chance, so chance 50 succeeds on 51 of 1000 rolls and chance 1000 on all of them.
    /// </summary>
    public bool DidCritical(int chance)
    {
        int determinator = UnityEngine.Random.Range(0, 1000);
        return (determinator <= chance);
    }

    /// <summary>
    /// Runs on every client to place the critical blood effect locally.
    /// </summary>
    [PunRPC]
    public void SpawnBloodCritical(Vector3 position)
    {
        Debug.Log("Spawning blood critical effect");
        gameManager.InstantiatePrefabLocal("BloodCritical", position, Quaternion.identity);
    }

    /// <summary>
    /// Returns the equipped item only when it is one of the firearm ids listed here, and null for
    /// melee weapons and anything else. The caller must already know equippedItem is a valid slot.
    /// </summary>
    private InventoryItem GetCurrentWeapon()
    {
        InventoryItem item = player.inventory.items[player.inventory.equippedItem];
        if (item.name != 1 && item.name != 28 && item.name != 8 &&
            item.name != 34 && item.name != 11 && item.name != 15 &&
            item.name != 35 && item.name != 36 && item.name != 37 &&
            item.name != 31 && item.name != 32)
        {
            return null;
        }
        return item;
    }

    /// <summary>
    /// Includes 33, the bare-hands id SetLocalPlayerSprite uses, alongside the three melee weapons.
    /// </summary>
    public bool IsItAMeleeWeapon(int weapon)
    {
        if (weapon == 33 || weapon == 17 || weapon == 29 || weapon == 30)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Single 2D ray along the facing direction, out to the weapon's range, against enemies,
    /// players, walls, doors and blockers; it returns the nearest hit, which AimWeapon uses for the
    /// laser dot.
    /// </summary>
    private RaycastHit2D CalculateFire(InventoryItem weapon)
    {
        // let's fire with some space
        float range = CalculateFirearmRange(weapon);
        float angle = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
        Vector3 force = new Vector3(0f, 0f, 0f);
        force = new Vector3(0f, 0f, 0f);
        force.x += Mathf.Cos(angle);
        force.y += Mathf.Sin(angle);
        Ray ray2d = new Ray(transform.position, force);
        int overlapLayers = (1 << LayerMask.NameToLayer("Enemies")) | (1 << LayerMask.NameToLayer("Players")) |
                            (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Door")) | 
                            (1 << LayerMask.NameToLayer("Blocker"));
        LayerMask layerMask = overlapLayers;
        Debug.DrawRay(transform.position, force, Color.yellow, 1f);
        return Physics2D.Raycast(transform.position, force, range, layerMask);
    }

    /// <summary>
    /// Returns every hit along the firing line, on the same layers as CalculateFire. Shotgun ids
    /// fire five rays (center, ±spread and ±2×spread degrees), each trimmed to a few hits and cut
    /// after the first wall, and the results are joined in that ray order.
    /// </summary>
    private RaycastHit2D[] CalculateFireAll(InventoryItem weapon)
    {
        // let's fire with some space
        float range = CalculateFirearmRange(weapon);
        float angle = transform.eulerAngles.magnitude * Mathf.Deg2Rad;
        Vector3 force = new Vector3(0f, 0f, 0f);
        force = new Vector3(0f, 0f, 0f);
        force.x += Mathf.Cos(angle);
        force.y += Mathf.Sin(angle);
        int overlapLayers = (1 << LayerMask.NameToLayer("Enemies")) | (1 << LayerMask.NameToLayer("Players")) |
                            (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Door")) | 
                            (1 << LayerMask.NameToLayer("Blocker"));
        LayerMask layerMask = overlapLayers;
        Debug.DrawRay(transform.position, force, Color.yellow, 1f);

        // Shotguns fire a spread of five rays
        if (weapon.name == 8 || weapon.name == 34)
        {
            // Shotgun 8 rays sit at 0, ±4.5 and ±9 degrees with up to 2 hits each, so 10 entries
            // at most; tactical shotgun 34 uses ±5.5 and ±11 degrees with up to 3 each, so 15 at
            // most.
            int spread = 1;
            float spreadDegrees = 7f;
            float negSpreadDegrees = -7f;
            if (weapon.name == 8)
            {
                spread = 2; // ok now it should be able to hit 2 targets (since slugs are less effecive at long range and large groups)
                spreadDegrees = 4.5f;
                negSpreadDegrees = -4.5f;
            }
            else if (weapon.name == 34)
            {
                spread = 3;
                spreadDegrees = 5.5f;
                negSpreadDegrees = -5.5f;
            }
            RaycastHit2D[] hits1;
            RaycastHit2D[] hits2;
            RaycastHit2D[] hits3;
            RaycastHit2D[] hits4;
            // Starts empty so each ray's hits can be appended with Concat.
            RaycastHit2D[] hitReturn = new RaycastHit2D[0];

            RaycastHit2D[] hit0 = Physics2D.RaycastAll((Vector2)transform.position, (Vector2)force, range, layerMask);
            if (hit0 != null && hit0.Length > 0)
            {
                // Each ray keeps only its first spread hits, then is cut just after the first
                // wall; the wall stays in the list so FireWeapon can place an impact effect on it.
                if (hit0.Length > spread)
                {
                    Array.Resize(ref hit0, spread);
                }
                for (int i = 0; i < hit0.Length; i++)
                {
                    if (hit0[i].collider.tag == "Wall")
                    {
                        Array.Resize(ref hit0, i + 1);
                        break;
                    }
                }
                // The center ray's hits come first in the returned array.
                hitReturn = Concat(hitReturn, hit0);
            }
            hits1 = Physics2D.RaycastAll((Vector2)transform.position, (Vector2)CalculateMove(spreadDegrees), range, layerMask);
            if (hits1 != null && hits1.Length > 0)
            {
                if (hits1.Length > spread)
                {
                    Array.Resize(ref hits1, spread);
                }
                for (int i = 0; i < hits1.Length; i++)
                {
                    if (hits1[i].collider.tag == "Wall")
                    {
                        Array.Resize(ref hits1, i + 1);
                        break;
                    }
                }
                hitReturn = Concat(hitReturn, hits1);
            }
            hits2 = Physics2D.RaycastAll((Vector2)transform.position, (Vector2)CalculateMove(spreadDegrees * 2), range, layerMask);
            if (hits2 != null && hits2.Length > 0)
            {
                if (hits2.Length > spread)
                {
                    Array.Resize(ref hits2, spread);
                }
                for (int i = 0; i < hits2.Length; i++)
                {
                    if (hits2[i].collider.tag == "Wall")
                    {
                        Array.Resize(ref hits2, i + 1);
                        break;
                    }
                }
                hitReturn = Concat(hitReturn, hits2);
            }
            hits3 = Physics2D.RaycastAll((Vector2)transform.position, (Vector2)CalculateMove(negSpreadDegrees), range, layerMask);
            if (hits3 != null && hits3.Length > 0)
            {
                if (hits3.Length > spread)
                {
                    Array.Resize(ref hits3, spread);
                }
                for (int i = 0; i < hits3.Length; i++)
                {
                    if (hits3[i].collider.tag == "Wall")
                    {
                        Array.Resize(ref hits3, i + 1);
                        break;
                    }
                }
                hitReturn = Concat(hitReturn, hits3);
            }

            hits4 = Physics2D.RaycastAll((Vector2)transform.position, (Vector2)CalculateMove(negSpreadDegrees * 2), range, layerMask);
            if (hits4 != null && hits4.Length > 0)
            {
                if (hits4.Length > spread)
                {
                    Array.Resize(ref hits4, spread);
                }
                for (int i = 0; i < hits4.Length; i++)
                {
                    if (hits4[i].collider.tag == "Wall")
                    {
                        Array.Resize(ref hits4, i + 1);
                        break;
                    }
                }
                hitReturn = Concat(hitReturn, hits4);
            }
            return hitReturn;
        }
        else
        {
            // Non-shotguns return every hit on the single ray; FireWeapon decides how many to use.
            return Physics2D.RaycastAll((Vector2)transform.position, (Vector2)force, range, layerMask);
        }
    }

    /// <summary>
    /// Facing direction rotated by extraDegrees about z, as a unit vector: at a z angle of 90 with
    /// 4.5 extra the angle is 94.5 degrees.
    /// </summary>
    public Vector3 CalculateMove(float extraDegrees = 0f)
    {
        float angle = (transform.eulerAngles.magnitude + extraDegrees) * Mathf.Deg2Rad;
        Vector3 force = new Vector3(0f, 0f, 0f);
        force = new Vector3(0f, 0f, 0f);
        force.x += Mathf.Cos(angle);
        force.y += Mathf.Sin(angle);
        Debug.DrawRay(transform.position, force, Color.yellow, 1f);
        return force;
    }

    /// <summary>
    /// Returns a new array holding x followed by y; Array.Resize allocates a fresh array, so the
    /// caller's x is left unchanged. Null arguments throw.
    /// </summary>
    public T[] Concat<T>(T[] x, T[] y)
    {
        if (x == null) throw new ArgumentNullException("x");
        if (y == null) throw new ArgumentNullException("y");
        int oldLen = x.Length;
        Array.Resize<T>(ref x, x.Length + y.Length);
        Array.Copy(y, 0, x, oldLen, y.Length);
        return x;
    }

    /// <summary>
    /// Hitscan range in world units per weapon id; ids not listed keep the 2-unit default.
    /// </summary>
    private float CalculateFirearmRange(InventoryItem weapon)
    {
        float range = 2.0f;
        if (weapon.name == 1)
        {
            range = 2f;
        }
        else if (weapon.name == 28)
        {
            range = 2.5f;
        }
        else if (weapon.name == 31)
        {
            range = 2f;
        }
        else if (weapon.name == 32)
        {
            range = 2.5f;
        }
        else if (weapon.name == 8)
        {
            range = 1.05f;
        }
        else if (weapon.name == 34)
        {
            range = 1.2f;
        }
        else if (weapon.name == 11)
        {
            range = 2.4f;
        }
        else if (weapon.name == 15)
        {
            range = 2f;
        }
        else if (weapon.name == 35)
        {
            range = 2.8f;
        }
        else if (weapon.name == 36)
        {
            range = 2f;
        }
        else if (weapon.name == 37)
        {
            range = 1f;
        }
        return range;
    }

    /// <summary>
    /// Melee swing for the local player, needing an Attack press, aiming and no cooldown. Equipped
    /// melee weapons set the cooldown and sound and lose one durability per swing; bare-hand swings
    /// show a warning every fourth swing.
    /// </summary>
    private void MeleeAttack()
    {
        if (!gameManager.rwPlayer.GetButtonDown("Attack"))
        {
            return;
        }
        if (!aiming)
        {
            return;
        }
        if (fireCooldown > 0)
        {
            return;
        }

        // melee weapon handle
        bool hasEquipment = player.inventory.equippedItem >= 0 && player.inventory.equippedItem <= 7;
        // With no valid slot these defaults make a bare-hand punch with a 1.2 s cooldown.
        InventoryItem equipped = null;
        float cooldown = 1.2f;
        int sfx = (int)SOUND.PUNCH;
        if (hasEquipment)
        {
            equipped = player.inventory.items[player.inventory.equippedItem];
            switch (equipped.name)
            {
                // knife
                case 17:
                    cooldown = 1.2f;
                    sfx = (int)SOUND.KNIFE;
                    break;
                // hatchet
                case 29:
                    cooldown = 1.5f;
                    sfx = (int)SOUND.KNIFE;
                    break;
                // pickaxe
                case 30:
                    cooldown = 1.7f;
                    sfx = (int)SOUND.KNIFE;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // The counter starts at 2, so the first warning comes on the second bare-hand swing,
            // then on every fourth swing after that.
            meleeAttacks++;
            if (meleeAttacks >= 4)
            {
                gameManager.inspectionController.Enable("Your bare hands <color=yellow>are not effective weapons</color>!<BR>Find and equip a real weapon to survive!", 3f);
                meleeAttacks = 0;
            }
        }
        // The swing plays, vibrates and starts the cooldown before durability is checked.
        photonView.RPC("PlaySound", PhotonTargets.All, new object[] { sfx });
        gameManager.VibrateController(0.15f);
        fireCooldown = cooldown;
        ToggleMeleeAnimation();
        // For melee weapons count is uses left: at zero the weapon breaks, its slot is cleared
        // locally and over the network, equippedItem becomes -1, and the sprite is forced to the
        // bare-hand aiming pose.
        if (hasEquipment)
        {
            equipped.count--;
            if (equipped.count <= 0)
            {
                gameManager.inspectionController.Enable("Your <color=yellow>" + gameManager.NameToName(equipped.name) + "</color> broke!" + 
                                                        "<BR>Your <color=yellow>bare hands</color> will be ineffective as a weapon!", 4f);
                photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.BROKENWEAPONSFX });
                equipped.name = 0;
                equipped.count = 0;
                SetPlayerProperty("Slot" + player.inventory.equippedItem.ToString() + "Name", 0);
                SetPlayerProperty("Slot" + player.inventory.equippedItem.ToString() + "Count", 0);
                player.inventory.equippedItem = -1;
                inventoryController.RemoveInventorySpace();
                // sprites are iffy
                SetLocalPlayerSprite(SpriteState.AIMING, true);
            }
            else
            {
                SetPlayerProperty("Slot" + player.inventory.equippedItem.ToString() + "Count", equipped.count);
            }
        }
    }

    /// <summary>
    /// Tops up the equipped firearm from the first inventory stack of its ammo id. Returns false
    /// when nothing is equipped, the magazine is full, the weapon is unknown, or no stack of that
    /// id exists.
    /// </summary>
    public bool ReloadWeapon()
    {
        if (player.inventory.equippedItem < 0 || player.inventory.equippedItem > 7)
        {
            return false;
        }
        InventoryItem equipped = player.inventory.items[player.inventory.equippedItem];
        int ammoType = -1;
        int clip = 0;
        float cooldown = 0f;
        int reloadSound = (int)SOUND.RELOADHANDGUN;
        // Ammo ids per weapon: 2 for handgun-class, 9 for shotguns, 12 for the magnum, 16 for
        // rifles and 38 for grenades; clip is the full magazine and cooldown the reload time.
        switch (equipped.name)
        {
            // handgun
            case 1:
                ammoType = 2;
                clip = 15;
                cooldown = 2.5f;
                reloadSound = (int)SOUND.RELOADHANDGUN;
                break;
            // high-capacity pistol
            case 28:
                ammoType = 2;
                clip = 9;
                cooldown = 2.5f;
                reloadSound = (int)SOUND.RELOADPISTOL;
                break;
            // smg
            case 31:
                ammoType = 2;
                clip = 23;
                cooldown = 2.5f;
                reloadSound = (int)SOUND.RELOADPISTOL;
                break;
            // burst pistol
            case 32:
                ammoType = 2;
                clip = 13;
                cooldown = 3.5f;
                reloadSound = (int)SOUND.RELOADPISTOL;
                break;
            // shotgun
            case 8:
                ammoType = 9;
                clip = 8;
                cooldown = 2.5f;
                reloadSound = (int)SOUND.RELOADSHOTGUN;
                break;
            // tactical shotgun
            case 34:
                ammoType = 9;
                clip = 5;
                cooldown = 2f;
                reloadSound = (int)SOUND.RELOADSHOTGUN;
                break;
            // magnum
            case 11:
                ammoType = 12;
                clip = 6;
                cooldown = 3f;
                reloadSound = (int)SOUND.RELOADMAGNUM;
                break;
            // assault rifle
            case 15:
                ammoType = 16;
                clip = 20;
                cooldown = 3f;
                reloadSound = (int)SOUND.RELOADAR;
                break;
            // smoothbore rifle
            case 35:
                ammoType = 16;
                clip = 7;
                cooldown = 2.5f;
                reloadSound = (int)SOUND.RELOADAR;
                break;
            // frag grenades
            case 36:
                ammoType = 38;
                clip = 6;
                cooldown = 3f;
                reloadSound = (int)SOUND.RELOADGRENADE;
                break;
            // sticky grenades
            case 37:
                ammoType = 38;
                clip = 6;
                cooldown = 4f;
                reloadSound = (int)SOUND.RELOADGRENADE;
                break;
            default:
                break;
        }
        // A full magazine does nothing; unknown weapons also stop here or at the next check
        // because their clip stays 0.
        if (equipped.count >= clip)
        {
            return false;
        }
        if (ammoType == -1 || clip == 0 || cooldown == 0f)
        {
            return false;
        }
        // Only the first matching stack is used, even if it cannot fill the magazine.
        for (int i = 0; i < player.inventory.items.Length; i++)
        {
            if (player.inventory.items[i].name == ammoType)
            {
                // Takes what is missing, capped by the stack: a handgun at 4 of 15 with 20 rounds
                // in stock takes 11, leaving 15 and 9; with only 5 in stock it takes 5 and the
                // stack's slot is emptied.
                int reloadClip = clip - equipped.count;
                if (reloadClip > player.inventory.items[i].count)
                {
                    reloadClip = player.inventory.items[i].count;
                }
                equipped.count += reloadClip;
                player.inventory.items[i].count -= reloadClip;
                // An emptied stack frees its slot locally and in the player's network properties.
                if (player.inventory.items[i].count <= 0)
                {
                    player.inventory.items[i] = new InventoryItem();
                    SetPlayerProperty("Slot" + i.ToString() + "Name", 0);
                    SetPlayerProperty("Slot" + i.ToString() + "Count", 0);
                    inventoryController.RemoveInventorySpace();
                }
                else
                {
                    SetPlayerProperty("Slot" + i.ToString() + "Count", player.inventory.items[i].count);
                }
                SetPlayerProperty("Slot" + player.inventory.equippedItem.ToString() + "Count", equipped.count);
                photonView.RPC("PlaySound", PhotonTargets.All, new object[] { reloadSound });
                // Both cooldowns get the reload time, so firing and the reloading indicator wait
                // for it.
                fireCooldown = cooldown;
                reloadingCooldown = cooldown;
                return true;
            }
        }
        return false;
    }

    private void RotatePlayer()
    {
        // hack stuff for the aim assist spinner
        if (!aiming && spinTimer > 0f)
        {
            spinTimer -= Time.fixedDeltaTime;
            if (spinTimer <= 0f)
            {
                aimingLocation.eulerAngles = Vector3.zero;
                spinTimer = 0f;
            }
            return;
        }

        // Only when the player is allowed
        if (player.holdTime > 0f)
        {
            return;
        }

        // We're busy aiming
        if (aiming && aimingLocation.eulerAngles != Vector3.zero)
        {
            return;
        }

        float speedo = 1f;
        if (aiming)
        {
            speedo = 1.8f;
        }
    }

    private void MovePlayer()
    {
        if (spinTimer > 0f)
        {
            if (playerWalkObject.GetActive() || playerRunObject.GetActive())
            {
                // end the animation(s)
                SetLocalPlayerSprite(SpriteState.IDLE);
            }
            return;
        }

        Vector3 direction = new Vector3(gameManager.rwPlayer.GetAxis("Move Horizontal"), gameManager.rwPlayer.GetAxis("Move Vertical"), 0f);
    }

    /// <summary>
    /// Shows the interaction hint above the player when not aiming, or when overrideAim is set,
    /// based on the first qualifying object found by isInFront. The tint tells the state: green for
    /// items or affordable purchases, red for unaffordable ones, grey for already viewed notes and
    /// interests, yellow for everything else.
    /// </summary>
    public void SetAHAIcon(bool overrideAim = false)
    {
        // Comparing this to null with Unity's overloaded == catches a destroyed component, since
        // this method can be called late from other code paths.
        if (this == null || gameObject == null || noticeSprite == null)
        {
            return;
        }
        if (!aiming || overrideAim)
        {
            // Check if an object is available
            RaycastHit2D[] hits = isInFront();
            if (hits != null && hits.Length > 0)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.tag != "Item" && hits[i].collider.tag != "Note" && hits[i].collider.tag != "Lock" && 
                        hits[i].collider.tag != "Interest" && hits[i].collider.tag != "Door")
                    {
                        continue;
                    }
                    Interest interest = null;
                    if (hits[i].collider.tag == "Interest")
                    {
                        interest = hits[i].collider.gameObject.GetComponent<Interest>();
                    }
                    Lock lock2 = null;
                    if (hits[i].collider.tag == "Lock")
                    {
                        lock2 = hits[i].collider.gameObject.GetComponent<Lock>();
                    }
                    Note note = null;
                    if (hits[i].collider.tag == "Note")
                    {
                        note = hits[i].collider.gameObject.GetComponent<Note>();
                    }
                    // Items, notes and doors always qualify; interests qualify only if not
                    // triggered on entry (or purchasable) and not a view-once already viewed;
                    // locks only while still locked.
                    if (hits[i].collider.tag == "Item" ||
                        hits[i].collider.tag == "Note" ||
                        (hits[i].collider.tag == "Interest" && interest != null && (interest.onEntry == false ||
                                                                                    interest.purchasable == true) && 
                                                                                    (!interest.viewOnce || !interest.viewed)) ||
                        hits[i].collider.tag == "Door" ||
                        (hits[i].collider.tag == "Lock" && lock2 != null && !lock2.alreadyUnlocked))
                    {
                        noticeSprite.transform.rotation = Quaternion.identity;
                        Color colour = noticeSpriteActual.color;
                        // Purchase colour depends on whether the current score covers the price.
                        if (interest != null && interest.purchasable == true)
                        {
                            if (PhotonNetwork.player.GetScore() >= interest.itemToPurchaseCost)
                            {
                                colour = new Color(0f, 0.8f, 0.1f);
                            }
                            else
                            {
                                colour = new Color(1f, 0f, 0f);
                            }
                        }
                        else if ((interest != null && interest.viewed) ||
                                 (note != null && note.viewed))
                        {
                            colour = new Color(0.7f, 0.7f, 0.7f);
                        }
                        else if (hits[i].collider.tag == "Item")
                        {
                            // An item holding id 0 hides the icon and stops.
                            if (hits[i].collider.gameObject.GetComponent<Item>().item.name == 0)
                            {
                                if (noticeSprite != null)
                                {
                                    noticeSprite.SetActive(false);
                                }
                                return;
                            }
                            // A map icon on the item is switched on once the player has looked at
                            // it.
                            if (hits[i].collider.gameObject.GetComponent<DMM.DMMapIcon>())
                            {
                                hits[i].collider.gameObject.GetComponent<DMM.DMMapIcon>().enabled = true;
                            }
                            colour = new Color(0f, 0.8f, 0.1f);
                        }
                        else
                        {
                            colour = Color.yellow;
                        }
                        noticeSpriteActual.color = colour;
                        if (noticeSprite != null)
                        {
                            noticeSprite.SetActive(true);
                        }
                        return;
                    }
                }
            }
        }
        // Hidden when nothing qualifies or while aiming without override.
        if (noticeSprite != null)
        {
            noticeSprite.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
    }

    /// <summary>
    /// Triggers for interests flagged onEntry, processed only on the owning client. They run their
    /// activations, destructions, victory or inspection text once, or every time if not view-once.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        if (!photonView.isMine)
        {
            return;
        }
        // Find out if the player got into interacting distance with an interest or inspection
        // it's an object, prefab, whatever
        if (collision.transform.IsChildOf(transform))
        {
            // The player's own child colliders are ignored.
            return;
        }
        if (collision.gameObject.tag == "Interest")
        {
            Interest interest = collision.gameObject.GetComponent<Interest>();
            if (interest != null && interest.onEntry && interest.interestText != null)
            {
                if (!interest.viewOnce || !interest.viewed)
                {
                    if (interest.activateOnUse != null && interest.activateOnUse.Length > 0 && interest.photonView != null)
                    {
                        interest.photonView.RPC("ActivateThenDie", PhotonTargets.All);
                    }
                    if (interest.destroyOnUse != null && interest.destroyOnUse.Length > 0)
                    {
                        for (int i = 0; i < interest.destroyOnUse.Length; i++)
                        {
                            if (interest.destroyOnUse[i] != null)
                            {
                                PhotonNetwork.Destroy(interest.destroyOnUse[i]);
                            }
                        }
                    }
                    if (interest.victory)
                    {
                        gameManager.photonView.RPC("Victory", PhotonTargets.All);
                    }
                    else
                    {
                        gameManager.inspectionController.Enable(interest);
                        interest.viewed = true;

                        // destroy the object if it's a trigger event and set to destroy on viewing
                        // if this is networked, it's going to check per player which sucks
                        if (collision.gameObject != null && interest != null && interest.objectiveOnEntry != string.Empty && collision.GetComponent<PhotonView>() != null)
                        {
                            PhotonNetwork.Destroy(collision.gameObject);
                        }
                    }
                }
            }
        }
        // Sadly, doors are useless for updating cutscenes and stuff (with ontriggerentry and exit), we have to use an old fashioned raycast detecting the door when it meets a directional input
    }

    void OnTriggerExit(Collider collision)
    {
    }

    /// <summary>
    /// Replaces the whole player state reference with the given object.
    /// </summary>
    private void UpdateInternalState(GamePlayer state)
    {
        player = state;
    }

    /// <summary>
    /// Adds the item's contents and, only on success, tells the pickup object to remove itself.
    /// </summary>
    public bool AddItemToInventory(Item newItem, bool luckyEligible)
    {
        if (AddItemToInventory(newItem.item, luckyEligible))
        {
            newItem.NotifyDestroyMe();
            return true;
        }
        return false;
    }

    /*
     * Adds an item to inventory dynamically 
     */
    public bool AddItemToInventory(InventoryItem newItem, bool luckyEligible, bool tryAutoEquip = false)
    {
        // find first empty slot
        if (newItem.name == 0)
        {
            // Items with id 0 are empty and rejected. Ammo (ids 2, 9, 12, 16, 38) first merges
            // into an existing stack that is below the maximum; anything else goes into the first
            // empty slot. Returns false when nothing could be placed.
            return false;
        }
        // end becomes the index of the first empty slot, or the array length when none is empty.
        int end = 0;
        foreach (InventoryItem inventoryItem in player.inventory.items)
        {
            if (inventoryItem.name == 0)
            {
                break;
            }
            end++;
        }

        // if it's ammo, combine it into pre-existing stacks
        bool isAmmo = newItem.name == 2 || newItem.name == 9 ||
                      newItem.name == 12 || newItem.name == 38 ||
                      newItem.name == 16;
        // Lucky players get 0 to 2 extra rounds, since integer Random.Range excludes its upper
        // bound.
        if (isAmmo)
        {
            if (player.lucky && luckyEligible)
            {
                newItem.count += UnityEngine.Random.Range(0, 3);
            }
            // ammoSlot becomes the first stack of the same id below the maximum, or the array
            // length when there is none.
            int maxAmmo = gameManager.GetMaxCombinedAmmo(newItem.name);
            int ammoSlot = 0;
            foreach (InventoryItem inventoryItem in player.inventory.items)
            {
                if (inventoryItem.name == newItem.name && inventoryItem.count < maxAmmo)
                {
                    break;
                }
                ammoSlot++;
            }

            // Initial placement
            if (ammoSlot >= player.inventory.inventorySize)
            {
                if (end >= player.inventory.inventorySize) // make sure this one wont overflow
                {
                    return false;
                }
            }
            else
            {
                int remaining = 0;
                // Overflow goes to an empty slot: a stack of 25 with a maximum of 30 taking 12
                // becomes 30, and the 7 left over start a new stack.
                CombineAmmo(player.inventory.items[ammoSlot], ammoSlot, newItem, out remaining);
                // After CombineAmmo newItem.count equals remaining, so the published count matches
                // the new stack.
                if (end < player.inventory.inventorySize && remaining > 0) // still use up rest of actual slot
                {
                    player.inventory.items[end] = new InventoryItem(newItem.name, remaining);
                    SetPlayerProperty("Slot" + end.ToString() + "Name", newItem.name);
                    SetPlayerProperty("Slot" + end.ToString() + "Count", newItem.count);
                }
                else if (remaining > 0)
                {
                    // Discard the rest, so they don't hog up the entire list!
                    DiscardItem(new InventoryItem(newItem.name, remaining), transform.position, transform.rotation);
                }
                // Called after every successful change so the inventory UI refreshes.
                gameManager.inventoryController.RemoveInventorySpace();
                return true; // great success
            }
        }

        // otherwise place in remaining slot
        if (end >= player.inventory.inventorySize) // make sure this one wont overflow
        {
            return false;
        }
        // A fresh InventoryItem is stored instead of newItem itself.
        player.inventory.items[end] = new InventoryItem(newItem.name, newItem.count);
        SetPlayerProperty("Slot" + end.ToString() + "Name", newItem.name);
        SetPlayerProperty("Slot" + end.ToString() + "Count", newItem.count);
        // When requested, a newly placed weapon becomes the equipped item.
        if (tryAutoEquip && gameManager.inventoryController.IsWeapon(player.inventory.items[end]))
        {
            player.inventory.equippedItem = end;
        }
        gameManager.inventoryController.RemoveInventorySpace();
        return true;
    }

    // Disposal
    public void DiscardItem(InventoryItem item, Vector3 position, Quaternion rotation)
    {
        // Spawns a pickup for the item at the given position through the master client; empty
        // items and ids without a pickup prefab are ignored. The rotation argument is not passed
        // on.
        if (item == null || item.name == 0)
        {
            return;
        }
        if (item.name == 0)
        {
            return;
        }
        string localItemPickup = gameManager.ItemToPrefab(item.name);
        if (localItemPickup == string.Empty)
        {
            return;
        }
        InstantiateScenePrefab(localItemPickup, position, item.count);
    }

    /// <summary>
    /// Moves up to maxAmmo minus primary.count rounds from secondary into primary and publishes the
    /// new primary count. remaining reports what is left in secondary; a zero maximum or a full
    /// stack moves nothing, plays the fail sound and returns false.
    /// </summary>
    private bool CombineAmmo(InventoryItem primary, int primaryID, InventoryItem secondary, out int remaining)
    {
        // see how much we can transfer at most
        int maxAmmo = gameManager.GetMaxCombinedAmmo(primary.name);
        if (maxAmmo == 0 || maxAmmo == primary.count)
        {
            weaponFireSource.PlayOneShot(failSFX);
            remaining = secondary.count;
            return false; // didn't transfer any ammo over
        }
        // Taking is capped by what secondary holds: a maximum of 30, a primary of 25 and a
        // secondary of 3 moves only 3.
        int takeFromSecondary = maxAmmo - primary.count;
        if (takeFromSecondary > secondary.count)
        {
            takeFromSecondary = secondary.count;
        }
        primary.count += takeFromSecondary;
        secondary.count -= takeFromSecondary;

        SetPlayerProperty("Slot" + primaryID + "Count", primary.count);
        remaining = secondary.count;
        return true; // did transfer ammo over
    }

    /// <summary>
    /// Caches the flashlight light and applies the stored on/off state to it.
    /// </summary>
    private void UpdateFlashlightReference(GameObject light)
    {
        flashLight = light.GetComponent<Light>();
        if (flashLight)
        {
            flashLight.enabled = player.flashlight;
        }
    }

    private void UpdateMuzzleflashReference(GameObject light)
    {
        muzzleflashLight = light.GetComponent<Light>();
    }

    /// <summary>
    /// Flips the local flashlight and sends the resulting state, not a toggle, to the other
    /// clients, so their copies match even if one message is missed. Blocked while the use cooldown
    /// runs.
    /// </summary>
    [PunRPC]
    private void ToggleFlashlight(bool sendNetwork = true)
    {
        if (useCooldown > 0f)
        {
            return;
        }
        weaponFireSource.PlayOneShot(aimHandgunSFX);
        Debug.Log("player.flashlight: " + player.flashlight);
        Debug.Log("flashlight.enabled: " + flashLight.enabled);
        player.flashlight = !player.flashlight;
        flashLight.enabled = player.flashlight;
        Debug.Log("player.flashlight: " + player.flashlight);
        Debug.Log("flashlight.enabled: " + flashLight.enabled);
        if (sendNetwork)
        {
            photonView.RPC("SetFlashlight", PhotonTargets.Others, player.flashlight);
        }
    }

    /// <summary>
    /// Applies an explicit flashlight state received from the owner.
    /// </summary>
    [PunRPC]
    private void SetFlashlight(bool state)
    {
        player.flashlight = state;
        flashLight.enabled = player.flashlight;
        weaponFireSource.PlayOneShot(aimHandgunSFX);
    }

    /// <summary>
    /// Shows the muzzle flash light and animation for 0.15 s and puffs smoke 15 percent of the way
    /// from the flash toward the player. The owner passes the call on to others with sendNetwork
    /// false so it is not echoed back.
    /// </summary>
    [PunRPC]
    private void ToggleMuzzleflash(bool sendNetwork = true)
    {
        muzzleflashLight.enabled = true;
        muzzleFlashAnim.SetActive(true);
        muzzleFlashCooldown = 0.15f;

        // Huge one time particle hack because we need to see the muzzleflash, but it's set in the player's localobject
        gameManager.InstantiatePrefabLocal("Effect Small Smoke",
                                           Vector3.Lerp(muzzleFlashAnim.transform.position, this.transform.position, 0.15f), Quaternion.identity);

        if (sendNetwork)
        {
            photonView.RPC("ToggleMuzzleflash", PhotonTargets.Others, false);
        }
    }

    /// <summary>
    /// Sets aiming, which OtherPlayerUpdate uses on remote copies to show the aim line, and mirrors
    /// that to other clients.
    /// </summary>
    [PunRPC]
    private void ToggleLasersight(bool on, bool sendNetwork = true)
    {
        aiming = on;
        if (sendNetwork)
        {
            photonView.RPC("ToggleLasersight", PhotonTargets.Others, aiming, false);
        }
    }

    [PunRPC]
    public void ToggleBloodSplatter(Vector3 pos, bool looping, int index, bool sendNetwork = true)
    {
        // DEPRECATED
        photonView.RPC("SpawnBloodStrike", PhotonTargets.All,
                       new object[] { pos });
    }

    /// <summary>
    /// Plays sparks, light and ding at the impact only when showSparks is true; the smoke puff
    /// appears every time. The owner forwards the call to others with sendNetwork false.
    /// </summary>
    [PunRPC]
    private void ToggleBulletImpact(Vector3 pos, bool showSparks = true, bool sendNetwork = true)
    {
        if (showSparks)
        {
            bulletImpactPS.transform.position = pos;
            bulletImpactPS.Play();
            bulletImpactPS.gameObject.GetComponent<LightTimer>().Play(pos);
            weaponFireSource.PlayOneShot(fireDingSFX);
        }
        // always spawn a small smoke puff, though
        gameManager.InstantiatePrefabLocal("Effect Small Smoke", pos, Quaternion.identity);

        if (sendNetwork)
        {
            photonView.RPC("ToggleBulletImpact", PhotonTargets.Others, pos, showSparks, false);
        }
    }

    /// <summary>
    /// Restarts the melee swing object from its starting position with a 0.45 s timer. Copies that
    /// are not the main player disable the swing's collider, so only the owner's swing can register
    /// hits.
    /// </summary>
    [PunRPC]
    private void ToggleMeleeAnimation(bool sendNetwork = true)
    {
        melee.transform.localPosition = meleeStartingLocalPosition;
        meleeTimer = 0.45f;
        melee.SetActive(true);

        // NPC YEAH!
        if (!player.mainPlayer)
        {
            melee.GetComponent<CircleCollider2D>().enabled = false;
        }

        // end the network call
        if (sendNetwork)
        {
            photonView.RPC("ToggleMeleeAnimation", PhotonTargets.Others, false);
        }
    }

    // A heal for half boost
    public bool RestoreHealth(int health)
    {
        // Heals by an amount adjusted for mode, difficulty and character, clamped to maxHealth.
        // Returns false and plays the fail sound when already at full health.
        if (player.health >= player.maxHealth)
        {
            weaponFireSource.PlayOneShot(failSFX);
            return false;
        }

        // Offline boost: NORMAL doubles the heal (20 becomes 40) and HARD adds half (20 becomes
        // 30).
        if (PhotonNetwork.offlineMode)
        {
            Debug.Log("<color=purple>Healing offline and giving a boost!</color>");
            if (gameManager.gameDifficulty == Difficulty.NORMAL)
            {
                health *= 2;
            }
            else if (gameManager.gameDifficulty == Difficulty.HARD)
            {
                health += health / 2;
            }
        }
        else
        {
            Debug.Log("<color=purple>Healing online and giving a boost based on players!</color>");
            // Online boost divisor: 3 with two players, 5 with three, else 10; NORMAL adds health
            // / divisor (30 becomes 40 with two players), and HARD adds one to the divisor first.
            int boostDivisor = 10;
            if (PhotonNetwork.playerList.Length == 2)
            {
				boostDivisor = 3;
            }
            else if (PhotonNetwork.playerList.Length == 3)
            {
                boostDivisor = 5;
            }
            if (gameManager.gameDifficulty == Difficulty.NORMAL)
            {
                health += health / boostDivisor;
            }
            else if (gameManager.gameDifficulty == Difficulty.HARD)
            {
                boostDivisor++;
                health += health / boostDivisor;
            }
        }

        // difficulty - does not effect any positive arbitrary boosts
        switch (gameManager.gameDifficulty)
        {
            // Difficulty 1 removes a quarter of the heal (40 becomes 30), and 2 or 3 remove a
            // third; 0 changes nothing.
            case 0:
                break;
            case 1:
                health = health - (health / 4);
                break;
            case 2:
            case 3:
                health = health - (health / 3);
                break;
        }

        // stand
        if (player.character == 2 || player.healing == true)
        {
            // Character 2, or the healing flag, adds a third: 30 becomes 40.
            health += (health / 3);
        }

        player.health += health;
        if (Debug.isDebugBuild)
        {
            Debug.Log("<color=green>Healed player by:</color> " + health);
        }
        if (player.health > player.maxHealth)
        {
            player.health = player.maxHealth;
        }
        // Bots do not publish health.
        if (!isBot)
        {
            SetPlayerProperty("Health", player.health);
        }
        return true;
    }

    // a taking damage arbitrary
    [PunRPC]
    public void TakeDamage(int damage, bool poison = false)
    {
        // Applies damage on the owning client only, scaled by difficulty, character trait,
        // resistance perks and the offline-normal halving. It may also poison, then plays the hit
        // sound and handles death. Dead players ignore further damage.
        if (!photonView.isMine)
        {
            return;
        }
        if (player.health <= 0)
        {
            return;
        }
        // Character 5 is never poisoned by hits.
        if (gameManager.gameCharacter == 5) // elena bonus
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Elena CANNOT be poisoned!");
            }
            poison = false;
        }

        // game difficulty
        switch (gameManager.gameDifficulty)
        {
            // Difficulty 1 adds a quarter (20 becomes 25), difficulty 2 adds half, and difficulty
            // 3 multiplies by 50.
            case 0:
                break;
            case 1:
                damage += (damage / 4);
                break;
            case 2:
                damage += (damage / 2);
                break;
            case 3:
                damage *= 50;
                break;
            default:
                break;
        }

        // traits
        switch (gameManager.gameCharacter)
        {
            //Mason
            case 0:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Mason took this much less damage: " + (damage / 10));
                }
                // Character 0 takes a tenth less: 25 becomes 23.
                damage -= (damage / 10);
                break;
            //Alendra
            case 1:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Alendra took this much more damage: " + (damage / 10));
                }
                damage += (damage / 10);
                break;
            default:
                break;
        }

        // perks
        float damageResistanceBonus = 0f;
        // Resistance is summed from perks and traits and applied as a fraction of the damage,
        // truncated: 23 with 0.1 resistance loses 2.
        float poisonResistanceBonus = 0f;
        int[] equippedPerks = gameManager.xpSystem.playerStats.GetEquippedPerks(gameManager.gameCharacter);
        if (equippedPerks != null)
        {
            for (int i = 0; i < equippedPerks.Length; i++)
            {
                if (equippedPerks[i] == -1) continue;
                damageResistanceBonus += gameManager.xpSystem.perk[equippedPerks[i]].dmgRes;
                poisonResistanceBonus += gameManager.xpSystem.perk[equippedPerks[i]].poisonRes;
            }
        }
        damageResistanceBonus += gameManager.xpSystem.playerTraits.damageResistanceBonus[gameManager.gameCharacter];
        poisonResistanceBonus += gameManager.xpSystem.playerTraits.poisonResistanceBonus[gameManager.gameCharacter];
        if (damageResistanceBonus != 0)
        {
            damage -= (int)(damageResistanceBonus * damage);
        }

        // Offline easy game damage is halved
        if (PhotonNetwork.offlineMode && gameManager.gameDifficulty == Difficulty.NORMAL)
        {
            // Offline on NORMAL damage is halved after all other scaling: 21 becomes 10.
            damage /= 2;
        }

        // Resistances above 1 could make damage negative, so it is clamped at zero.
        if (damage < 0)
        {
            damage = 0;
        }
        if (Debug.isDebugBuild)
        {
            Debug.Log("Player :: TakeDamage() - Player takes: " + damage + " Game Difficulty: " + gameManager.gameDifficulty);
        }
        player.health -= damage;

        // Knockback
        if (hitReaction != null)
        {
            // The knockback reaction plays on every client with a fixed strength of 300.
            photonView.RPC("RequestHitReaction", PhotonTargets.All, false, 300f);
        }

        // Update network stats
        if (!isBot)
        {
            SetPlayerProperty("Health", player.health);
        }

        if (poison)
        {
            // Poison chance in parts per thousand: the base 200 succeeds on 201 of 1000 rolls, and
            // 0.25 resistance lowers the threshold to 150.
            int chancer = UnityEngine.Random.Range(0, 1000);
            int poisonthreshold = 200 - (int)(poisonResistanceBonus * 200f);
            if (poisonthreshold < 0)
            {
                poisonthreshold = 0;
            }
            if (chancer <= poisonthreshold)
            {
                if (gameManager.gameCharacter != 5 && !isBot) // kass can't be poisoned cause current poison code sucks from a networking standpoint
                {
                    player.poisoned = true;
                    SetPlayerProperty("Poison", 1);
                }
                else
                {
                    Debug.Log("Kass cannot be poisoned!");
                }
            }
        }

        // The hit sound plays on every client even for zero damage.
        photonView.RPC("PlaySound", PhotonTargets.All, new object[] { (int)SOUND.FOOTSTEPS });
        if (player.health <= 0)
        {
            // Death is handled by the main player itself, or by the master client for bots.
            if (player.mainPlayer || (isBot && PhotonNetwork.isMasterClient))
            {
                if (!isBot)
                {
                    if (gameManager.GetSteamStats() != null)
                    {
                        gameManager.GetSteamStats().IncrementStat((int)Stat.TOTAL_DEATHS, 1, true);
                    }
                    // A dead human first drops their inventory, then enters the game-over view and
                    // is killed through CharacterHealth.
                    DropPlayerInventory();
                }

                // game over
                if (!isBot)
                {
                    gameManager.EnterGameOverView();
                    GetComponent<CharacterHealth>().Damage(9999f, Vector3.zero, transform.forward * 200f, 0f, gameObject, gameObject, false);
                }
                else
                {
                    if (botDefeatOnDeath)
                    {
                        gameManager.EnterBotGameOverView();
                    }
                    // A dead bot can end the game when flagged, and is then destroyed over the
                    // network.
                    PhotonNetwork.Destroy(gameObject);
                }
            }
            return;
        }

        // Exit this function
        if (smallBloodPersonalTimeout <= 0f)
        {
            smallBloodPersonalTimeout = 1.5f;
        }
        // An open inventory screen is refreshed to show the new state.
        if (!isBot && inventoryController.inUse)
        {
            inventoryController.SyncInventoryView();
        }
    }

    /// <summary>
    /// Runs on every client; does nothing when no hit reaction component is attached.
    /// </summary>
    [PunRPC]
    public void RequestHitReaction(bool forwards, float damage)
    {
        if (hitReaction != null)
        {
            hitReaction.RequestHitReaction(forwards, damage);
        }
    }

    [PunRPC]
    public void NotifyDeath()
    {
        Debug.Log("Notified of player death");
        // Forces the Opsive death on this copy with an overwhelming damage value.
        GetComponent<CharacterHealth>().Damage(9999f, Vector3.zero, transform.forward * 200f, 0f, gameObject, gameObject, false);
    }

    /// <summary>
    /// Drops the owner's inventory on death, reading the slots back from their own Photon
    /// properties. Weapons, ammo and healing fall at the body with their counts; other items go,
    /// one each, to the first other living player found, or to the body if none. Every dropped slot
    /// is cleared locally and over the network.
    /// </summary>
    public void DropPlayerInventory()
    {
        if (!photonView.isMine)
        {
            return;
        }
        ExitGames.Client.Photon.Hashtable saved = photonView.owner.customProperties; // get inventory to drop at target location
        Vector3 target = transform.position;

        // see which player is still active for dropping the items
        int targetID = photonView.owner.ID;
        // The first other player whose published health is above zero receives the puzzle items.
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].ID == photonView.owner.ID)
            {
                continue; // skip us
            }
            ExitGames.Client.Photon.Hashtable tableLocal = PhotonNetwork.playerList[i].customProperties;
            int healthLocal = (int)tableLocal["Health"];
            if (healthLocal > 0)
            {
                // we found an active player, we can chose this player
                targetID = PhotonNetwork.playerList[i].ID;
                break;
            }
        }
        string targetName = string.Empty;
        // Finds that player's character in the scene; if none matches, target stays at this
        // player's own position.
        Player[] players = UnityEngine.Object.FindObjectsOfType(typeof(Player)) as Player[];
        if (players != null)
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].photonView.owner.ID == targetID)
                {
                    target = players[i].gameObject.transform.position;
                    targetName = players[i].photonView.owner.name;
                }
            }
        }

        // Checks slot keys 0 through 8; slots whose keys were never published are skipped.
        for (int i = 0; i <= 8; i++)
        {
            string nameKey = "Slot" + i.ToString() + "Name";
            string countKey = "Slot" + i.ToString() + "Count";
            if (saved.ContainsKey(nameKey) && saved.ContainsKey(countKey))
            {
                int item = (int)saved[nameKey];
                int amount = (int)saved[countKey];
                if (item == 0)
                {
                    continue;
                }
                string localItemPickup = gameManager.ItemToPrefab(item);
                if (localItemPickup == string.Empty)
                {
                    continue;
                }
                // Only items outside the weapon, ammo and healing groups are moved to the other
                // player, and always as a count of 1.
                if (IsWeapon(item) || IsAmmo(item) || IsHealing(item))
                {
                    InstantiateScenePrefab(localItemPickup, transform.position, amount);
                }
                else
                {
                    // Only puzzle items drop at the desired location 
                    InstantiateScenePrefab(localItemPickup, target, 1);
                }
                player.inventory.items[i] = new InventoryItem(0, 0);
                SetPlayerProperty("Slot" + i.ToString() + "Name", 0);
                SetPlayerProperty("Slot" + i.ToString() + "Count", 0);
            }
        }

        // Log puzzle item drop event
        if (!PhotonNetwork.offlineMode && targetName != string.Empty)
        {
            // Online, the event log names the player the puzzle items moved to.
            gameManager.PostEventLog("<color=yellow>" + PhotonNetwork.player.name + "</color>'s " +
                                     "<color=orange>puzzle item(s)</color> have dropped at <color=yellow>"
                                     + targetName + "</color>'s location. The <color=orange>rest of their " +
                                     "equipment</color> is on their corpse.", true);
        }
    }

    public bool IsWeapon(int item)
    {
        if (item == 17 || item == 29 || item == 30 || item == 1 ||
            item == 28 || item == 31 || item == 32 || item == 8 ||
            item == 34 || item == 15 || item == 35 || item == 36 ||
            item == 37 || item == 11)
        {
            return true;
        }
        return false;
    }

    public bool IsMeleeWeapon(int item)
    {
        // Melee could be a separate "weapon" class, but it might be easier coding these into one another (due to chance hit algorithm)
        if (item == 17 || item == 29 || item == 30)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ammo ids match the ammo types ReloadWeapon consumes.
    /// </summary>
    public bool IsAmmo(int item)
    {
        if (item == 2 || item == 9 || item == 38 || item == 16 || item == 12)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ids treated as healing items when dropping inventory.
    /// </summary>
    public bool IsHealing(int item)
    {
        if (item == 3 || item == 4 || item == 5 ||
            item == 6 || item == 7 || item == 10)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the master client spawns scene objects; any other client forwards the same call to the
    /// master.
    /// </summary>
    [PunRPC]
    public void InstantiateScenePrefab(string prefabName, Vector3 pos, int count)
    {
        if (PhotonNetwork.isMasterClient)
        {
            gameManager.InstantiateScenePrefab(prefabName, pos, count);
        }
        else
        {
            photonView.RPC("InstantiateScenePrefab", PhotonTargets.MasterClient, prefabName, pos, count);
        }
    }

    /// <summary>
    /// Chooses the weapon to show for a sprite state and applies it locally and on other clients; a
    /// state equal to the current one is skipped unless overrideAnyway is set.
    /// </summary>
    void SetLocalPlayerSprite(int state, bool overrideAnyway = false)
    {
        if (player.inventory.multiplayerState == state && !overrideAnyway)
        {
            return;
        }
        int character = player.character;
        int weapon = -1;
        // Walking, running and idle carry no weapon, so weapon stays -1.
        if (state != SpriteState.WALKING && state != SpriteState.RUNNING && state != SpriteState.IDLE)
        {
            if (isBot)
            {
                if (botWeapon != null && botWeapon.name != 0)
                {
                    weapon = botWeapon.name;
                }
                else
                {
                    weapon = 1; // default to the handgun
                }
            }
            else if (player.inventory.equippedItem != -1)
            {
                // The equipped slot's item id is shown; equippedItem must be -1 or a valid slot.
                weapon = player.inventory.items[player.inventory.equippedItem].name;
            }
            else if (state == SpriteState.AIMING || state == SpriteState.FIRING)
            {
                // With nothing equipped, aiming and firing show the bare-hand pose.
                weapon = 33; // "Bare" hands (can't aim though)
            }
        }
        // Applied locally first, then on other clients, so every copy shows the same pose.
        SetPlayerSprite(character, weapon, state);
        photonView.RPC("SetPlayerSprite", PhotonTargets.Others, character, weapon, state);
    }

    [PunRPC]
    void SetPlayerSprite(int character, int weapon, int state)
    {
        // rely on networking because other players will use the same local player for playeranimationswapper
        if (weapon == player.inventory.multiplayerWeapon && state != SpriteState.WALKING && 
            state != SpriteState.RUNNING && state != SpriteState.IDLE)
        {
            // Aiming or firing with the same weapon as last time changes nothing, and the stored
            // state is left as it was.
            return;
        }
        player.inventory.multiplayerState = state;
        player.inventory.multiplayerWeapon = weapon;

        // if the player is running or walking, skip the rest of the conditional
        if (state == SpriteState.WALKING)
        {
            // Walking and running show their animated objects and skip the weapon sprite lookup.
            playerWalkObject.SetActive(true);
            playerRunObject.SetActive(false);
            playerSpriteObject.SetActive(false);
            return; // skip rest of function
        }
        else if (state == SpriteState.RUNNING)
        {
            playerRunObject.SetActive(true);
            playerWalkObject.SetActive(false);
            playerSpriteObject.SetActive(false);
            return; // skip rest of function
        }
        else
        {
            playerSpriteObject.SetActive(true);
            playerWalkObject.SetActive(false);
            playerRunObject.SetActive(false);
            // Bare hands
            if (weapon == 33)
            {
                // Bare hands use the punch sprite; unknown weapon ids fall back to the idle
                // sprite.
                playerSpriteRenderer.sprite = playerPunchSprite;
            }
            else
            {
                // aiming or firing
                switch (weapon)
                {
                    // Melee (knife)
                    case 17:
                        playerSpriteRenderer.sprite = playerKnifeSprite;
                        break;
                    // Melee (hatchet)
                    case 29:
                        playerSpriteRenderer.sprite = playerAxeSprite;
                        break;
                    // Melee (pickaxe)
                    case 30:
                        playerSpriteRenderer.sprite = playerPickSprite;
                        break;
                    // Firearms (handguns-grade)
                    case 28:
                    case 31:
                    case 32:
                    case 1:
                        playerSpriteRenderer.sprite = playerHandgunSprite;
                        break;
                    // Firearms (magnum-grade)
                    case 11:
                        playerSpriteRenderer.sprite = playerMagnumSprite;
                        break;
                    // Firearms (shotgun-grade)
                    case 34:
                    case 8:
                        playerSpriteRenderer.sprite = playerShotgunSprite;
                        break;
                    // Firearms (assault-grade)
                    case 35:
                    case 15:
                        playerSpriteRenderer.sprite = playerARSprite;
                        break;
                    // Fire grenades
                    case 36:
                    case 37:
                        playerSpriteRenderer.sprite = playerGrenadeSprite;
                        break;
                    default:
                        playerSpriteRenderer.sprite = playerIdleSprite;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only the owner may destroy a networked object, so other clients ignore this call.
    /// </summary>
    [PunRPC]
    void DestroyMe()
    {
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    [PunRPC]
    public void UpdatePlayerName(string name, bool sendNetwork = false)
    {
        player.name = name;
    }

    /// <summary>
    /// Coroutine started in Start: on the owning client it checks a 1-unit sphere every 0.8 s and
    /// switches on the map icon of every nearby item, running for the object's lifetime. On other
    /// clients it ends at once.
    /// </summary>
    public IEnumerator scanForDanger()
    {
        if (photonView.isMine)
        {
            while (true)
            {
                float scanInterval = 0.8f;
                int layerMask = 1 << LayerMask.NameToLayer("Objects");
                Collider[] hits = Physics.OverlapSphere(this.transform.position, 1.0f, layerMask, QueryTriggerInteraction.Collide);
                if (hits != null && hits.Length > 0)
                {
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].gameObject.tag == "Item")
                        {
                            if (hits[i].gameObject.GetComponent<DMM.DMMapIcon>())
                            {
                                if (hits[i].gameObject.GetComponent<DMM.DMMapIcon>().enabled == false)
                                {
                                    hits[i].gameObject.GetComponent<DMM.DMMapIcon>().enabled = true;
                                }
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(scanInterval);
            }
        }
    }

    // Update force physics (not used online)
    public void ApplyForce(Vector3 force)
    {
        // Adds force to trueForce scaled by 5000 for the main player only; BotFixedUpdate is where
        // trueForce is applied and cleared.
        if (player.mainPlayer)
        {
            trueForce += force * 100f * 50f;
        }
    }

    /// <summary>
    /// Network version of ApplyForce with the same scale and main-player restriction.
    /// </summary>
    [PunRPC]
    void ApplyForceNetwork(Vector3 force)
    {
        if (!player.mainPlayer)
        {
            return;
        }
        trueForce += force * 100f * 50f;
    }

    /// <summary>
    /// Places the blood effect locally; callers send this to every client.
    /// </summary>
    [PunRPC]
    public void SpawnBloodStrike(Vector3 position)
    {
        gameManager.InstantiatePrefabLocal("BloodStrike", position, Quaternion.identity);
    }

    /// <summary>
    /// Places the poison effect locally; MainPlayerUpdate sends it to every client.
    /// </summary>
    [PunRPC]
    public void SpawnPoisonStrike(Vector3 position)
    {
        gameManager.InstantiatePrefabLocal("PoisonStrike", position, Quaternion.identity);
    }

    /// <summary>
    /// Adds a colour-cycling LightTransition to the flashlight for the chosen cosmetic; type picks
    /// a special mode for some names. Each call adds another component rather than replacing an
    /// earlier one.
    /// </summary>
    [PunRPC]
    public void SetFlashlightCos(string name)
    {
        Debug.Log("SetFlashlightCos: " + name);
        LightTransition lt = null;
        if (name == "Red")
        {
            Debug.Log("<color=red>Setting flashlight to red</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { Color.red };
        }
        else if (name == "Blue")
        {
            Debug.Log("<color=red>Setting flashlight to blue</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { Color.cyan };
        }
        else if (name == "Green")
        {
            Debug.Log("<color=red>Setting flashlight to green</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { Color.green };
        }
        else if (name == "Yellow")
        {
            Debug.Log("<color=red>Setting flashlight to yellow</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { Color.yellow };
        }
        else if (name == "Rainbow")
        {
            Debug.Log("<color=red>Setting flashlight to Rainbow</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.magenta };
        }
        else if (name == "Vital Signs")
        {
            Debug.Log("<color=red>Setting laser to vital signs</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { new Color32(255, 32, 240, 190), new Color32(255, 0, 0, 190), new Color32(255, 162, 0, 190), 
                                       new Color32(255, 255, 0, 190), new Color32(0, 255, 0, 190) };
            lt.type = 1;
        }
        else if (name == "Danger Close")
        {
            Debug.Log("<color=red>Setting laser to danger close</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { Color.red, Color.white };
            lt.type = 2;
        }
        else if (name == "Treasure Hunter")
        {
            Debug.Log("<color=red>Setting laser to treasure hunter</color>");
            lt = flashLight.gameObject.AddComponent<LightTransition>();
            lt.LerpTab = new Color[] { Color.yellow, Color.white };
            lt.type = 3;
        }
        // Records the owning player's id on the transition.
        lt.photonOwner = photonView.owner.ID;
    }

    /// <summary>
    /// Adds the chosen sprite effect to all three sprite objects so idle, walking and running all
    /// show it; unknown names add nothing.
    /// </summary>
    [PunRPC]
    public void SetSkinCos(string name)
    {
        Debug.Log("SetSkinCos: " + name);
        if (name == "Rainbow")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_PlasmaRainbow>();
            playerRunObject.AddComponent<_2dxFX_AL_PlasmaRainbow>();
            playerWalkObject.AddComponent<_2dxFX_AL_PlasmaRainbow>();
        }
        else if (name == "Fire")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_Fire>();
            playerRunObject.AddComponent<_2dxFX_AL_Fire>();
            playerWalkObject.AddComponent<_2dxFX_AL_Fire>();
        }
        else if (name == "Lightning")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_Lightning>();
            playerRunObject.AddComponent<_2dxFX_AL_Lightning>();
            playerWalkObject.AddComponent<_2dxFX_AL_Lightning>();
        }
        else if (name == "Gold")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_GoldFX>();
            playerRunObject.AddComponent<_2dxFX_AL_GoldFX>();
            playerWalkObject.AddComponent<_2dxFX_AL_GoldFX>();
        }
        else if (name == "Ice")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_Frozen>();
            playerRunObject.AddComponent<_2dxFX_AL_Frozen>();
            playerWalkObject.AddComponent<_2dxFX_AL_Frozen>();
        }
        else if (name == "Bounce")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_JellyAutoMove>();
            playerRunObject.AddComponent<_2dxFX_AL_JellyAutoMove>();
            playerWalkObject.AddComponent<_2dxFX_AL_JellyAutoMove>();
        }
        else if (name == "Invis")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_PlasmaShield>();
            playerRunObject.AddComponent<_2dxFX_AL_PlasmaShield>();
            playerWalkObject.AddComponent<_2dxFX_AL_PlasmaShield>();
        }
        else if (name == "Hologram")
        {
            playerSpriteObject.AddComponent<_2dxFX_AL_Hologram3>();
            playerRunObject.AddComponent<_2dxFX_AL_Hologram3>();
            playerWalkObject.AddComponent<_2dxFX_AL_Hologram3>();
        }
    }

    /// <summary>
    /// Adds matching colour transitions to the laser dot and line for the chosen cosmetic, tagging
    /// both with the owner's id.
    /// </summary>
    [PunRPC]
    public void SetLaserCos(string name)
    {
        Debug.Log("SetLaserCos: " + name);
        SpriteTransition st = null;
        LineTransition lt = null;
        if (name == "Red")
        {
            Debug.Log("<color=red>Setting laser to red</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { Color.red };
            lt.LerpTab = new Color[] { Color.red };
        }
        else if (name == "Blue")
        {
            Debug.Log("<color=red>Setting laser to blue</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { Color.cyan };
            lt.LerpTab = new Color[] { Color.cyan };
        }
        else if (name == "Green")
        {
            Debug.Log("<color=red>Setting laser to green</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { Color.green };
            lt.LerpTab = new Color[] { Color.green };
        }
        else if (name == "Yellow")
        {
            Debug.Log("<color=red>Setting laser to yellow</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { Color.yellow };
            lt.LerpTab = new Color[] { Color.yellow };
        }
        else if (name == "Rainbow")
        {
            Debug.Log("<color=red>Setting laser to rainbow</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.magenta };
            lt.LerpTab = new Color[] { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.magenta };
        }
        else if (name == "Vital Signs")
        {
            Debug.Log("<color=red>Setting laser to vital signs</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { new Color32(255, 32, 240, 190), new Color32(255, 0, 0, 190), new Color32(255, 162, 0, 190),
                                       new Color32(255, 255, 0, 190), new Color32(0, 255, 0, 190) };
            lt.LerpTab = new Color[] { new Color32(255, 32, 240, 190), new Color32(255, 0, 0, 190), new Color32(255, 162, 0, 190),
                                       new Color32(255, 255, 0, 190), new Color32(0, 255, 0, 190) };
            st.type = 1;
            lt.type = 1;
        }
        else if (name == "Danger Close")
        {
            Debug.Log("<color=red>Setting laser to danger close</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { Color.red, Color.white };
            lt.LerpTab = new Color[] { Color.red, Color.white };
            st.type = 2;
            lt.type = 2;
        }
        else if (name == "Treasure Hunter")
        {
            Debug.Log("<color=red>Setting laser to treasure hunter</color>");
            st = aimDot.AddComponent<SpriteTransition>();
            lt = aimLine.gameObject.AddComponent<LineTransition>();
            st.LerpTab = new Color[] { Color.yellow, Color.white };
            lt.LerpTab = new Color[] { Color.yellow, Color.white };
            st.type = 3;
            lt.type = 3;
        }
        st.photonOwner = photonView.owner.ID;
        lt.photonOwner = photonView.owner.ID;
    }

    /*
	 * Hashtable - Network Implementation
	 */
    public void SetRoomProperty<T>(string key, T value)
    {
        // Publishes one room property; Photon merges it into the existing room properties and
        // shares it with every client.
        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable() { { key, value } };
        PhotonNetwork.room.SetCustomProperties(customProp);
    }

    /// <summary>
    /// Returns default(T) for a missing key; a stored value of another type makes the cast throw.
    /// </summary>
    public T GetRoomProperty<T>(string key)
    {
        if (!PhotonNetwork.room.customProperties.ContainsKey(key))
        {
            return default(T);
        }
        return (T)PhotonNetwork.room.customProperties[key];
    }

    /// <summary>
    /// Sets local player's property in network.
    /// </summary>
    public void SetPlayerProperty<T>(string key, T value)
    {
        // Publishes one key for the local Photon player, merged into their existing properties and
        // shared with the other clients.
        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable() { { key, value } };
        PhotonNetwork.player.SetCustomProperties(customProp);
    }

    /// <summary>
    /// Publishes many keys in one update, as SyncPlayerInfo does.
    /// </summary>
    public void SetPlayerProperty(ExitGames.Client.Photon.Hashtable table)
    {
        PhotonNetwork.player.SetCustomProperties(table);
    }

    /// <summary>
    /// Same lookup rules as GetRoomProperty, but on the local player's properties.
    /// </summary>
    public T GetPlayerProperty<T>(string key)
    {
        if (!PhotonNetwork.player.customProperties.ContainsKey(key))
        {
            return default(T);
        }
        return (T)PhotonNetwork.player.customProperties[key];
    }

    // ==========================
    /* Sprite state */
    // ==========================
    public class SpriteState
    {
         /// <summary>
         /// Values stored in multiplayerState and passed to SetPlayerSprite.
         /// </summary>
         public const int IDLE = 0;            // player and zombie
         public const int AIMING = 1;          // player only
         public const int FIRING = 2;          // player and zombie
         public const int RUNNING = 3;         // player only
         public const int WALKING = 4;         // player only
    }

    public class PAS // SPRITE ANIMATION STATES
    {
        /// <summary>
        /// Animation codes grouped in fours per weapon family, in the order attack, idle, run,
        /// walk.
        /// </summary>
        public const int AR_ATTACK = 00;
        public const int AR_IDLE = 01;
        public const int AR_RUN = 02;
        public const int AR_WALK = 03;
        public const int GRENADE_ATTACK = 04;
        public const int GRENADE_IDLE = 05;
        public const int GRENADE_RUN = 06;
        public const int GRENADE_WALK = 07;
        public const int HANDGUN_ATTACK = 08;
        public const int HANDGUN_IDLE = 09;
        public const int HANDGUN_RUN = 10;
        public const int HANDGUN_WALK = 11;
        public const int KNIFE_ATTACK = 12;
        public const int KNIFE_IDLE = 13;
        public const int KNIFE_RUN = 14;
        public const int KNIFE_WALK = 15;
        public const int MAGNUM_ATTACK = 16;
        public const int MAGNUM_IDLE = 17;
        public const int MAGNUM_RUN = 18;
        public const int MAGNUM_WALK = 19;
        public const int SHOTGUN_ATTACK = 20;
        public const int SHOTGUN_IDLE = 21;
        public const int SHOTGUN_RUN = 22;
        public const int SHOTGUN_WALK = 23;
    }

}
