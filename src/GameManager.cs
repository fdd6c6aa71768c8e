using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DMM;
using BehaviorDesigner.Runtime;    // Allows us to access behavior tree variables.
using Opsive.ThirdPersonController;
using M3D;
using UnityEngine.EventSystems;
using Steamworks;
using Rewired;
using UnityEngine.AI;
using DigitalRuby.WeatherMaker;

// Main class and core functionality of in-game environment.
// It controls gameflow, level setup, scene transitions, loading screen, player information, messages, etc.
// This class is used by all scenes within the game. Scenes like the Main Menu will ignore much of the core functionality.
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// lastSelect is restored whenever the event system loses its selection, so gamepad focus does
    /// not drop to nothing.
    /// </summary>
    [HideInInspector] public GameObject lastSelect = null;
    private SteamStatsAndAchievements steamStats;
    private SteamInventoryService steamInventory;

    private float vibrateTimer = 0f;                    // How long until controller should stop vibrating.
    /// <summary>
    /// Inventory has 8 slots; the disconnect handler reads slot keys 0 through 8.
    /// </summary>
    public static int maxInventory = 8;                 // Number of inventory slots.

    [Header("Required Setup Items")]
    public PhotonView photonView;                       // Reference to the current PhotonView component.
    public OB3DXPSystem xpSystem;                       // Reference to the XP System for this game.
    #pragma warning disable 0414
    /// <summary>
    /// Set to get through one disconnect without leaving the level. It also stops
    /// OnMasterClientSwitched from ending the game during setup.
    /// </summary>
    public bool reconnectOnDisconnect;
    /// <summary>
    /// Set by sceneLoaded for build indices 24 to 42. First-time setup never starts without it.
    /// </summary>
    private bool levelWasLoaded = false;
    #pragma warning restore 0414
    [HideInInspector] public int gameDifficulty;        // Stores difficulty from lobby.
    [HideInInspector] public int gameScenario;          // Stores current scenario from lobby.
    [HideInInspector] public int gameCharacter;         // Stores character information from lobby.
    public GameObject playerPrefab;                     // All player characters are here.
    public GameObject playerFlashlightPrefab;           // Reference to the flashlight prefab.
    public GameObject playerMuzzleflashPrefab;          // Reference to the muzzle flash prefab.
    public GameObject zombiePrefab;                     // Reference to the zombie prefab.
    public Text objectiveText;                          // Reference to the on-screen objective.
    public GameObject blockadeBar;                      // Reference to the on-screen blockade bar's container.
    public ProgressBar.ProgressBarBehaviour blockadeBarActual;     // Reference to the on-screen blockade bar itself.
    public OB3DUpdateTextAndFadeOut blockadeUpdateText;     // Reference to the on-screen blockade bar text.
    public Material lightMaterial;                      // Material used for lamppost lamp.
    public InventoryController inventoryController;     // Reference to the inventory controller script.
    public NoteController noteController;               // Reference to the note controller script.
    public LockController lockController;               // Reference to the lock controller script.
    public IngameOptionsController ingameOptionsController;     // Reference to the in-game options controller script.
    public OptionsController optionsController;         // Reference to the options controller script.
    public ControlsController controlsController;       // Reference to the controls controller script.
    public GameOverController gameOverController;       // Reference to the game over controller script.
    public VictoryController victoryController;         // Reference to the victory state controller script.
    public ChatboxController chatBoxController;         // Reference to the chatbox system script.
    private GameObject eventLog;                        // Reference to the event log system.
    public InspectionController inspectionController;   // Reference to the inspection controller script.
    public MapController mapController;                 // Reference to the map controller script.
    [HideInInspector] public Player curPlayer;          // Reference to the current player.
    private Player[] players;                           // All of the players the current client knows.
    private Zombie[] zombies;                           // All of the zombies the current client knows.
    private Item[] items;                               // All of the items the current client knows.
    private AudioSource audioSource;                    // Audio source component reference.
    public AudioClip clickSFX;                          // Clip for a click sound effect.
    public AudioClip notifySFX;                         // Clip for a notification sound effect.
    public AudioClip heartbeatSFX;                      // Clip for a character heartbeat sound effect.
    public AudioClip waveStartSFX;                      // Clip for a wave start sound effect.
    public AudioClip waveEndSFX;                        // Clip for a wave end sound effect.
    public MonsterMusic monsterMusic;                   // Reference to the monster music control script.
    [HideInInspector] public string gameLevel = string.Empty;   // Stores level information from lobby.
    [HideInInspector] public string gameTileLevel = string.Empty;   // Stores time of day level information from lobby.

    public Sprite transparentSprite;                    // An empty, transparent sprite. Used for empty inventory slots.
    public Sprite crosshairSprite;                      // Reference to the crosshair.
    public Sprite inputFieldBackground;                 // Background used for input fields.
    public Sprite handgunSprite;                        // Sprite for handgun.
    public Sprite magazineSprite;                       // Sprite for magazines.
    public Sprite aidSpraySprite;                       // Sprite for aid spray.
    public Sprite greenHerbSprite;                      // Sprite for green herb.
    public Sprite redHerbSprite;                        // Sprite for red herb.
    public Sprite blueHerbSprite;                       // Sprite for blue herb.
    public Sprite purpleHerbSprite;                     // Sprite for purple herb.
    public Sprite goldHerbSprite;                       // Sprite for gold herb.
    public Sprite shotgunSprite;                        // Sprite for shotgun.
    public Sprite shotgunShellsSprite;                  // Sprite for shotgun shells.
    public Sprite magnumSprite;                         // Sprite for magnum.
    public Sprite magnumRoundsSprite;                   // Sprite for magnum rounds.
    public Sprite silverKeySprite;                      // Sprite for silver key.
    public Sprite goldKeySprite;                        // Sprite for gold key.
    public Sprite assaultRifleSprite;                   // Sprite for assault rifle.
    public Sprite assaultRifleRoundsSprite;             // Sprite for assault rifle rounds.
    public Sprite knifeSprite;                          // Sprite for knife.
    public Sprite keycardPlainSprite;                   // Sprite for plain keycard.
    public Sprite keycardRedSprite;                     // Sprite for red keycard.
    public Sprite keycardBlueSprite;                    // Sprite for blue keycard.
    public Sprite keycardYellowSprite;                  // Sprite for yellow keycard.
    public Sprite keycardOrangeSprite;                  // Sprite for orange keycard.
    public Sprite crankSprite;                          // Sprite for crank.
    public Sprite floppySprite;                         // Sprite for floppy.
    public Sprite cdSprite;                             // Sprite for CD.
    public Sprite c4Sprite;                             // Sprite for C4.
    public Sprite detonatorSprite;                      // Sprite for Detonator.
    public Sprite pistolSprite;                         // Sprite for Pistol (HP Handgun).
    public Sprite axeSprite;                            // Sprite for Axe (Fire Axe).
    public Sprite pickSprite;                           // Sprite for Pick (Ice Pick).
    public Sprite pistolBSprite;                        // Spirte for Pistol B (Valery).
    public Sprite pistolCSprite;                        // Sprite for Pistol C (Kauf).
    public Sprite shotgunBSprite;                       // Sprite for Shotgun B (Old Shotgun);
    public Sprite assaultRifleBSprite;                  // Sprite for Assault Rifle B (DMR).
    public Sprite grenadeAmmoSprite;                    // Sprite for Grenade Ammo.
    public Sprite grenadeLauncherASprite;               // Sprite for Grenade Launcher A.
    public Sprite grenadeLauncherBSprite;               // Sprite for Grenade Launcher B.

    /// <summary>
    /// Setup runs in three stages: this client spawned, then every player reports "ok", then
    /// firstTimeSetupDone.
    /// </summary>
    private bool beginAllContentLoaded = false;         // Whether this client has spawned all of its level content.
    private bool beginAllPlayersHaveLoaded = false;     // Whether every player in the room has finished loading.
    /// <summary>
    /// Menu-type scenes set this in Start so Update skips setup.
    /// </summary>
    public bool firstTimeSetupDone = false;             // Whether the level setup has fully completed.
    public Rewired.Player rwPlayer;                     // Reference to the rewired player controls.
    /// <summary>
    /// amIHost is read once in Start and is not updated when the host changes.
    /// </summary>
    private bool amIHost = false;                       // Checks if this game client is set as the game host.
    /// <summary>
    /// This stops a second disconnect from being handled in the same scene.
    /// </summary>
    private bool disconnectedFromPhotonAlreadyCalled = false;   // Prevents handling a disconnect more than once.
    public UITextFader middleAlert;                     // Reference to the middle alert text fader for when new objective details are given.
    private UITextFader middleAlertTiny;                // Reference to the middle alert small text fader for when new objective details are given.
    private UITextFader playerLocationEnterText;        // Reference to the player location at the entry point.
    public Sprite monsterMapIcon;                       // Reference to the monster map icon.
    public Shader dissolveShader;                       // Reference to the dissolve shader.
    public WeatherMakerDayNightCycleScript wm;          // Reference to the day/night cycle script.
    public OB3DEnemyCull enemyCull;                     // Reference to the enemy culling script.
    public ScaleCanvas scaleCanvas;                     // Reference to the canvas scaling script.
    private Text finishLoadingText;                     // Reference to the finish loading text.

    /// <summary>
    /// True while zombies are frozen by IsPaused.
    /// </summary>
    [HideInInspector] public bool wasPaused;
    /// <summary>
    /// -1 until a level is first recorded, and no level-up is announced while it is -1.
    /// </summary>
    public int lastLevelNoted = -1;                     // The most recent experience level shown to the player.

    // Get the Steam stats and achievements script.
    public SteamStatsAndAchievements GetSteamStats()
    {
        return steamStats;
    }

    // Get the Steam inventory service script.
    public SteamInventoryService GetSteamInventory()
    {
        return steamInventory;
    }

    // IMPORTANT: Logic run on this class's opening that will affect its behavior.
    void Awake()
    {
        // Unloads unused resources from the scene.
        Resources.UnloadUnusedAssets();

        // Bind to needed delegates.
        SceneManager.sceneLoaded += sceneLoaded;
        SceneManager.sceneUnloaded += sceneUnloaded;

        // Get rewired player references.
        if (ReInput.players != null)
        {
            // Player 0 is the only Rewired player used for input and vibration.
            rwPlayer = ReInput.players.GetPlayer(0);
        }

        // Get script component references from the scene.
        xpSystem = FindObjectOfType<OB3DXPSystem>();
        enemyCull = FindObjectOfType<OB3DEnemyCull>();
        scaleCanvas = FindObjectOfType<ScaleCanvas>();
        wm = FindObjectOfType<WeatherMakerDayNightCycleScript>();

        // Apply the ambient audio setting to the day/night cycle's audio sources.
        if (wm != null)
        {
            // Ambient audio is on by default and is muted only when the saved value is not 1.
            bool ambientAudioOn = !PlayerPrefs.HasKey("ambientAudio.txt") || PlayerPrefs.GetInt("ambientAudio.txt") == 1;
            // Muting covers every AudioSource under the day/night object's parent, including
            // inactive ones. The day/night object must have a parent.
            AudioSource[] ambientSources = wm.transform.parent.GetComponentsInChildren<AudioSource>(true);
            if (ambientSources != null)
            {
                for (int i = 0; i < ambientSources.Length; ++i)
                {
                    if (ambientSources[i] != null)
                    {
                        ambientSources[i].mute = !ambientAudioOn;
                    }
                }
            }
        }

        // Find Steam components and set them up.
        GameObject steamCtrlObj = GameObject.Find("SteamStatsAndAchievements");
        if (steamCtrlObj != null)
        {
            steamStats = steamCtrlObj.GetComponent<SteamStatsAndAchievements>();
            Debug.Log("GameManager :: Awake() - Found the SteamStatsAndAchievements Script");
        }

        GameObject steamItemCtrlObj = GameObject.Find("SteamInventoryService");
        if (steamItemCtrlObj != null)
        {
            steamInventory = steamItemCtrlObj.GetComponent<SteamInventoryService>();
            Debug.Log("GameManager :: Awake() - Found the SteamInventoryService Script");
        }
    }

    // Use this for initialization
    void Start()
    {
        // Get the AudioSource component of this script's game object for playing sound effects.
        audioSource = gameObject.AddComponent<AudioSource>();

        // If this is not one of the lobbies...
        if (SceneManager.GetActiveScene().name == "MainMenu"
            || SceneManager.GetActiveScene().name == "GameSetup"
            || SceneManager.GetActiveScene().name == "Options"
            || SceneManager.GetActiveScene().name == "SinglePlayer"
            || SceneManager.GetActiveScene().name == "TitleScreen"
            || SceneManager.GetActiveScene().name == "Splash"
            || SceneManager.GetActiveScene().name == "Credits"
            || SceneManager.GetActiveScene().name == "Nightmares"
            || SceneManager.GetActiveScene().name == "ChooseSingle"
            || SceneManager.GetActiveScene().name == "Stats"
            || SceneManager.GetActiveScene().name.Contains("Story")
            || SceneManager.GetActiveScene().name == "ControllerRemap")
        {
            // Don't bother with anything below us - this is special setup.
            firstTimeSetupDone = true;
            if (Debug.isDebugBuild)
            {
                Debug.Log("At the end of GameManager Start()");
            }
            // Menu-type scenes stop here. The scene lookups below are left unset, so the in-level
            // handlers must never run in these scenes.
            return;
        }

        // Obtain the UI elements that display the location name.
        if (SceneManager.GetActiveScene().name == "Tutorial")
        {
            // GameObject.Find sees only active objects. Each listed level needs an active "Map
            // Location" with a Text component, or this throws. The same applies to the lookups
            // below.
            GameObject.Find("Map Location").GetComponent<Text>().text = "Tutorial";
        }
        else if (SceneManager.GetActiveScene().name == "Outbreak")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "Kraus Shipping";
        }
        else if (SceneManager.GetActiveScene().name == "Chasmal")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "Highlands";
        }
        else if (SceneManager.GetActiveScene().name == "Miasma")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "Old Asylum";
        }
        else if (SceneManager.GetActiveScene().name == "Enkindle")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "避难所";
        }
        else if (SceneManager.GetActiveScene().name == "Lab")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "办公室";
        }
        else if (SceneManager.GetActiveScene().name == "Lyceum")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "森林";
        }
        else if (SceneManager.GetActiveScene().name == "Sunken")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "断电区";
        }
        else if (SceneManager.GetActiveScene().name == "Torrid")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "传染病";
        }
        else if (SceneManager.GetActiveScene().name == "Inferno")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "地堡";
        }
        else if (SceneManager.GetActiveScene().name == "Depths")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "倒计时";
        }
        else if (SceneManager.GetActiveScene().name == "Garage")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "转瞬即逝";
        }
        else if (SceneManager.GetActiveScene().name == "Triage")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "疯人院";
        }
        else if (SceneManager.GetActiveScene().name == "Captive")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "城区";
        }
        else if (SceneManager.GetActiveScene().name == "Care")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "城市";
        }
        else if (SceneManager.GetActiveScene().name == "Clear")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "猎杀";
        }
        else if (SceneManager.GetActiveScene().name == "Prison1")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "Solitary";
        }
        else if (SceneManager.GetActiveScene().name == "Prison2")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "Prison";
        }
        else if (SceneManager.GetActiveScene().name == "Prison3")
        {
            GameObject.Find("Map Location").GetComponent<Text>().text = "Fear";
        }

        // Get references to script components.
        mapController = FindObjectOfType<MapController>();

        // Make sure the map is turned off at the start of the level.
        if (DMMap.instance != null)
        {
            // The map starts hidden. Every Enter*View also hides it directly.
            DMMap.instance.gameObject.SetActive(false);
        }

        // Obtain the north status component.
        middleAlert = GameObject.Find("PlayerMiddleAlertText").GetComponent<UITextFader>();

        // Obtain the north status tiny component.
        middleAlertTiny = GameObject.Find("PlayerMiddleAlertTextTiny").GetComponent<UITextFader>();

        // Obtain the player entry location text component.
        playerLocationEnterText = GameObject.Find("PlayerLocationEnterText").GetComponent<UITextFader>();

        // Obtain the player objective text component.
        objectiveText = GameObject.Find("PlayerObjectiveText").GetComponent<Text>();

        // Obtain the blockade toxicity bar's container.
        blockadeBar = GameObject.Find("BlockadeBar");

        // Obtain the blockade toxicity bar component itself.
        blockadeBarActual = GameObject.Find("ProgressBarLabelInside").GetComponent<ProgressBar.ProgressBarBehaviour>();

        // Obtain the blockade toxicity text component.
        blockadeUpdateText = GameObject.Find("PlayerToxicText").GetComponent<OB3DUpdateTextAndFadeOut>();

        // Find the finish loading text.
        finishLoadingText = GameObject.Find("Finish Loading Text").GetComponent<Text>();

        // Check if we are the host.
        if (PhotonNetwork.inRoom)
        {
            // IsMasterClient method of a Photon lobby checks if we are the current host.
            amIHost = PhotonNetwork.isMasterClient;
        }
    }

    // Update blockade bar based on the amount of XP gotten.
    public void EarnedXP(int xp, bool force = false)
    {
        // Zero or negative XP is ignored unless forced. Forcing with 0 redraws the bar without
        // showing any "+XP" or level-up text.
        if (xp <= 0 && !force)
        {
            return;
        }

        // Get min xp for current level.
        int min;

        // Get max xp for current level.
        int max = 0;

        // Get current player level based on their XP.
        int level = xpSystem.GetLevel(gameCharacter, out min, out max);

        // Check for level up.
        bool notifyLevelUp = false;
        // -1 means no level has been recorded yet, so the first call after load never announces a
        // level-up. InitializeGame records the current level before its forced call for the same
        // reason.
        if (lastLevelNoted != -1 && lastLevelNoted != level)
        {
            notifyLevelUp = true;
        }

        // Save most recent level we're at.
        lastLevelNoted = level;

        // If maxed out...
        if (level == 25)
        {
            // Don't show the XP bar.
            blockadeBar.SetActive(false);
            // Level 25 is treated as the cap. The bar is hidden and nothing after this runs, so
            // reaching 25 shows no level-up text. Below the cap, the bar value is (XP − level min)
            // / (level max − level min) × 100. For example, 1,250 XP in a 1,000–1,500 band gives
            // 50.
            return;
        }

        // Get current xp.
        int curXP = xpSystem.GetXP(gameCharacter) - min;

        // Get cur xp max.
        int curXPMax = max - min;

        // Adjust xp bar's width via full width * level progress.
        blockadeBarActual.Value = (((float)curXP / (float)curXPMax) * 100);

        // If earned more than 0 xp...
        if (xp > 0)
        {
            // If leveled up...
            if (notifyLevelUp)
            {
                // Update xp text.
                blockadeUpdateText.Refresh("Level up! You've reached level " + level.ToString() + "!");

                // Play level up sound.
                PlayWaveEndSound();
            }
            else
            {
                // Update xp text.
                blockadeUpdateText.Refresh("+" + xp.ToString() + " XP!");
            }
        }
    }

    // Display load text.
    public void DisplayLoadText(string text)
    {
    }

    // Update is called once per frame
    void Update()
    {
        // There needs to always be a selection in the event system.
        // If the event system has nothing to interact with at all...
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            // Set it to the last selection the system had (or default).
            EventSystem.current.SetSelectedGameObject(lastSelect);
        }
        else
        {
            // Record the last selection for posterity.
            lastSelect = EventSystem.current.currentSelectedGameObject;
        }

        // FIRST TIME SETUP FOR IN-GAME CONTENT.
        // If initialize hasn't been fully triggered, which is to spawn all content...
        if (!firstTimeSetupDone && levelWasLoaded)
        {
            // Resume players' ability to see game messages.
            if (!PhotonNetwork.isMessageQueueRunning)
            {
                // The queue is paused before a restart loads a new scene, so that messages for the
                // old scene are not run in the new one. It is resumed here once the level has
                // loaded. InitializeGame refuses to run online while the queue is paused.
                PhotonNetwork.isMessageQueueRunning = true;
            }

            // If the client is able to interact with the network...
            if (PhotonNetwork.isMessageQueueRunning)
            {
                // ...and all of the content has not been loaded and instantianted...
                if (!beginAllContentLoaded)
                {
                    // Make sure only the master client begins.
                    // If the server host... OR if we're not the server host and the room's has been marked as allowing players to begin this level...
                    if (PhotonNetwork.isMasterClient || (!PhotonNetwork.isMasterClient && PhotonNetwork.inRoom && GetRoomProperty<int>("bg") == 1))
                    {
                        // Clients never set up on their own. Only the master client enters
                        // InitializeGame right away. Every other client waits for the room
                        // property "bg" to read 1, and the master sets that only at the end of its
                        // own InitializeGame. By then its difficulty culling and random removal
                        // have already been sent with PhotonNetwork.Destroy. InitializeGame sets
                        // beginAllContentLoaded at its end, so it is entered once per load unless
                        // it returns early.
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("Entering initializegame");
                        }
                        // Setup the scenario!
                        InitializeGame();
                    }
                }
            }
        }

        // If this level setup was called...
        if (beginAllContentLoaded && !beginAllPlayersHaveLoaded && !firstTimeSetupDone)
        {
            // Scene always is finish loading when offline. No need to loop.
            if (PhotonNetwork.offlineMode)
            {
                // Offline there is nobody else to wait for, so setup completes as soon as this
                // client's content is in.
                beginAllPlayersHaveLoaded = true;
                firstTimeSetupDone = true;
            }
            else
            {
                // Then for each of the players available...
                for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
                {
                    // If a valid load message was not received...
                    if (!PhotonNetwork.playerList[i].customProperties.ContainsKey("ok") || (PhotonNetwork.playerList[i].customProperties.ContainsKey("ok") && (int)PhotonNetwork.playerList[i].customProperties["ok"] != 1))
                    {
                        // Don't continue until all valid load messages have been received (or the player's left the game).
                        return;
                    }
                }

                // Update the state of all players finishing loading once done.
                beginAllPlayersHaveLoaded = true;
                // This line is reached only when every entry in the player list has "ok" equal to
                // 1. A missing key or any other value returns from the whole of Update, so input,
                // the vibration timer and the Steam heartbeat all pause while waiting. A player
                // who leaves drops out of the player list and stops blocking the wait.
                firstTimeSetupDone = true;
            }
        }

        // If the initial scene setup has committed, continue normal game update logic.
        // Otherwise the Update method should wait.
        if (!firstTimeSetupDone)
        {
            // Until setup is done, nothing below runs: no vibration stop, no Steam heartbeat and
            // no key handling.
            return;
        }

        // If the vibrate timer is greater than zero...
        if (vibrateTimer > 0)
        {
            // Reduce time left by delta time every frame.
            vibrateTimer -= Time.deltaTime;

            // If the vibrate timer has finished...
            if (vibrateTimer <= 0)
            {
                // For each of the gamepads...
                // N.B., Gamepads as opposed to joysticks only support vibration, so a gamepad may not be a strict joystick controller.
                foreach (Rewired.Joystick joy in rwPlayer.controllers.Joysticks)
                {
                    // If the gamepad is valid and actually supports vibration...
                    if (!joy.supportsVibration)
                    {
                        // Pads without vibration are skipped both here and in VibrateController,
                        // so the stop reaches the same pads the start did.
                        continue;
                    }

                    // Stop vibrating the gamepad.
                    joy.StopVibration();
                }
            }
        }

        // Only proceed if we're connected to the Steam client. (Also the game is generally set to verify Steam in order to play.)
        if (SteamManager.Initialized)
        {
            // Called every frame while in these levels. Whether a drop results is decided by the
            // Steam client. Tutorial is not in the list and never sends it.
            if (SceneManager.GetActiveScene().name == "Outbreak" ||
                SceneManager.GetActiveScene().name == "Chasmal" ||
                SceneManager.GetActiveScene().name == "Enkindle" ||
                SceneManager.GetActiveScene().name == "Captive" ||
                SceneManager.GetActiveScene().name == "Care" ||
                SceneManager.GetActiveScene().name == "Clear" ||
                SceneManager.GetActiveScene().name == "Prison1" ||
                SceneManager.GetActiveScene().name == "Prison2" ||
                SceneManager.GetActiveScene().name == "Prison3" ||
                SceneManager.GetActiveScene().name == "Lab" ||
                SceneManager.GetActiveScene().name == "Lyceum" ||
                SceneManager.GetActiveScene().name == "Sunken" ||
                SceneManager.GetActiveScene().name == "Torrid" ||
                SceneManager.GetActiveScene().name == "Inferno" ||
                SceneManager.GetActiveScene().name == "Depths" ||
                SceneManager.GetActiveScene().name == "Garage" ||
                SceneManager.GetActiveScene().name == "Triage" ||
                SceneManager.GetActiveScene().name == "Miasma")
            {
                // Try to award items hourly.
                SteamInventory.SendItemDropHeartbeat();
            }
        }

        // GLOBAL KEYBIND OPTIONS

        // If we are in an actual level...
        if (SceneManager.GetActiveScene().name != "MainMenu"
            && SceneManager.GetActiveScene().name != "GameSetup"
            && SceneManager.GetActiveScene().name != "Options"
            && SceneManager.GetActiveScene().name != "SinglePlayer"
            && SceneManager.GetActiveScene().name != "TitleScreen"
            && SceneManager.GetActiveScene().name != "Splash"
            && SceneManager.GetActiveScene().name != "Credits"
            && SceneManager.GetActiveScene().name != "Nightmares"
            && SceneManager.GetActiveScene().name != "ChooseSingle"
            && SceneManager.GetActiveScene().name != "Stats"
            && !SceneManager.GetActiveScene().name.Contains("Story")
            && SceneManager.GetActiveScene().name != "ControllerRemap")
        {
            // If key pressed to open level map... AND...
            if (rwPlayer.GetButtonDown("Map"))
            {
                // ...If the chat box field is not currently focused...
                if (chatBoxController == null || (chatBoxController != null && !chatBoxController.chatField.isFocused))
                {
                    // ...If the inventory is not in use...
                    if (!controlsController.inUse && !ingameOptionsController.inUse && !inventoryController.inUse && !lockController.inUse && !noteController.inUse && !optionsController.inUse && !victoryController.inUse)
                    {
                        // ...If the player does not have their action blocked or the map is open...
                        if (!curPlayer.player.blockPlayerAction || mapController.IsMapEnabled())
                        {
                            // Hmm, can't use map rigth away.
                            if (curPlayer.useCooldown <= 0)
                            {
                                // If the map component is active in the game...
                                if (DMMap.instance.gameObject.GetActive())
                                {
                                    // Disable the player map.
                                    mapController.DisableMap();
                                }
                                else
                                {
                                    // Show the player map.
                                    mapController.EnableMap();
                                }
                            }
                        }
                    }
                }
            }
        }

        // These flags last one frame only. Options blocks every later handler in the same frame,
        // and Inventory blocks Cancel, Lobby and Escape. The order of the handlers below sets
        // which of several buttons pressed together wins.
        bool blockInteraction = false;      // When true, ignores a keypress (but one was pressed anyway).
        // Lobby sets this so that Escape, pressed in the same frame, does not close the in-game
        // options Lobby just opened.
        bool blockOptions = false;  // When true, ignores if the options key button was pressed.

        // If pressed the option to enter chat mode AND...
        if (rwPlayer.GetButtonDown("Chat") && PhotonNetwork.inRoom)
        {
            // ...If we are not in the main menu...
            if (SceneManager.GetActiveScene().name != "MainMenu"
                && SceneManager.GetActiveScene().name != "GameSetup"
                && SceneManager.GetActiveScene().name != "Options"
                && SceneManager.GetActiveScene().name != "SinglePlayer"
                && SceneManager.GetActiveScene().name != "TitleScreen"
                && SceneManager.GetActiveScene().name != "Splash"
                && SceneManager.GetActiveScene().name != "Credits"
                && SceneManager.GetActiveScene().name != "ChooseSingle"
                && SceneManager.GetActiveScene().name != "Nightmares"
                && SceneManager.GetActiveScene().name != "Stats"
                && !SceneManager.GetActiveScene().name.Contains("Story")
                && SceneManager.GetActiveScene().name != "ControllerRemap")
            {
                // ...If the chat box controller in question is valid AND...
                if (chatBoxController != null && chatBoxController.chatInput.GetActive() && chatBoxController.chatField != null)
                {
                    // ...And it is not focused EXPLICITLY... (i.e., due to us closing a WebView with the Cancel button... this fixes the issue)
                    if (!chatBoxController.chatField.isFocused)
                    {
                        // Select the chat box.
                        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(chatBoxController.chatInput);
                    }
                }
            }
        }

        // If pressed the option to bring up the in-game options menu AND...
        if (rwPlayer.GetButtonDown("Options"))
        {
            // ...If we are not in the main menu and the map is not open...
            if (SceneManager.GetActiveScene().name != "MainMenu"
                && SceneManager.GetActiveScene().name != "GameSetup"
                && SceneManager.GetActiveScene().name != "Options"
                && SceneManager.GetActiveScene().name != "SinglePlayer"
                && SceneManager.GetActiveScene().name != "TitleScreen"
                && SceneManager.GetActiveScene().name != "Splash"
                && SceneManager.GetActiveScene().name != "Credits"
                && SceneManager.GetActiveScene().name != "ChooseSingle"
                && SceneManager.GetActiveScene().name != "Nightmares"
                && SceneManager.GetActiveScene().name != "Stats"
                && !SceneManager.GetActiveScene().name.Contains("Story")
                && SceneManager.GetActiveScene().name != "ControllerRemap"
                && !mapController.IsMapEnabled())
            {
                // ...And the user does not have an interactable dropdown open...
                if (AreDropdownsOpen())
                {
                    // Ignore keypress.
                    return;
                }

                // ...If the player is using the chatbox...
                if (chatBoxController != null && chatBoxController.inUse)
                {
                    // Close chatbox and its respective logic.
                    chatBoxController.inUse = false;

                    // If the victory controller is in use...
                    if (victoryController.inUse)
                    {
                        // Set the selection def target if it's not already selecting something.
                        if (victoryController.scores && !EventSystem.current.alreadySelecting)
                        {
                            // Unlike Cancel, Lobby and Escape, closing the chat here does not
                            // return. The press goes on to EnterOptionsView below, and
                            // blockPlayerAction is not reset.
                            EventSystem.current.SetSelectedGameObject(victoryController.scores);
                        }
                    }
                    else if (!EventSystem.current.alreadySelecting)
                    {
                        // Reset the representation of the selected object.
                        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);

                        // Reset the last selected object, too.
                        lastSelect = null;
                    }
                }
                else if (inventoryController.inUse)
                {
                    // Only the first open view in this chain is closed. EnterOptionsView then
                    // returns early if any of those views still reports inUse.
                    inventoryController.ExitButton();
                }
                else if (noteController.inUse)
                {
                    noteController.ExitButton();
                }
                else if (lockController.inUse)
                {
                    lockController.ExitButton();
                }
                else if (ingameOptionsController.inUse)
                {
                    ingameOptionsController.ExitButton();
                }

                // Block the options toggle action.
                blockOptions = true;

                // Block any other keypresses after this one.
                blockInteraction = true;

                // Enter the options menu.
                EnterOptionsView();
            }
        }

        // If the player pressed the inventory button AND...
        if (!blockInteraction && (rwPlayer.GetButtonDown("Inventory")))
        {
            // ...If the player is not in the main menu or otherwise...
            if (SceneManager.GetActiveScene().name != "MainMenu"
                && SceneManager.GetActiveScene().name != "GameSetup"
                && SceneManager.GetActiveScene().name != "Options"
                && SceneManager.GetActiveScene().name != "SinglePlayer"
                && SceneManager.GetActiveScene().name != "TitleScreen"
                && SceneManager.GetActiveScene().name != "Splash"
                && SceneManager.GetActiveScene().name != "Credits"
                && SceneManager.GetActiveScene().name != "ChooseSingle"
                && SceneManager.GetActiveScene().name != "Nightmares"
                && SceneManager.GetActiveScene().name != "Stats"
                && !SceneManager.GetActiveScene().name.Contains("Story")
                && SceneManager.GetActiveScene().name != "ControllerRemap"
                && !mapController.IsMapEnabled())
            {
                // If we are not using a chatbox, noteController, and /or lock...
                if (!(chatBoxController != null && chatBoxController.inUse) && !inventoryController.inUse && !noteController.inUse && !lockController.inUse && !controlsController.inUse && !optionsController.inUse && !ingameOptionsController.inUse && !curPlayer.aiming)
                {
                    // Block any other keypresses after this one.
                    blockInteraction = true;
                    // blockInteraction is set before the inventory opens, so a Cancel in the same
                    // frame cannot close it again. The inventory is refused while the player is
                    // aiming.
                    EnterInventoryView();
                }
            }
        }

        // If the player pressed the "cancel" button...
        if (!blockInteraction && (rwPlayer.GetButtonDown("Cancel")))
        {
            // If we are not in the main menu...
            if (SceneManager.GetActiveScene().name != "MainMenu"
                && SceneManager.GetActiveScene().name != "GameSetup"
                && SceneManager.GetActiveScene().name != "Options"
                && SceneManager.GetActiveScene().name != "SinglePlayer"
                && SceneManager.GetActiveScene().name != "TitleScreen"
                && SceneManager.GetActiveScene().name != "Splash"
                && SceneManager.GetActiveScene().name != "Credits"
                && SceneManager.GetActiveScene().name != "ChooseSingle"
                && SceneManager.GetActiveScene().name != "Nightmares"
                && SceneManager.GetActiveScene().name != "Stats"
                && !SceneManager.GetActiveScene().name.Contains("Story")
                && SceneManager.GetActiveScene().name != "ControllerRemap")
            {
                // If we are not in a dropdown menu...
                if (AreDropdownsOpen())
                {
                    // Ignore keypress.
                    return;
                }

                // With the chat open, Cancel only closes the chat. It returns from Update, so the
                // map and the views below stay as they are and Lobby and Escape are skipped this
                // frame.
                if (chatBoxController != null && chatBoxController.inUse)
                {
                    // Close chatbox and its respective logic.
                    chatBoxController.inUse = false;

                    // Reset the local player's ability to act.
                    if(curPlayer != null)
                        curPlayer.player.blockPlayerAction = false;

                    // If the victory controller is in use...
                    if (victoryController.inUse)
                    {
                        // Set the selection def target if it's not already selecting something.
                        if (victoryController.scores && !EventSystem.current.alreadySelecting)
                        {
                            EventSystem.current.SetSelectedGameObject(victoryController.scores);
                        }
                    }
                    else if (!EventSystem.current.alreadySelecting)
                    {
                        // Reset the representation of the selected object.
                        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);

                        // Reset the last selected object, too.
                        lastSelect = null;
                    }

                    return;
                }

                // If the map is open, then exit map.
                if (mapController.IsMapEnabled())
                {
                    // One view is closed per press, in this order: map, inventory, note, lock,
                    // options, in-game options.
                    mapController.DisableMap();
                }
                else if (inventoryController.inUse)
                {
                    // In inventory mode 2, Cancel calls NoChoice instead of closing the inventory.
                    // Escape below always closes it.
                    if (inventoryController.mode == 2)
                    {
                        inventoryController.NoChoice();
                    }
                    else
                    {
                        inventoryController.ExitButton();
                    }
                }
                else if (noteController.inUse)
                {
                    noteController.ExitButton();
                }
                else if (lockController.inUse)
                {
                    lockController.ExitButton();
                }
                else if (optionsController.inUse)
                {
                    optionsController.ExitButton();

                    // Make sure the victory screen function buttons are available.
                    if (victoryController.inUse && victoryController.scores && !EventSystem.current.alreadySelecting)
                    {
                        // The victory screen's scores object gets focus again so a gamepad still
                        // has a target. Update's first block restores lastSelect only when nothing
                        // is selected at all.
                        EventSystem.current.SetSelectedGameObject(victoryController.scores);
                    }
                }
                else if (ingameOptionsController.inUse)
                {
                    ingameOptionsController.ExitButton();

                    // Make sure the victory screen function buttons are available.
                    if (victoryController.inUse && victoryController.scores && !EventSystem.current.alreadySelecting)
                    {
                        EventSystem.current.SetSelectedGameObject(victoryController.scores);
                    }
                }
            }
        }

        // If the player pressed the in-game option to exit to main menu AND...
        if (!blockInteraction && (rwPlayer.GetButtonDown("Lobby")))
        {
            // ...If we are not in the main menu...
            if (SceneManager.GetActiveScene().name != "MainMenu"
                && SceneManager.GetActiveScene().name != "GameSetup"
                && SceneManager.GetActiveScene().name != "Options"
                && SceneManager.GetActiveScene().name != "SinglePlayer"
                && SceneManager.GetActiveScene().name != "TitleScreen"
                && SceneManager.GetActiveScene().name != "Splash"
                && SceneManager.GetActiveScene().name != "Credits"
                && SceneManager.GetActiveScene().name != "ChooseSingle"
                && SceneManager.GetActiveScene().name != "Nightmares"
                && SceneManager.GetActiveScene().name != "Stats"
                && !SceneManager.GetActiveScene().name.Contains("Story")
                && SceneManager.GetActiveScene().name != "ControllerRemap"
                && !mapController.IsMapEnabled())
            {
                // If the chat box is open...
                if (chatBoxController != null && chatBoxController.inUse)
                {
                    // Close chatbox and its respective logic.
                    chatBoxController.inUse = false;

                    // Reset the local player's ability to act.
                    if (curPlayer != null)
                        curPlayer.player.blockPlayerAction = false;

                    // If the victory controller is in use...
                    if (victoryController.inUse)
                    {
                        // Set the selection def target if it's not already selecting something.
                        if (victoryController.scores && !EventSystem.current.alreadySelecting)
                        {
                            EventSystem.current.SetSelectedGameObject(victoryController.scores);
                        }
                    }
                    else if (!EventSystem.current.alreadySelecting)
                    {
                        // Reset the representation of the selected object.
                        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);

                        // Reset the last selected object, too.
                        lastSelect = null;
                    }

                    // With the chat open, Lobby only closes the chat. The in-game options open on
                    // a later press.
                    return;
                }
                else
                {
                    // If no UI is open...
                    if (!ingameOptionsController.inUse && !inventoryController.inUse && !noteController.inUse && !controlsController.inUse &&
                        !lockController.inUse && !optionsController.inUse)
                    {
                        // Block the escape keypress after this one.
                        blockOptions = true;

                        // Bring up the in-game options.
                        EnterIngameOptionsView();
                    }
                }
            }
        }

        // If the player pressed the in-game option to bring up the in-game option OR.....
        // If we are in the options menu and we pressed escape we are trying to exit the options menu OR...
        // If an error was previously displayed to the player...
        if ((!blockInteraction && !blockOptions && (rwPlayer.GetButtonDown("Escape"))))
        {
            // ...If we are not in the main menu...
            if (SceneManager.GetActiveScene().name != "MainMenu"
                && SceneManager.GetActiveScene().name != "GameSetup"
                && SceneManager.GetActiveScene().name != "Options"
                && SceneManager.GetActiveScene().name != "SinglePlayer"
                && SceneManager.GetActiveScene().name != "TitleScreen"
                && SceneManager.GetActiveScene().name != "Splash"
                && SceneManager.GetActiveScene().name != "Credits"
                && SceneManager.GetActiveScene().name != "ChooseSingle"
                && SceneManager.GetActiveScene().name != "Nightmares"
                && SceneManager.GetActiveScene().name != "Stats"
                && !SceneManager.GetActiveScene().name.Contains("Story")
                && SceneManager.GetActiveScene().name != "ControllerRemap")
            {
                // If we are not in a dropdown menu...
                if (AreDropdownsOpen())
                {
                    // Ignore keypress.
                    return;
                }

                // This follows the same chat rule as Cancel: close the chat, restore player action
                // and stop handling input this frame.
                if (chatBoxController != null && chatBoxController.inUse)
                {
                    // Close chatbox and its respective logic.
                    chatBoxController.inUse = false;

                    // Reset the local player's ability to act.
                    if (curPlayer != null)
                        curPlayer.player.blockPlayerAction = false;

                    // If the victory controller is in use...
                    if (victoryController.inUse)
                    {
                        // Set the selection def target if it's not already selecting something.
                        if (victoryController.scores && !EventSystem.current.alreadySelecting)
                        {
                            EventSystem.current.SetSelectedGameObject(victoryController.scores);
                        }
                    }
                    else if (!EventSystem.current.alreadySelecting)
                    {
                        // Reset the representation of the selected object.
                        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);

                        // Reset the last selected object, too.
                        lastSelect = null;
                    }

                    return;
                }

                // If we are currently NOT viewing another in-game ui...
                if (ingameOptionsController.inUse)
                {
                    // Escape checks in-game options before the map, which is the reverse of
                    // Cancel. With both open, Escape closes the options first.
                    ingameOptionsController.ExitButton();

                    // Make sure the victory screen function buttons are available.
                    if (victoryController.inUse && victoryController.scores && !EventSystem.current.alreadySelecting)
                    {
                        EventSystem.current.SetSelectedGameObject(victoryController.scores);
                    }
                }
                else if (mapController.IsMapEnabled())
                {
                    // If the map is open, then exit back to normal action.
                    mapController.DisableMap();
                }
                else if (inventoryController.inUse)
                {
                    inventoryController.ExitButton();
                }
                else if (noteController.inUse)
                {
                    noteController.ExitButton();
                }
                else if (lockController.inUse)
                {
                    lockController.ExitButton();
                }
                else if (optionsController.inUse)
                {
                    optionsController.ExitButton();

                    // Make sure the victory screen function buttons are available.
                    if (victoryController.inUse && victoryController.scores && !EventSystem.current.alreadySelecting)
                    {
                        EventSystem.current.SetSelectedGameObject(victoryController.scores);
                    }
                }
            }
        }
    }

    // Setups the game and its variables.
    private void InitializeGame()
    {
        // If this lobby already passed through this function, then leave. Otherwise continue.
        if (firstTimeSetupDone)
        {
            // The guard and the queue check make a repeated call harmless. Online setup never runs
            // while Photon is holding messages.
            return;
        }

        // Cancel if PhotonNetwork is currently syncing network events.
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.isMessageQueueRunning)
        {
            // This applies online only. Offline there is no queue to wait for.
            return;
        }

        Debug.Log("GameManager: InitializeGame()");

        // If Photon is online...
        if (PhotonNetwork.offlineMode || (PhotonNetwork.connected && PhotonNetwork.inRoom))
        {
            // Get current scenario from custom lobby properties.
            if (PhotonNetwork.offlineMode)
            {
                // Offline, scenario settings come from the local player's properties. Online, they
                // come from the room's, so every client uses the host's choice.
                gameScenario = GetPlayerProperty<int>("scn");
            }
            else
            {
                gameScenario = GetRoomProperty<int>("scn");
            }
            Debug.Log("GameManager: InitializeGame() - Game Scenario is: " + ScenarioName(gameScenario));

            // Get selected level/tile level from player properties.
            if (PhotonNetwork.offlineMode)
            {
                gameLevel = GetPlayerProperty<string>("Level");
            }
            else
            {
                gameLevel = GetRoomProperty<string>("Level");
            }
            Debug.Log("GameManager: InitializeGame() - Game Level is: " + gameLevel);

            if (PhotonNetwork.offlineMode)
            {
                gameTileLevel = GetPlayerProperty<string>("TileLevel");
            }
            else
            {
                gameTileLevel = GetRoomProperty<string>("TileLevel");
            }
            Debug.Log("GameManager: InitializeGame() - Game Tile Level is: " + gameTileLevel);

            // Get difficulty from custom lobby properties.
            if (PhotonNetwork.offlineMode)
            {
                gameDifficulty = GetPlayerProperty<int>("dif");
            }
            else
            {
                gameDifficulty = GetRoomProperty<int>("dif");
            }
            Debug.Log("GameManager: InitializeGame() - Game Difficulty is: " + DifficultyName(gameDifficulty));

            // Get character from custom player properties.
            gameCharacter = GetPlayerProperty<int>("chr");
            // Traits are calculated before SetUpCharacter runs, because SetUpCharacter reads
            // playerTraits.maxHealthBonus for this character.
            xpSystem.playerTraits.CalculateTraits(gameCharacter, xpSystem.GetLevel(gameCharacter), false);
            float div = 1;
            // Sunken divides ambient light by 10,000. The default of 0.15 becomes 0.000015 per
            // channel, which is practically black. The divisor does not apply to obIntensity.
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Sunken")
            {
                div = 10000;
            }

            if (PlayerPrefs.HasKey("brightness.txt"))
            {
                Debug.Log("GameManager: InitializeGame() - Loading brightness from file.");
                // Change level brightness.
                float value = PlayerPrefs.GetFloat("brightness.txt");
                RenderSettings.ambientLight = new Color(value / div, value / div, value / div);

                if (wm != null)
                {
                    // Intensity is ((0.03 + brightness) / 0.15) × 1.4. A brightness of 0.12 gives
                    // exactly the default of 1.4, and 0.15 gives 1.68.
                    wm.obIntensity = ((0.03f + value) / 0.15f) * 1.4f;
                }
            }
            else
            {
                Debug.Log("GameManager: InitializeGame() - No brightness setting found. Using default.");
                RenderSettings.ambientLight = new Color(0.15f / div, 0.15f / div, 0.15f / div);

                if (wm != null)
                {
                    wm.obIntensity = 1.4f;
                }
            }

            // Init the player's kills to zero at the start of the game.
            PhotonNetwork.player.SetScore(0);

            Debug.Log("GameManager: InitializeGame() - Game Character is: " + CharacterName(gameCharacter));
        }

        // Shaders are compiled here while the loading screen is up, not on first use during play.
        Shader.WarmupAllShaders();

        // Make lights on the asylum lesser in order to facilitate easier visibility. They're really REALLY COOL. Making everything like this would make it a total pain...
        if (SceneManager.GetActiveScene().name == "Miasma" ||
            SceneManager.GetActiveScene().name == "Garage" ||
            SceneManager.GetActiveScene().name == "Triage")
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("<color=red>ON ASYLUM - ADJUSTING LIGHTS!</color>");
            }
            Light[] artificialLights = FindObjectsOfType<Light>();
            if (artificialLights != null)
            {
                for (int i = 0; i < artificialLights.Length; ++i)
                {
                    if (artificialLights[i] != null && artificialLights[i].gameObject.name.Contains("Spotlight"))
                    {
                        // Lights whose name contains "Spotlight" are divided by 1.5 in these three
                        // scenes, so an intensity of 3 becomes 2. InitializeGame completes once
                        // per load, so the division is not repeated.
                        artificialLights[i].intensity /= 1.5f;
                    }
                }
            }
        }

        // Handle removing and randomizing item spawns and enemies if this client is host.
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("GameManager: InitializeGame() - Beginning difficulty-based item removal.");

            // Store the total amount of consumable items even after possible removal.
            List<int> consumablesRandom = new List<int>();

            // Store the total amount of enemies even after possible removal.
            List<int> enemiesRandom = new List<int>();

            // First remove items based on difficulty.
            Item[] items = FindObjectsOfType<Item>();
            // Weapons, ammo and healing items lose their map icon, so each of them must carry a
            // DMMapIcon component. The same hiding is repeated on non-master clients below,
            // because it is a local change.
            for (int i = 0; i < items.Length; i++)
            {
                // If this is a weapon, ammo, or healing item...
                if (inventoryController.IsWeapon(items[i].item) || inventoryController.IsAmmo(items[i].item) || inventoryController.IsHealing(items[i].item))
                {
                    // Don't show it on the map.
                    items[i].GetComponent<DMMapIcon>().enabled = false;
                }

                // Cull sections of the game in accordance to how many players are in the lobby.
                // This may be nonviable.
                // Multiplayer only...
                if (PhotonNetwork.room.playerCount < items[i].minPlayers)
                {
                    // Items with minPlayers above the room's player count are removed before any
                    // difficulty check. Offline, the room created by OfflineMode counts one
                    // player.
                    PhotonNetwork.Destroy(items[i].gameObject);
                }
                else if (items[i].difficulty != Difficulty.INVALID)
                {
                    // We can remove the item only if we're on a difficulty lower than this element...

                    // If trying to remove based on normal difficulty or less...
                    if (gameDifficulty < items[i].difficulty)
                    {
                        // An item with its own difficulty is removed when the game's difficulty
                        // value is lower than the item's value. Items with their own difficulty
                        // skip the per-code rules in the else branch below.
                        PhotonNetwork.Destroy(items[i].gameObject);
                    }
                    else
                    {
                        // We didn't destroy the item, so add it to the consumables list.
                        if (IsItemValidConsumable(items[i]))
                        {
                            // Only items that survive the difficulty rules enter the random pool,
                            // so the percentage below applies to what is left, not to the original
                            // count.
                            consumablesRandom.Add(i);
                        }
                    }
                }
                else
                {
                    // If scenario is set to easier...
                    if (gameDifficulty > Difficulty.NORMAL)
                    {
                        // Set up a creation flag.
                        bool remove = false;

                        // Prevent creating this element by default unless we're on hard or insanity mode.
                        if (gameDifficulty >= Difficulty.HARD)
                        {
                            // At HARD or above, codes 12 and 10 are removed outright. ItemToPrefab
                            // maps these codes to Magnum Rounds and Gold Potion.
                            switch (items[i].item.name)
                            {
                                case 12:
                                case 10:
                                    remove = true;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Spawns 25% less on hard and insanity mode, don't create on nightmare mode.
                        if (gameDifficulty == Difficulty.BIOHAZARD || gameDifficulty == Difficulty.NIGHTMARE)
                        {
                            // On BIOHAZARD and NIGHTMARE, codes 3, 5, 7, 29, 30 and 11 are removed
                            // as well, in addition to the HARD codes above.
                            switch (items[i].item.name)
                            {
                                case 3:
                                case 5:
                                case 7:
                                case 29:
                                case 30:
                                case 11:
                                    remove = true;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Removed items never reach IsItemValidConsumable, so they cannot also be
                        // counted in the random pool.
                        if (remove)
                        {
                            // Get rid of it per all of this.
                            PhotonNetwork.Destroy(items[i].gameObject);
                        }
                        else
                        {
                            // We didn't destroy the item, so add it to the consumables list.
                            if (IsItemValidConsumable(items[i]))
                            {
                                consumablesRandom.Add(i);
                            }
                        }
                    }
                    else
                    {
                        // We didn't destroy the item, so add it to the consumables list.
                        if (IsItemValidConsumable(items[i]))
                        {
                            consumablesRandom.Add(i);
                        }
                    }
                }
            }

            // Then remove zombies based on difficulty and some player count leniency.
            Zombie[] zombies = FindObjectsOfType<Zombie>();
            for (int i = 0; i < zombies.Length; i++)
            {
                // If the difficulty of this zombie is less than the minimum difficulty...
                if (zombies[i].difficulty != Difficulty.INVALID && gameDifficulty < zombies[i].difficulty)
                {
                    // Remove it as it's overkill.
                    PhotonNetwork.Destroy(zombies[i].gameObject);
                }
                else
                {
                    // This zombie won't be deleted, so store it in a list for possible removal.
                    if (!zombies[i].cullExempt && zombies[i].enemy.type != 1 && zombies[i].enemy.type != 2)
                    {
                        // Zombies with cullExempt set, or with enemy type 1 or 2, are never picked
                        // for random removal. The difficulty rule above still removes them.
                        enemiesRandom.Add(i);
                    }
                }
            }

            Door[] doors = FindObjectsOfType<Door>();
            for (int i = 0; i < doors.Length; ++i)
            {
                if (doors[i].difficulty != Difficulty.INVALID && gameDifficulty < doors[i].difficulty)
                {
                    PhotonNetwork.Destroy(doors[i].gameObject);
                }
            }

            Lock[] locks = FindObjectsOfType<Lock>();
            for (int i = 0; i < locks.Length; ++i)
            {
                if (locks[i].difficulty != Difficulty.INVALID && gameDifficulty < locks[i].difficulty)
                {
                    PhotonNetwork.Destroy(locks[i].gameObject);
                }
            }

            Interest[] interests = FindObjectsOfType<Interest>();
            for (int i = 0; i < interests.Length; ++i)
            {
                if (interests[i].difficulty != Difficulty.INVALID && gameDifficulty < interests[i].difficulty)
                {
                    PhotonNetwork.Destroy(interests[i].gameObject);
                }
            }

            // Then remove notes based on difficulty and some player count leniency.
            Note[] notes = FindObjectsOfType<Note>();
            for (int i = 0; i < notes.Length; i++)
            {
                // If the difficulty of this note is less than the minimum difficulty...
                if (notes[i].difficulty != Difficulty.INVALID && gameDifficulty < notes[i].difficulty)
                {
                    // Remove it as it's overkill.
                    PhotonNetwork.Destroy(notes[i].gameObject);
                }
            }

            Debug.Log("GameManager: InitializeGame() - Beginning random removal of items and enemies");

            // Then randomize the count of enemies and item spawns so the players never know what's coming.
            int playerCount = 1;
            // Each player beyond the first lowers both removal percentages by 5 points. The result
            // is (players − 1) × 0.05, so 2 players give 0.05 and 4 players give 0.15. Offline, or
            // alone in a room, it stays 0.
            float playerReduction = 0;

            // If current connection is recorded...
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                if (PhotonNetwork.playerList.Length > 1)
                {
                    Debug.Log("<color=yellow>We're online. Getting list of players as " + PhotonNetwork.playerList.Length);

                    // Find out how many players there are.
                    playerCount = PhotonNetwork.playerList.Length;

                    // The more players there are, the less area spawn we remove.
                    playerReduction = (playerCount - 1) * 0.05f;

                    Debug.Log("Change is: " + playerReduction.ToString());
                }
            }

            // Get only the number of consumables on this level, as opposed to the default of 1.
            int count = 1;

            // Instantiate randomizer class to pick numbers from consumables list without repeating.
            System.Random randomizer = new System.Random();
            // Consumables are removed at 20% on NORMAL, 30% on HARD and 40% on BIOHAZARD or
            // NIGHTMARE, each less playerReduction. The result is truncated toward zero: 40
            // consumables on HARD with 4 players gives 40 × 0.15 = 6, and 9 on NORMAL alone gives
            // 1.8, so 1. A difficulty matching none of the branches keeps the starting count of 1.
            if (consumablesRandom != null && consumablesRandom.Count > 0)
            {
                // Then based on different difficulty settings...
                if (gameDifficulty == Difficulty.NORMAL)
                {
                    // Remove 20% of spawn entries.
                    count = (int)(consumablesRandom.Count * (0.2f - playerReduction));
                }
                else if (gameDifficulty == Difficulty.HARD)
                {
                    // Remove 30% of spawn entries.
                    count = (int)(consumablesRandom.Count * (0.3f - playerReduction));
                }
                else if (gameDifficulty == Difficulty.BIOHAZARD || gameDifficulty == Difficulty.NIGHTMARE)
                {
                    // Remove 40% of spawn entries.
                    count = (int)(consumablesRandom.Count * (0.4f - playerReduction));
                }

                // Normalize the value.
                if (count < 0)
                {
                    // A negative count comes from playerReduction exceeding the percentage, for
                    // example 6 players on NORMAL (0.2 − 0.25). The count is clamped to 0 so Take
                    // receives no negative count.
                    count = 0;
                }

                // Enumerable.Range yields each index once, so Take(count) picks distinct entries
                // and no item is destroyed twice. consumablesRandom holds indices into the local
                // items array. That array is never resized, so the indices stay valid even though
                // earlier entries were destroyed.
                Debug.Log("GameManager: InitializeGame() - Total amount of consumables: " + consumablesRandom.Count);
                Debug.Log("GameManager: InitializeGame() - Removing Items Amount: " + count);

                // Generate randomly sorted set of numbers from items list.
                int[] randomConsumables = Enumerable.Range(0, consumablesRandom.Count)                // Indices into the consumables list...
                                          .OrderBy(t => randomizer.Next(0, consumablesRandom.Count - 1))  // is sorted randomly using random lib object....
                                          .Take(count)                                          // and we take the top X in this count.
                                          .ToArray();                                           // Fill into count-named array.

                // For each number...
                for (int i = 0; i < randomConsumables.Length; ++i)
                {
                    // If this isn't null...
                    if (items[consumablesRandom[randomConsumables[i]]].gameObject != null)
                    {
                        // Remove the item referenced in random consumables list.
                        PhotonNetwork.Destroy(items[consumablesRandom[randomConsumables[i]]].gameObject);
                    }
                }
            }

            // Get only the number of enemies on this level, as opposed to the default of 1.
            count = 1;

            // Then based on different difficulty settings...
            if (gameDifficulty == Difficulty.NORMAL)
            {
                // Remove 25% of spawn entries.
                count = (int)(enemiesRandom.Count * (0.25f - playerReduction));
            }
            else if (gameDifficulty == Difficulty.HARD)
            {
                // Remove 20% of spawn entries.
                count = (int)(enemiesRandom.Count * (0.2f - playerReduction));
            }
            else if (gameDifficulty == Difficulty.BIOHAZARD || gameDifficulty == Difficulty.NIGHTMARE)
            {
                // Remove 0% of spawn entries since some enemies are exempt from removal.
                count = 0;
            }

            // Normalize the value.
            if (count < 0)
            {
                count = 0;
            }

            Debug.Log("GameManager: InitializeGame() - Total amount of enemies: " + enemiesRandom.Count);
            Debug.Log("GameManager: InitializeGame() - Removing Enemies Amount: " + count);

            // Enemies use different rates from consumables: 25% on NORMAL, 20% on HARD and none on
            // BIOHAZARD or NIGHTMARE, each less playerReduction. For example, 30 eligible enemies
            // on NORMAL with 2 players gives 30 × 0.20 = 6. The count > 0 test skips the shuffle
            // when nothing is to be removed.
            if (enemiesRandom != null && enemiesRandom.Count > 0 && count > 0)
            {
                // Generate randomly sorted set of numbers from items list.
                randomizer = new System.Random();
                int[] randomEnemies = Enumerable.Range(0, enemiesRandom.Count)                        // Indices into the enemies list...
                                          .OrderBy(t => randomizer.Next(0, enemiesRandom.Count - 1))  // is sorted randomly using random lib object....
                                          .Take(count)                                          // and we take the top X in this count.
                                          .ToArray();                                           // Fill into count-named array.

                // For each number...
                for (int i = 0; i < randomEnemies.Length; ++i)
                {
                    // If this isn't null...
                    if (zombies[enemiesRandom[randomEnemies[i]]].gameObject != null)
                    {
                        // Remove the item referenced in random consumables list.
                        PhotonNetwork.Destroy(zombies[enemiesRandom[randomEnemies[i]]].gameObject);
                    }
                }
            }
        }
        else
        {
            // If we're an offline player (but all of these actions should have occurred in single player by the master client.)

            // Go through all items in the scene and deactivate the ability to see minimap icon of things we're not supposed to see.
            Item[] items = FindObjectsOfType<Item>();
            // Non-master clients only hide map icons. Every removal is made by the master with
            // PhotonNetwork.Destroy and reaches the other clients through the network.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    continue;
                }

                // If this is a weapon, ammo, or healing item...
                if (inventoryController.IsWeapon(items[i].item) || inventoryController.IsAmmo(items[i].item) || inventoryController.IsHealing(items[i].item))
                {
                    // Don't show it on the map.
                    items[i].GetComponent<DMMapIcon>().enabled = false;
                }
            }
        }

        Debug.Log("GameManager: InitializeGame() - Handling Spawn Point Selection");

        // Determine where local player should be spawned.
        GameObject[] spawns = GameObject.FindGameObjectsWithTag("Spawn");

        // Check that spawns are valid. If they are not...
        if (spawns == null || spawns.Length == 0)
        {
            // With no "Spawn"-tagged objects the game cannot start. beginAllContentLoaded stays
            // false and the client is sent back to the menu.
            Debug.Log("GameManager: InitializeGame() - There were no spawn points. We cannot start the game. Returning to main menu.");
            ReturnToMainMenu();
            return;
        }

        // Stores where we should spawn.
        GameObject spawnPosition = spawns[0];

        // If we got a valid spawn number back...
        int spawnNum = GetRoomProperty<int>(PhotonNetwork.player.ID.ToString() + "SP");
        // The host stores each player's spawn index in the room property "<actor ID>SP", for
        // example "3SP" for actor 3. A missing key reads as 0, and an out-of-range value keeps
        // spawns[0].
        if (spawnNum >= 0 && spawnNum < spawns.Length)
        {
            Debug.Log("GameManager: InitializeGame() - Spawning at: " + spawnNum);
            // We'll spawn there instead.
            spawnPosition = spawns[spawnNum];
        }

        Debug.Log("GameManager: InitializeGame() - Spawning player prefab");

        // Instantiate the player at appropriate spot.
        GameObject player = null;
        // gameCharacter comes from the "chr" player property. SetUpCharacter reads "chr" again
        // through the Player component, so both must agree.
        if (gameCharacter == 0)      // Alendra
        {
            player = PhotonNetwork.Instantiate("Alendra3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }
        else if (gameCharacter == 1) // Mason
        {
            player = PhotonNetwork.Instantiate("Mason3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }
        else if (gameCharacter == 2) // Quies
        {
            player = PhotonNetwork.Instantiate("Quies3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }
        else if (gameCharacter == 3) // Ethan
        {
            player = PhotonNetwork.Instantiate("Ethan3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }
        else if (gameCharacter == 4) // Stan
        {
            player = PhotonNetwork.Instantiate("Stan3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }
        else if (gameCharacter == 5) // Kass
        {
            player = PhotonNetwork.Instantiate("Kass3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }
        else if (gameCharacter == 6) // Nora
        {
            player = PhotonNetwork.Instantiate("Alendra3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }
        else                         // Default: Alendra
        {
            // Codes 6 and any unknown value both use the Alendra3D prefab.
            player = PhotonNetwork.Instantiate("Alendra3D", spawnPosition.transform.position, spawnPosition.transform.rotation, 0);
        }

        // The scene must contain an OB3DFixedCamera, or the next line throws.
        OB3DFixedCamera camera = FindObjectOfType<OB3DFixedCamera>();
        camera.faceObj = player;
        if (camera.locationObj != null)
        {
            // "cpos" carries the name of the camera's current location object, and is set only
            // when one is assigned.
            SetPlayerProperty<string>("cpos", camera.locationObj.name);
        }

        // Get references to core player object script components.
        Player p = player.GetComponent<Player>();
        p.player.mainPlayer = true;
        curPlayer = p;
        // DMMap must exist with at least two configs, and both follow the local player.
        DMMap.instance.configs[0].objectToFocusOn = player.transform;
        DMMap.instance.configs[1].objectToFocusOn = player.transform;
        curPlayer.gameManager = this;
        inventoryController.curPlayer = p.player;
        inventoryController.curPlayerScript = curPlayer;
        inventoryController.tpcInventory = curPlayer.GetComponent<Opsive.ThirdPersonController.Inventory>();
        noteController.curPlayerScript = curPlayer;
        noteController.curPlayer = p.player;
        lockController.curPlayerScript = curPlayer;
        lockController.curPlayer = p.player;
        controlsController.curPlayerScript = curPlayer;
        controlsController.curPlayer = p.player;
        optionsController.curPlayerScript = curPlayer;
        optionsController.curPlayer = p.player;
        ingameOptionsController.curPlayerScript = curPlayer;
        ingameOptionsController.curPlayer = p.player;
        inspectionController.curPlayer = curPlayer;
        inspectionController.SetPlayerObjects();
        curPlayer.inventoryController = inventoryController;
        curPlayer.noteController = noteController;
        curPlayer.lockController = lockController;
        curPlayer.ingameOptionsController = ingameOptionsController;
        curPlayer.gameOverController = gameOverController;
        curPlayer.victoryController = victoryController;
        // mainPlayer was set true above, so SetUpCharacter always runs here for the spawned
        // player.
        if (p.player.mainPlayer)
        {
            SetUpCharacter(p);
        }

        // Announce to all players that we are ready to begin.
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("GameManager: InitializeGame() - As host, setting room property to tell clients to begin.");
            // This sets the release flag that non-master clients poll in Update. It is written
            // after the host's culling and its own spawn, so clients never see the unculled scene.
            // ReturnToMultiplayerLobby puts it back to 0 for the next round.
            SetRoomProperty<int>("bg", 1);
        }

        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            // The voice recorder is restarted only for online rooms.
            ingameOptionsController.RestartRecorder();
        }

        // Display level info texts.
        string line1 = string.Empty;
        string line2 = string.Empty;
        string line3 = string.Empty;
        string objective = string.Empty;
        // Scenes not listed leave all three lines and the objective empty. An empty objective
        // skips UpdateObjectiveText below.
        if (SceneManager.GetActiveScene().name == "Tutorial")
        {
            line1 = "Tutorial";
            line2 = "学习基础生存之道";
            line3 = "用<color=yellow>WASD，方向键（键盘）</color>或<color=yellow>左摇杆，DPAD（手柄）</color>移动。\n用<color=yellow>I（键盘）</color> 或<color=yellow>B （手柄）</color>打开背包使用道具。";
            objective = "到达疏散区";
        }
        else if (SceneManager.GetActiveScene().name == "Outbreak")
        {
            line1 = "Kraus Shipping Industries";
            line2 = "Main Entrance - 10:37PM";
            line3 = "Find an escape route that avoids the city streets.";
            objective = "Search the Central Hub";
        }
        else if (SceneManager.GetActiveScene().name == "Chasmal")
        {
            line1 = "Hillside Pass";
            line2 = "Crossroads - 2:59AM";
            line3 = "Find and repair a vehicle to escape.";
            objective = "Find and Repair Vehicle";
        }
        else if (SceneManager.GetActiveScene().name == "Miasma")
        {
            line1 = "Old Asylum";
            line2 = "Destroyed Lobby - 4:03AM";
            line3 = "Repair the elevator and venture deeper into the complex.";
            objective = "Repair the Elevator";
        }
        else if (SceneManager.GetActiveScene().name == "Enkindle")
        {
            line1 = "Underground Shelter";
            line2 = "Unknown - 5:59AM";
            line3 = "Explore the complex and make your final escape.";
            objective = "Explore the Complex";
        }
        else if (SceneManager.GetActiveScene().name == "Captive")
        {
            line1 = "City Center";
            line2 = "Kraus Shipping - 12:01AM";
            line3 = "Explore the streets and find an escape vehicle.";
            objective = "Explore the Streets";
        }
        else if (SceneManager.GetActiveScene().name == "Clear")
        {
            line1 = "猎杀";
            line2 = "Main Street - 1:11AM";
            line3 = "Escape the city before time runs out.<BR>Eliminate enemies to extend the timer.";
            objective = "Defeat the Guardian and Escape";
        }
        else if (SceneManager.GetActiveScene().name == "Prison1")
        {
            line1 = "Solitary";
            line2 = "Prison Floor - 4:59AM";
            line3 = "Reach the laboratory below the prison.";
            objective = "Explore the Prison";
        }
        else if (SceneManager.GetActiveScene().name == "Prison3")
        {
            line1 = "Fear";
            line2 = "Cell Block - 12:47AM";
            line3 = "Reach the evac zone using only melee weapons.";
            objective = "到达疏散区";
        }
        else if (SceneManager.GetActiveScene().name == "Sunken")
        {
            line1 = "断电区";
            line2 = "Central Hub - 12:10PM";
            line3 = "Defeat the bosses and escape through the Main Entrance.";
            objective = "Open the Main Entrance Passageway";
        }
        else if (SceneManager.GetActiveScene().name == "Depths")
        {
            line1 = "倒计时";
            line2 = "Ravine - 10:49PM";
            line3 = "Kill enemies to gain time. Defeat all bosses to escape.<BR>If time runs out, you're dead!";
            objective = "Repair the Vehicle and Escape";
        }
        else if (SceneManager.GetActiveScene().name == "Lab" ||
                 SceneManager.GetActiveScene().name == "Lyceum" ||
                 SceneManager.GetActiveScene().name == "Inferno" ||
                 SceneManager.GetActiveScene().name == "Triage" ||
                 SceneManager.GetActiveScene().name == "Care" ||
                 SceneManager.GetActiveScene().name == "Prison2")
        {
            line1 = "Onslaught";
            line2 = "Prepare for the incoming threat!";
            line3 = "Scour the area for supplies to defeat the horde.\nItems are refreshed every 3 waves.";
            objective = "Prepare for Incoming Threat";
        }
        else if (SceneManager.GetActiveScene().name == "Torrid")
        {
            line1 = "传染病";
            line2 = "Laboratory - 7:01AM";
            line3 = "Eliminate all enemies to open the escape route.\nEnemies will continue spawning while at least one remains.";
            objective = "Eliminate All Enemies";
        }
        else if (SceneManager.GetActiveScene().name == "Garage")
        {
            line1 = "转瞬即逝";
            line2 = "B3F Passageway - 2:49AM";
            line3 = "Kill enemies for more supplies. Reach Evac Zone to escape.<BR>Enemies are invisible. Be careful!";
            objective = "到达疏散区";
        }

        // Display level information to the user.
        middleAlert.FadeIn(line1, 5.5f);
        middleAlertTiny.FadeIn(line2, 5.5f);
        // The third intro line stays for 10 seconds, against 5.5 seconds for the first two.
        inspectionController.Enable(line3, 10f);

        // Update the game objective in the on-screen text.
        if (objective != string.Empty)
        {
            UpdateObjectiveText(objective);
        }

        // Update all reflection probes (if there are any) one final time before playing the game, as when we're offline
        // the probes will not take their very first render.
        ReflectionProbe[] reflectionProbes = FindObjectsOfType<ReflectionProbe>();
        if (reflectionProbes != null)
        {
            for (int i = 0; i < reflectionProbes.Length; ++i)
            {
                // Every reflection probe is rendered once before play begins, including
                // inactive-scene cases the comment above describes for offline play.
                reflectionProbes[i].RenderProbe();
            }
        }

        // Start first experience bar!
        lastLevelNoted = xpSystem.GetLevel(gameCharacter);
        // Recording the level first means the forced redraw cannot be taken for a level-up.
        EarnedXP(0, true);

        // Indicate we've this current client has finished loading.
        beginAllContentLoaded = true;

        // Let the Update method wait until all players are done loading (if master client, that is).
        if (!PhotonNetwork.offlineMode)
        {
            // "ok" = 1 is the flag Update checks on every player before it marks setup done. It is
            // written only online, because offline Update skips the check entirely.
            SetPlayerProperty<int>("ok", 1);
        }

        if (!PhotonNetwork.offlineMode)
        {
            finishLoadingText.text = "Waiting for other players...";
        }
        Debug.Log("GameManager: InitializeGame() - Finished function successfully.");
    }

    public bool IsItemValidConsumable(Item item)
    {
        // If null...
        if (item == null)
        {
            return false;
        }

        // If exempt from culling...
        if (item.cullExempt)
        {
            return false;
        }

        // If this is a valid consumable slot...
        if (item.item.name == 2 || item.item.name == 9 ||
            item.item.name == 16 || item.item.name == 12 ||
            item.item.name == 38 || item.item.name == 4 ||
            item.item.name == 5 || item.item.name == 6 ||
            item.item.name == 7 || item.item.name == 10 ||
            item.item.name == 17 || item.item.name == 29 ||
            item.item.name == 30 || item.item.name == 3)
        {
            // The pool covers ammo codes, healing codes and melee codes 17, 29 and 30. Items with
            // cullExempt set never enter it.
            return true;
        }

        return false;
    }

    [PunRPC]
    public void InstantiatePrefabLocal(string name, Vector3 position, Quaternion rotation)
    {
        // Resources.Load plus Instantiate creates the object only on the client that runs the RPC.
        Instantiate(Resources.Load(name), position, rotation);
    }

    // Instantiate a prefab in the game.
    public void InstantiatePrefab(string name, Vector3 position, Quaternion rotation, int count = -1, int count2 = -1)
    {
        // -1 means "not given". count2 is sent only when count is, so the receiver sees either one
        // value, two values or no data.
        if (count != -1)
        {
            int max = 1;
            if (count2 != -1)
            {
                max = 2;
            }

            object[] vals = new object[max];
            vals[0] = count;

            if (count2 != -1)
            {
                vals[1] = count2;
            }

            PhotonNetwork.Instantiate(name, position, rotation, 0, vals);
        }
        else
        {
            PhotonNetwork.Instantiate(name, position, rotation, 0, null);
        }
    }

    public GameObject InstantiateScenePrefab(string prefabName, Vector3 pos, int count = -1, int count2 = -1, bool navMeshWarp = false)
    {
        // Only the master client, or offline play, creates scene objects. Everyone else gets null,
        // so callers must accept a null result.
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient)
        {
            return null;
        }

        float yPos = pos.y;

        // Check if there's something on the navmesh that might be a viable location instead, and set the spot instead of the raw position we had before...
        NavMeshHit hit;
        // The sample searches within 1 unit across all navmesh areas. Without a hit, the raw
        // position is used and still passed to Warp below.
        if (navMeshWarp && NavMesh.SamplePosition(pos, out hit, 1f, -1))
        {
            pos = hit.position;
            if (Debug.isDebugBuild)
            {
                Debug.Log("<color=yellow>FOUND NAVMESH HIT!!!</color> Old: " + yPos + " New: " + hit.position.y);
            }
        }

        if (count != -1)
        {
            int max = 1;
            if (count2 != -1)
            {
                max = 2;
            }

            object[] vals = new object[max];
            vals[0] = count;

            if (count2 != -1)
            {
                vals[1] = count2;
            }

            // Scene objects belong to the room rather than to the client that made them.
            GameObject inst = PhotonNetwork.InstantiateSceneObject(prefabName, pos, Quaternion.identity, 0, vals);

            // Warp to the navmesh if one is found.
            if (navMeshWarp)
            {
                NavMeshAgent agent;
                if ((agent = inst.GetComponent<NavMeshAgent>()) != null)
                {
                    // Warp places the agent at the spawn position directly, so the agent's
                    // position and the transform start out together.
                    agent.Warp(pos);
                }
            }

            return inst;
        }
        GameObject inst2 = PhotonNetwork.InstantiateSceneObject(prefabName, pos, Quaternion.identity, 0, null);
        if (navMeshWarp)
        {
            NavMeshAgent agent;
            if ((agent = inst2.GetComponent<NavMeshAgent>()) != null)
            {
                agent.Warp(pos);
            }
        }
        return inst2;
    }

    // Go back to the title screen.
    [PunRPC]
    public void KickPlayer(PhotonMessageInfo info)
    {
        // Only the room's host may kick.
        if (!info.sender.isMasterClient)
        {
            return;
        }

        DisplayErrorNotice(0, "Kicked from Game", "You have been kicked from the game by the server administrator.");
        ReturnToMainMenu(false);
    }
    // Dispose of current game stuff and connection, then return to the main menu.
    public void ReturnToMainMenu(bool rst = true)
    {
        // Stop the controller if it's still vibrating.
        VibrateControllerStop();

        // Get rid of speakers and recorders.
        ObliterateSpeakersAndRecorders();

        // Reset invasion-related parameters.
        this.SetPlayerProperty<int>("sfire", 0);
        // Invasion properties are reset while still connected, before the disconnect below.
        this.SetPlayerProperty<int>("svalid", 0);
        this.SetPlayerProperty<int>("kills", 0);

        // Load the title screen scene...
        LoadLevel("MainMenu");

        // Disconnect from Photon as we leave the game level.
        if (PhotonNetwork.connected)
        {
            // offlineMode is cleared after disconnecting, so the next session starts online.
            PhotonNetwork.Disconnect();
        }

        // If offline...
        PhotonNetwork.offlineMode = false;
    }

    // Get rid of speakers from the game.
    public void ObliterateSpeakersAndRecorders()
    {
        // Destroy speakers in the world.
        PhotonVoiceSpeaker[] voices = FindObjectsOfType<PhotonVoiceSpeaker>();
        if (voices != null)
        {
            for (int i = 0; i < voices.Length; ++i)
            {
                // If it's ours, it also has a recorder...
                if (voices[i].photonView.isMine)
                {
                    Debug.Log("<color=yellow>Leaving room and destroying my speaker/recorder</color>");
                    // Transmission is stopped before the local speaker is destroyed over the
                    // network.
                    voices[i].GetComponent<PhotonVoiceRecorder>().Transmit = false;
                    PhotonNetwork.Destroy(voices[i].gameObject);
                }
                else if(voices[i] != null)
                {
                    // Other players' speakers are destroyed on this client only.
                    if(voices[i].gameObject != null)
                        Destroy(voices[i].gameObject);
                }
            }
        }

        // Reset the node's voice workaround.
        PhotonVoiceNetwork.Disconnect();
    }

    // Load a new level based on name.
    public void LoadLevel(string name)
    {
        // If we're currently in the title screen, don't consider this.
        if (SceneManager.GetActiveScene().name == "TitleScreen")
        {
            // We're fine here.
        }
        else
        {
            // Else if the project is not allowing EventSystem usage, don't load the level.
            if (!EventSystem.current.sendNavigationEvents)
            {
                // With navigation events off, no scene is loaded and the call does nothing.
                return;
            }
        }

        // If we're not going into the main menu, stop background audio.
        if (name != "MainMenu" && name != "Options" && name != "GameSetup" && name != "SinglePlayer" &&
            name != "Splash" && name != "TitleScreen" && name != "ControllerRemap" && name != "Stats" &&
            name != "Nightmares" && name != "ChooseSingle" && !name.Contains("Story") && name != "Credits")
        {
            // Get background audio object and destroy it...
            GameObject bgAudio = GameObject.Find("BackgroundAudio");
            // Background audio is kept for menu scenes and destroyed when entering any other
            // scene.
            if (bgAudio != null)
            {
                Destroy(bgAudio);
            }
        }

        // Reset previous inventory selection if going into the main menu.
        if (name == "MainMenu")
        {
            ResetInventorySelections();
        }

        // Without a Fader in the scene, no load happens.
        if (FindObjectOfType<Fader>() != null)
        {
            // Use Custom FadeOutScene method, passing in the new level as an argument.
            // It'll fade to black, then load the new level when completed.
            FindObjectOfType<Fader>().LoadScene(name);
        }
    }

    public void LoadTileLevel(string level)
    {
    }

    // Exit the game level.
    public void ExitGame()
    {
        FindObjectOfType<Fader>().ExitGame();
    }

    public void OfflineMode(bool state)
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
        // offlineMode is switched only after leaving the room and disconnecting.
        PhotonNetwork.offlineMode = state;
        if (state)
        {
            PhotonVoiceSettings.Instance.AutoConnect = false;
            PhotonVoiceSettings.Instance.AutoDisconnect = false;
            PhotonVoiceSettings.Instance.AutoTransmit = false;
            // Offline play still creates a room, so code that reads PhotonNetwork.room keeps
            // working.
            PhotonNetwork.CreateRoom("Offline");
        }
    }

    void OnJoinedRoom()
    {
    }

    // Change the view to the inventory...
    void EnterInventoryView()
    {
        // If the options controller is in use...
        if (controlsController.inUse || optionsController.inUse || lockController.inUse || noteController.inUse || ingameOptionsController.inUse || gameOverController.inUse || victoryController.inUse)
        {
            // Each Enter*View refuses to open over the views listed in its own guard. The lists
            // differ from method to method.
            return;
        }

        // Deactivate the map here and now in case it's open.
        DMMap.instance.gameObject.SetActive(false);

        // Hide chatbox.
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(false);
        }

        // Player input stays blocked until ResumeGame releases it.
        curPlayer.player.blockPlayerAction = true;

        // Update inventory colors and anything else.
        inventoryController.Enable();
    }

    // Change the view to the inventory and show the selected note...
    public void EnterNoteView(string[] noteText)
    {
        // If the options controller is in use...
        if (controlsController.inUse || optionsController.inUse || inventoryController.inUse || ingameOptionsController.inUse || gameOverController.inUse || victoryController.inUse || lockController.inUse)
        {
            return;
        }

        // Deactivate the map here and now in case it's open.
        DMMap.instance.gameObject.SetActive(false);

        // Hide chatbox.
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(false);
        }

        curPlayer.player.blockPlayerAction = true;

        // Enter the note controller's itemized view.
        noteController.Enable(noteText);
    }

    // Change the view to the inventory and show the selected lock...
    public void EnterLockView(Lock locked)
    {
        // If the options controller is in use...
        if (controlsController.inUse || optionsController.inUse || inventoryController.inUse || ingameOptionsController.inUse || gameOverController.inUse || victoryController.inUse || noteController.inUse)
        {
            return;
        }

        // Deactivate the map here and now in case it's open.
        DMMap.instance.gameObject.SetActive(false);

        // Hide chatbox.
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(false);
        }

        curPlayer.player.blockPlayerAction = true;

        // Enter the lock controller's itemized view.
        lockController.Enable(locked);

        // If the object is pickable (and the player has a lockpick), automatically open it...
        if (locked.lockPickable && curPlayer != null)
        {
            // A pickable lock opens immediately when the player has a lockpick, right after the
            // lock view is entered.
            if (curPlayer.player.lockpick)
            {
                lockController.PerformUnlock();

                // DEBUG
                Debug.Log("Used lockpick to pick the lock!");
            }
        }
    }

    // Change the view to the ingame options...
    void EnterIngameOptionsView()
    {
        // If the options controller is in use...
        if (controlsController.inUse || optionsController.inUse || inventoryController.inUse || lockController.inUse || noteController.inUse || gameOverController.inUse)
        {
            return;
        }

        // The victory screen is hidden while in-game options are on top of it. ResumeGame shows it
        // again.
        if (victoryController.inUse)
        {
            victoryController.ShowHideAll(false);
        }

        // Deactivate the map here and now in case it's open.
        DMMap.instance.gameObject.SetActive(false);

        // Hide chatbox.
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(false);
        }

        curPlayer.player.blockPlayerAction = true;

        ingameOptionsController.Enable();
    }

    // Change the view to the options...
    public void EnterOptionsView()
    {
        // If we are trying to exit the option that was set in-game...
        if (optionsController.inUse)
        {
            // Calling this while options are open closes them, so the Options button toggles.
            optionsController.ExitButton();
            return;
        }

        // If the ingame options controller is in use...
        if (controlsController.inUse || ingameOptionsController.inUse || inventoryController.inUse || lockController.inUse || noteController.inUse || gameOverController.inUse)
        {
            return;
        }

        if (victoryController.inUse)
        {
            victoryController.ShowHideAll(false);
        }

        // Deactivate the map here and now in case it's open.
        DMMap.instance.gameObject.SetActive(false);

        // Hide chatbox.
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(false);
        }

        curPlayer.player.blockPlayerAction = true;

        optionsController.Enable();
    }

    // Change the view to the controls list...
    public void EnterControlsView()
    {
        // If the options controller is in use...
        if (optionsController.inUse || controlsController.inUse || ingameOptionsController.inUse || inventoryController.inUse || lockController.inUse || noteController.inUse || gameOverController.inUse)
        {
            return;
        }

        if (victoryController.inUse)
        {
            victoryController.ShowHideAll(false);
        }

        // Deactivate the map here and now in case it's open.
        DMMap.instance.gameObject.SetActive(false);

        // Hide chatbox.
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(false);
        }

        curPlayer.player.blockPlayerAction = true;

        controlsController.Enable();
    }

    // Change the view to the victory...
    public void EnterBotGameOverView()
    {
        // Close everything that might be opened right now...
        if (inventoryController.inUse)
        {
            inventoryController.ExitButton();
        }

        if (noteController.inUse)
        {
            noteController.ExitButton();
        }

        if (ingameOptionsController.inUse)
        {
            ingameOptionsController.ExitButton();
        }

        // If the lock controller is active...
        if (lockController.inUse)
        {
            lockController.ExitButton();
        }

        // If the controls mapping is open...
        if (controlsController.inUse)
        {
            // The key remapper is closed before the controls view exits.
            controlsController.mapper.Close(false);
            controlsController.ExitButton();
        }

        if (optionsController.inUse)
        {
            optionsController.ExitButton();
        }

        // If the map is enabled, close it.
        if (mapController.IsMapEnabled())
        {
            DMMap.instance.gameObject.SetActive(false);
        }

        victoryController.Enable(VictoryController.EndState.BOTDEATH);
    }

    // Change the view to the game over...
    public void EnterGameOverView()
    {
        // Close everything that might be opened right now...
        if (inventoryController.inUse)
        {
            inventoryController.ExitButton();
        }

        if (noteController.inUse)
        {
            noteController.ExitButton();
        }

        if (ingameOptionsController.inUse)
        {
            ingameOptionsController.ExitButton();
        }

        // If the lock controller is active...
        if (lockController.inUse)
        {
            lockController.ExitButton();
        }

        // If the controls mapping is open...
        if (controlsController.inUse)
        {
            controlsController.mapper.Close(false);
            controlsController.ExitButton();
        }

        if (optionsController.inUse)
        {
            optionsController.ExitButton();
        }

        // If the map is enabled, close it.
        if (mapController.IsMapEnabled())
        {
            DMMap.instance.gameObject.SetActive(false);
        }

        if (curPlayer != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Disabling player input");
            }
            // Block player input.
            curPlayer.player.blockPlayerAction = true;
        }

        // Make sure to kill zombie noises.
        if (PhotonNetwork.offlineMode)
        {
            // Zombies are frozen only offline. Online they keep running for the other players.
            BehaviorTree[] zombies = FindObjectsOfType<BehaviorTree>();
            if (zombies != null)
            {
                for (int i = 0; i < zombies.Length; i++)
                {
                    if (zombies[i] == null)
                    {
                        continue;
                    }

                    // If the game object is a zombie and they are not dead...
                    if (zombies[i].tag == "Zombie" && zombies[i].GetComponent<CharacterHealth>().CurrentHealth > 0)
                    {
                        zombies[i].DisableBehavior(true);
                        zombies[i].GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
            }
        }

        // Frozen zombies stay frozen, because IsPaused does not restore them in TEAMWIPE or
        // VICTORY.
        victoryController.Enable(VictoryController.EndState.DEAD);
    }

    // Change the view to the victory...
    public void EnterVictoryView()
    {
        // Close everything that might be opened right now...
        if (inventoryController.inUse)
        {
            inventoryController.ExitButton();
        }

        if (noteController.inUse)
        {
            noteController.ExitButton();
        }

        if (ingameOptionsController.inUse)
        {
            ingameOptionsController.ExitButton();
        }

        // If the lock controller is active...
        if (lockController.inUse)
        {
            lockController.ExitButton();
        }

        // If the controls mapping is open...
        if (controlsController.inUse)
        {
            controlsController.mapper.Close(false);
            controlsController.ExitButton();
        }

        if (optionsController.inUse)
        {
            optionsController.ExitButton();
        }

        // If the map is enabled, close it.
        if (mapController.IsMapEnabled())
        {
            DMMap.instance.gameObject.SetActive(false);
        }

        if (curPlayer != null)
        {
            Debug.Log("Disabling player input");
            // Block player input.
            curPlayer.player.blockPlayerAction = true;
        }

        // Make sure to kill zombie noises.
        if (PhotonNetwork.offlineMode)
        {
            BehaviorTree[] zombies = FindObjectsOfType<BehaviorTree>();
            if (zombies != null)
            {
                for (int i = 0; i < zombies.Length; i++)
                {
                    if (zombies[i] == null)
                    {
                        continue;
                    }

                    // If the game object is a zombie and they are not dead...
                    if (zombies[i].tag == "Zombie" && zombies[i].GetComponent<CharacterHealth>().CurrentHealth > 0)
                    {
                        zombies[i].DisableBehavior(true);
                        zombies[i].GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
            }
        }

        victoryController.Enable(VictoryController.EndState.VICTORY);
    }

    [PunRPC]
    public void Victory()
    {
        EnterVictoryView();
    }

    // Tell game client to continue playing game and hide whatever UI is open.
    public void ResumeGame()
    {
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(true);
        }

        // If the victory screen can continue on without penalty...
        if (victoryController.inUse)
        {
            victoryController.ShowHideAll(true);

            // Set the selection def target if it's not already selecting something.
            if (victoryController.scores && !EventSystem.current.alreadySelecting)
            {
                EventSystem.current.SetSelectedGameObject(victoryController.scores);
            }
        }

        // Control returns only when no victory screen is up and the state is not VICTORY. The 0.5
        // second useCooldown blocks the map toggle in Update until it runs out.
        if (curPlayer != null && !victoryController.inUse && victoryController.state != VictoryController.EndState.VICTORY)
        {
            // Give the player a half-a-second cooldown before they can bring up the map.
            curPlayer.useCooldown = 0.5f;
            curPlayer.player.blockPlayerAction = false;

            // Reset nightmares news.
            curPlayer.SetAHAIcon(false);
        }
    }

    // Handle disconnection from Photon server.
    public void OnDisconnectedFromPhoton()
    {
        // Don't bother if in main menu or other non game-essential scenes.
        if (SceneManager.GetActiveScene().name == "MainMenu"
            || SceneManager.GetActiveScene().name == "GameSetup"
            || SceneManager.GetActiveScene().name == "Options"
            || SceneManager.GetActiveScene().name == "SinglePlayer"
            || SceneManager.GetActiveScene().name == "TitleScreen"
            || SceneManager.GetActiveScene().name == "Stats"
            || SceneManager.GetActiveScene().name == "Credits"
            || SceneManager.GetActiveScene().name == "Nightmares"
            || SceneManager.GetActiveScene().name == "ChooseSingle"
            || SceneManager.GetActiveScene().name.Contains("Story")
            || SceneManager.GetActiveScene().name == "Splash"
            || SceneManager.GetActiveScene().name == "ControllerRemap")
        {
            return;
        }

        // If this was called before and we're trying to call it again...
        if (disconnectedFromPhotonAlreadyCalled)
        {
            // A disconnect is handled once per GameManager. The flag is never cleared, so a second
            // disconnect in the same scene is ignored.
            return;
        }

        // If the current level is focused on being disconnected...
        disconnectedFromPhotonAlreadyCalled = true;

        // reconnectOnDisconnect consumes one disconnect without leaving the level. Stored error
        // keys are cleared so no stale notice is shown later.
        if (reconnectOnDisconnect)
        {
            Debug.Log("<color=green>Reconnect was set, so we're not disconnecting...");

            // Delete error messages potentially displayed.
            if (PlayerPrefs.HasKey("errorType.txt"))
            {
                PlayerPrefs.DeleteKey("errorType.txt");
            }

            if (PlayerPrefs.HasKey("errorTitle.txt"))
            {
                PlayerPrefs.DeleteKey("errorTitle.txt");
            }

            if (PlayerPrefs.HasKey("errorText.txt"))
            {
                PlayerPrefs.DeleteKey("errorText.txt");
            }
            reconnectOnDisconnect = false;
        }
        else
        {
            if (!PhotonNetwork.offlineMode)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Player connection may have dropped. Returning to main menu.");
                }

                // Show a disconnect message.
                DisplayErrorNotice(0, "Disconnected", "You have been disconnected from the network server.");
                // The error is stored before the menu loads, so the menu can show it.
                // DisplayErrorNotice keeps an earlier notice if one is already stored.
                ReturnToMainMenu();
            }
        }
    }

    // Handle disconnecting a remote player from the game.
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Ignore redraw if at titles, etc.
        if (SceneManager.GetActiveScene().name == "MainMenu"
            || SceneManager.GetActiveScene().name == "GameSetup"
            || SceneManager.GetActiveScene().name == "Options"
            || SceneManager.GetActiveScene().name == "SinglePlayer"
            || SceneManager.GetActiveScene().name == "TitleScreen"
            || SceneManager.GetActiveScene().name == "Stats"
            || SceneManager.GetActiveScene().name.Contains("Story")
            || SceneManager.GetActiveScene().name == "Nightmares"
            || SceneManager.GetActiveScene().name == "ChooseSingle"
            || SceneManager.GetActiveScene().name == "Credits"
            || SceneManager.GetActiveScene().name == "Splash"
            || SceneManager.GetActiveScene().name == "ControllerRemap")
        {
            return;
        }

        if (Debug.isDebugBuild)
        {
            // Only the master client spawns the departed player's items. Other clients only log
            // the departure in debug builds.
            Debug.Log("Player Disconnected " + player.name);
        }

        // If we are master client, destroy disconnected player's objects.
        if (PhotonNetwork.isMasterClient)
        {
            // Show in the event log that the player has left.
            PostEventLog("<color=yellow>" + player.name + "</color> has left the game.", true);

            // Get their inventory list...
            ExitGames.Client.Photon.Hashtable playerPP = player.customProperties;

            // Find a valid location from any other online player (if possible).
            Vector3 invLocation = GameObject.FindGameObjectWithTag("Spawn").transform.position;
            // The fallback is the first Spawn object, then the master's own player if it has one.
            // A scene without a Spawn tag fails here.
            if (curPlayer != null)
                invLocation = curPlayer.gameObject.transform.position;
            string pCheck = string.Empty;
            // The first listed player with "Health" above 0 is chosen as the drop anchor. Every
            // player must have an int "Health" property for this cast to succeed.
            for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                ExitGames.Client.Photon.Hashtable pp = PhotonNetwork.playerList[i].customProperties;
                if((int)pp["Health"] > 0)
                {
                    pCheck = PhotonNetwork.playerList[i].name;
                    break;
                }
            }
            // Get players on the level to determine locations.
            players = FindObjectsOfType(typeof(Player)) as Player[];

            // If the core player properties wasn't null...
            string plname = string.Empty;
            // The anchor player is matched by name, and if several share it the last match wins.
            // plname stays empty when nobody matched, and the event log line below is then
            // skipped.
            if (players != null)
            {
                // Get the location of the other player in the current lobby.
                for (int i = 0; i < players.Length; i++)
                {
                    // If this is the player we're looking for...
                    if (players[i].player.name == pCheck)
                    {
                        // Take this player's last recorded location for drop anchoring.
                        invLocation = players[i].gameObject.transform.position;

                        // Take the device this player is from for parsing later.
                        plname = players[i].photonView.owner.name;
                    }
                }
            }

            // For each of the items in the disconnected player's slot list...
            for (int i = 0; i <= 8; i++)
            {
                // Make sure this item is not null. Then get its location and the amount left.
                string nameKey = "Slot" + i.ToString() + "Name";
                // Slots are read from "Slot0Name" through "Slot8Name" with their matching "Count"
                // keys. A slot missing either key is skipped.
                string countKey = "Slot" + i.ToString() + "Count";

                // If these don't exist (for whatever reason, mostly because they're not syncable)...
                if (!playerPP.ContainsKey(nameKey) || !playerPP.ContainsKey(countKey))
                {
                    // Don't bother with the next steps.
                    continue;
                }

                // If they do, determine if they're filled so we know if we should proceed...
                int name = (int)playerPP[nameKey];
                // The stored count is passed on as instantiation data, so the dropped item keeps
                // its amount. All dropped items share one position.
                int count = (int)playerPP[countKey];

                // If they're zero, don't bother as there's no item here.
                if (name == 0)
                {
                    // Name code 0 marks an empty slot.
                    continue;
                }

                // Convert this name to a prefab name.
                string prefab = ItemToPrefab(name);

                // If the item doesn't exist, don't bother.
                if (prefab == string.Empty)
                {
                    // Codes without a prefab in ItemToPrefab are dropped silently.
                    continue;
                }

                // Spawn this item at the last-known computer location of the origin player, from their values.
                // This will override base values.
                InstantiateScenePrefab(prefab, invLocation, count);
            }

            // If this is a multiplayer game...
            if (!PhotonNetwork.offlineMode)
            {
                if (plname != string.Empty)
                {
                    // Show in the event log that the player has left.
                    PostEventLog("<color=yellow>" + player.name + "</color>'s <color=orange>inventory</color> have dropped at <color=yellow>" + plname + "</color>'s location.", true);
                }
            }
        }
    }

    // Convert enemy int code to a prefab name.
    public string EnemyToPrefab(int enemy)
    {
        // Codes come in pairs: each even code is a base prefab and the next odd code its Seek
        // variant, for example 6 Brute and 7 Brute Seek. GetPointsBasedOnKill uses the same
        // numbering. Unknown codes return an empty string.
        switch (enemy)
        {
            case 0:
            return "Zombie Male A";
            case 1:
            return "Zombie Male A Seek";
            case 2:
            return "Zombie Male B";
            case 3:
            return "Zombie Male B Seek";
            case 4:
            return "Zombie Female A";
            case 5:
            return "Zombie Female A Seek";
            case 6:
            return "Zombie Brute";
            case 7:
            return "Zombie Brute Seek";
            case 8:
            return "Zombie Crawler Male A";
            case 9:
            return "Zombie Crawler Male A Seek";
            case 10:
            return "Zombie Crawler Male B";
            case 11:
            return "Zombie Crawler Male Seek B";
            case 12:
            return "Zombie Crawler Female A";
            case 13:
            return "Zombie Crawler Female A Seek";
            case 14:
            return "Zombie Crawler Male A Fire";
            case 15:
            return "Zombie Crawler Male A Seek Fire";
            case 16:
            return "Zombie Crawler Female A Fire";
            case 17:
            return "Zombie Crawler Female A Seek Fire";
            case 18:
            return "Zombie Brute Fire";
            case 19:
            return "Zombie Brute Seek Fire";
            case 20:
            return "Zombie Male A Fire";
            case 21:
            return "Zombie Male A Seek Fire";
            case 22:
            return "Zombie Female A Fire";
            case 23:
            return "Zombie Female A Seek Fire";
            case 24:
            return "Zombie Female A Poison";
            case 25:
            return "Zombie Female A Poison Seek";
            case 26:
            return "Zombie Male Fat";
            case 27:
            return "Zombie Male Fat Seek";
            case 28:
            return "Zombie Reptile";
            case 29:
            return "Zombie Reptile Seek";
            case 30:
            return "Zombie Enforcer";
            case 31:
            return "Zombie Enforcer Seek";
            default:
            return string.Empty;
        }
    }

    // Convert item information to a prefab name.
    public string ItemToPrefab(int item)
    {
        // Item codes are shared by ItemToPrefab, NameToSprite, NameToName, NameToDescription,
        // IsItemValidConsumable, ShouldDisplayItemCount and the string lookups below. A new code
        // needs an entry in each. Code 33 has no entry, and unknown codes return an empty string,
        // which callers treat as "nothing to spawn".
        switch (item)
        {
            case 1:
            return "Handgun";
            case 2:
            return "Magazine";
            case 3:
            return "Aid Spray";
            case 4:
            return "Green Potion";
            case 5:
            return "Red Potion";
            case 6:
            return "Blue Potion";
            case 7:
            return "Purple Potion";
            case 10:
            return "Gold Potion";
            case 8:
            return "Shotgun";
            case 9:
            return "Shotgun Shells";
            case 11:
            return "Magnum";
            case 12:
            return "Magnum Rounds";
            case 13:
            return "Silver Key";
            case 14:
            return "Gold Key";
            case 15:
            return "Assault Rifle";
            case 16:
            return "Assault Rifle Rounds";
            case 17:
            return "Knife";
            case 18:
            return "Keycard Plain";
            case 19:
            return "Keycard Red";
            case 20:
            return "Keycard Blue";
            case 21:
            return "Keycard Yellow";
            case 22:
            return "Keycard Orange";
            case 23:
            return "Crank";
            case 24:
            return "Floppy";
            case 25:
            return "CD";
            case 26:
            return "C4";
            case 27:
            return "Detonator";
            case 28:
            return "Pistol";
            case 29:
            return "Axe";
            case 30:
            return "Pick";
            case 31:
            return "PistolB";
            case 32:
            return "PistolC";
            case 34:
            return "Old Shotgun";
            case 35:
            return "DMR";
            case 38:
            return "Grenade Rounds";
            case 36:
            return "Grenade Launcher A";
            case 37:
            return "Grenade Launcher B";
            default:
            return string.Empty;
        }
    }

    // Convert an inventory item name object to a usable UI texture for the game text.
    public Sprite NameToSprite(int name)
    {
        // Unknown codes fall back to the transparent sprite, which is the same one used for empty
        // slots.
        switch(name)
        {
            case 1:
            return handgunSprite;
            case 2:
            return magazineSprite;
            case 3:
            return aidSpraySprite;
            case 4:
            return greenHerbSprite;
            case 5:
            return redHerbSprite;
            case 6:
            return blueHerbSprite;
            case 7:
            return purpleHerbSprite;
            case 10:
            return goldHerbSprite;
            case 8:
            return shotgunSprite;
            case 9:
            return shotgunShellsSprite;
            case 11:
            return magnumSprite;
            case 12:
            return magnumRoundsSprite;
            case 13:
            return silverKeySprite;
            case 14:
            return goldKeySprite;
            case 15:
            return assaultRifleSprite;
            case 16:
            return assaultRifleRoundsSprite;
            case 17:
            return knifeSprite;
            case 18:
            return keycardPlainSprite;
            case 20:
            return keycardBlueSprite;
            case 19:
            return keycardRedSprite;
            case 21:
            return keycardYellowSprite;
            case 22:
            return keycardOrangeSprite;
            case 23:
            return crankSprite;
            case 24:
            return floppySprite;
            case 25:
            return cdSprite;
            case 26:
            return c4Sprite;
            case 27:
            return detonatorSprite;
            case 28:
            return pistolSprite;
            case 29:
            return axeSprite;
            case 30:
            return pickSprite;
            case 31:
            return pistolBSprite;
            case 32:
            return pistolCSprite;
            case 34:
            return shotgunBSprite;
            case 35:
            return assaultRifleBSprite;
            case 38:
            return grenadeAmmoSprite;
            case 36:
            return grenadeLauncherASprite;
            case 37:
            return grenadeLauncherBSprite;
            default:
            return transparentSprite;
        }
    }

    // Determine how many total combined ammo one can get in their inventory.
    public int GetMaxCombinedAmmo(int type)
    {
        // Unknown ammo types get a combined maximum of 0.
        int max = 0;

        switch (type)
        {
            case Weapon.HANDGUN_COMPATIBLE_AMMO:                 // Handgun Bullets
            max = Weapon.HANDGUN_MAX_CLIP_COMBINED_SIZE;
            break;
            case Weapon.SHOTGUN_COMPATIBLE_AMMO:                 // Shotgun Shells
            max = Weapon.SHOTGUN_MAX_CLIP_COMBINED_SIZE;
            break;
            case Weapon.MAGNUM_COMPATIBLE_AMMO:                // Magnum Bullets
            max = Weapon.MAGNUM_MAX_CLIP_COMBINED_SIZE;
            break;
            case Weapon.AR_COMPATIBLE_AMMO:                // Assault Rifle Bullets
            max = Weapon.AR_MAX_CLIP_COMBINED_SIZE;
            break;
            case Weapon.GRA_COMPATIBLE_AMMO:                // Grenades
            max = Weapon.GRA_MAX_CLIP_COMBINED_SIZE;
            break;
            default:
            break;
        }

        return max;
    }

    // Convert and inventory item name to a usable string for the UI.
    public string NameToName(int name)
    {
        switch(name)
        {
            case 1:
            return "Handgun";
            case 2:
            return "Handgun Bullets";
            case 3:
            return "Aid Spray";
            case 4:
            return "Painkillers";
            case 5:
            return "Ointment";
            case 6:
            return "Ipecac Syrup";
            case 7:
            return "Remedy";
            case 10:
            return "Aid Kit";
            case 8:
            return "Shotgun";
            case 9:
            return "Shotgun Shells";
            case 11:
            return "Magnum";
            case 12:
            return "Magnum Rounds";
            case 13:
            return "Silver Key";
            case 14:
            return "Gold Key";
            case 15:
            return "Assault Rifle";
            case 16:
            return "Assault Rifle Rounds";
            case 17:
            return "Knife";
            case 18:
            return "Ornate Key";
            case 19:
            return "Clover Key";
            case 20:
            return "Round Angled Key";
            case 21:
            return "Plain Key";
            case 22:
            return "Heart Key";
            case 23:
            return "Bolts";
            case 24:
            return "Toolbox";
            case 25:
            return "Blowtorch";
            case 26:
            return "Wires";
            case 27:
            return "Detonator";
            case 28:
            return "HP Handgun";
            case 29:
            return "Fire Axe";
            case 30:
            return "Ice Pick";
            case 31:
            return "Valery";
            case 32:
            return "Kraus";
            case 34:
            return "Old Shotgun";
            case 35:
            return "DMR";
            case 38:
            return "Grenade Rounds";
            case 36:
            return "M150 Grenade Launcher";
            case 37:
            return "M400 Grenade Launcher";
            default:
            return string.Empty;
        }
    }

    // Convert an inventory item name object to a usable description for the UI.
    public string NameToDescription(int name)
    {
        switch (name)
        {
            case 1:
            return "武士刀9特别版。\n\n普通民用枪械。\n\n使用9毫米巴拉贝鲁姆子弹。";
            case 2:
            return "盒子中装着手枪用的9毫米巴拉贝鲁姆子弹。";
            case 3:
            return "疗效不错的抗菌喷雾，处理创伤不在话下。";
            case 4:
            return "普通止痛药，单独服用效果不太好…";
            case 5:
            return "能激发大多数止痛药中药材效果的口服药膏。\n\n无法单独服用…";
            case 6:
            return "吐根糖浆具有催吐效果，从而排除体内的毒素。\n\n对大多数毒素都有效果。";
            case 7:
            return "能完全治好非毒素性伤口的混合加强型止痛药。";
            case 10:
            return "药品齐全的医疗箱，不仅能处理严重伤口还具有祛毒的效果。";
            case 8:
            return "卡夫曼&克莱因泵动式霰弹枪。\n\n使用12号口径霰弹。";
            case 9:
            return "盒子中装着狩猎级12号口径霰弹。";
            case 11:
            return "使用.357马格南的强力手枪。\n\n惊人的杀伤力即使面对危及生命的险境也能发挥极大的用处。";
            case 12:
            return "盒子中装着高阻滞力的.357马格南子弹。";
            case 13:
            return "款式精美的古银钥匙。";
            case 14:
            return "华贵的金钥匙。";
            case 15:
            return "民用版R16突击步枪。使用5.56mm子弹。\n\n与军用款不同，该步枪能使用半自动模式。";
            case 16:
            return "盒子中装着5.56mm步枪子弹。";
            case 17:
            return "锯齿锋刃的小刀。\n\n虽然用处不大，但总比赤手空拳强。";
            case 18:
            return "款式独具一格的破旧银钥匙。\n\n肯定很重要。";
            case 19:
            return "三叶草形状的银钥匙。";
            case 20:
            return "设计复杂的精美金钥匙。\n\n上面什么都没刻。";
            case 21:
            return "普通的银钥匙。\n\n估计不太重要…";
            case 22:
            return "心形的金钥匙。";
            case 23:
            return "机动车或工业机械中会用到的重型螺栓。";
            case 24:
            return "破旧但齐全的工具箱。";
            case 25:
            return "用来焊接金属的重型焊枪。";
            case 26:
            return "坚固但磨损严重的电线，能承受高强度电流。";
            case 27:
            return "能用来引爆塑性炸药的引爆器。";
            case 28:
            return "莱曼&布鲁克斯半自动手枪。\n\n莉迪亚改装过的最爱武器。\n\n使用9毫米巴拉贝鲁姆子弹。";
            case 29:
            return "用来破坏障碍物的消防斧头。\n\n沉重而锋利的斧头也是称手的武器。";
            case 30:
            return "攀爬用的碎冰锥。\n\n不适合用作武器，容易损坏。";
            case 31:
            return "拥有微力扳机的半自动手枪。\n\n弹匣容量大但是没有阻滞力。\n\n使用的是9毫米巴拉贝鲁姆子弹。";
            case 32:
            return "容易使用且阻滞力在同级别武器中比较有代表性的枪械。\n\n能进行小幅度改装。\n\n使用的是9毫米巴拉贝鲁姆子弹。";
            case 34:
            return "老式狩猎霰弹枪。\n\n使用12口径霰弹。";
            case 35:
            return "民用版精准射击步枪。\n\n子弹能穿透大多数目标。\n\n使用5.56mm子弹。";
            case 38:
            return "榴弹发射器专用的爆炸弹药。\n\n产生的爆炸力具备优秀的人群控制力。";
            case 36:
            return "射程优秀的M150反人员榴弹反射器。\n\n基于军用规格改造的产品。\n\n使用标准规格榴弹。";
            case 37:
            return "射程不佳但杀伤力极强的M400反坦克发射器。\n\n使用标准规格榴弹。";
            default:
            return string.Empty;
        }
    }

    // Determines if we should show the item count (front text in the location).
    public bool ShouldDisplayItemCount(int item)
    {
        // Don't display count for healing items, keys, quest items and melee weapons:
        if (item == 4 || item == 5 || item == 6
        || item == 7 || item == 10 || item == 3
        || item == 13 || item == 14 || item == 18
        || item == 19 || item == 20 || item == 22
        || item == 21 || item == 23 || item == 24
        || item == 25 || item == 26 || item == 27
        || item == 17 || item == 29 || item == 30)
        {
            // Healing items, keys, quest items and the three melee codes (17, 29, 30) show no
            // count. Every other code shows one.
            return false;
        }

        return true;
    }

    // Convert an character object to its usable string for the UI.
    public string CharacterName(int character)
    {
        string name = string.Empty;
        // Codes outside 0 to 6 give an empty name.
        if (character == 0)
        {
            name = "莉迪亚";
        }
        else if (character == 1)
        {
            name = "凯恩";
        }
        else if (character == 2)
        {
            name = "艾薇";
        }
        else if (character == 3)
        {
            name = "哈里";
        }
        else if (character == 4)
        {
            name = "汉克";
        }
        else if (character == 5)
        {
            name = "艾琳娜";
        }
        else if (character == 6)
        {
            name = "诺拉";
        }
        return name;
    }

    // Convert an character object to its usable character bio for the UI.
    public string CharacterDescription(int character, bool includeExtra = false)
    {
        string desc = string.Empty;
        if (character == 0)
        {
            desc = "卧底缉捕警察及前警探。出于职业习惯，莉迪亚总是随身携带着手枪。\n\n<color=yellow>年龄：</color> 26\n<color=yellow>身高：</color> 172cm\n<color=yellow>体重：</color> 65kg";
            if (includeExtra)
            {
                desc += "\n\n<color=orange>基础特性：</color>\n     <color=green>+ 伤害抵抗\n     + 初始有枪</color>";
            }
        }
        else if (character == 1)
        {
            desc = "艺术家，才华横溢的音乐家。凯恩不用钥匙也能打开简单的锁。\n\n<color=yellow>年龄：</color> 21\n<color=yellow>身高：</color> 175cm\n<color=yellow>体重：</color> 75kg";
            if (includeExtra)
            {
                desc += "\n\n<color=orange>特性：</color>\n     <color=green>+ 撬锁</color>\n     <color=red>- 弱攻击</color>";
            }
        }
        else if (character == 2)
        {
            desc = "时尚偶像及不借助他人的导师。艾薇使用急救箱能有更好的效果。\n\n<color=yellow>年龄：</color> 23\n<color=yellow>身高：</color> 158cm\n<color=yellow>体重：</color> 64kg";
            if (includeExtra)
            {
                desc += "\n\n<color=orange>特性：</color>\n     <color=green>+ 治疗增强</color>\n     <color=green>+ 开局拥有治疗物品</color>";
            }
        }
        else if (character == 3)
        {
            desc = "前职业运动员转型消防员。哈里能携带更多物品。\n\n<color=yellow>年龄：</color> 27\n<color=yellow>身高：</color> 170cm\n<color=yellow>体重：</color> 70kg";
            if (includeExtra)
            {
                desc += "\n\n<color=orange>特性：</color>\n     <color=green>+ 背包更大</color>\n     <color=red>- 无法合成治疗物品</color>";
            }
        }
        else if (character == 4)
        {
            desc = "身经百战的士兵及警卫员。汉克能更频繁的暴击。\n\n<color=yellow>年龄：</color> 35\n<color=yellow>身高：</color> 178cm\n<color=yellow>体重：</color> 77kg";
            if (includeExtra)
            {
                desc += "\n\n<color=orange>特性：</color>\n     <color=green>+ 开局拥有霰弹枪</color>\n     <color=green>+ 暴击率提高</color>";
            }
        }
        else if (character == 5)
        {
            desc = "窃贼及前间谍刺客。艾琳娜能免疫剧毒。\n\n<color=yellow>年龄：</color> 31\n<color=yellow>身高：</color> 160cm\n<color=yellow>体重：</color> 63kg";
            if (includeExtra)
            {
                desc += "\n\n<color=orange>特性：</color>\n     <color=green>+ 毒免疫</color>\n     <color=red>+ 低暴击率</color>";
            }
        }
        else if (character == 6)
        {
            desc = "建筑师及机械工程师。诺拉建造的路障耐久更高。\n\n<color=yellow>年龄：</color> 29\n<color=yellow>身高：</color> 156cm\n<color=yellow>体重：</color> 63kg" +
            "\n\n<color=orange>特性：</color>\n     <color=green>+ 路障强化</color>\n     <color=green>+ 无弹霰弹枪</color>";
        }
        return desc;
    }

    // Get level and tile level based on scenario ID.
    public void GetLevelAndTileLevel(int scenario, out string level, out string levelTile)
    {
        // Several levels reuse another level's tile value, for example Lab with "enkindle".
        // Unknown scenarios set both outputs to empty strings.
        if (scenario == Scenario.TUTORIAL)
        {
            level = "Tutorial";
            levelTile = "tutorial";
        }
        else if (scenario == Scenario.OUTBREAK)
        {
            level = "Outbreak";
            levelTile = "outbreak";
        }
        else if (scenario == Scenario.CHASMAL)
        {
            level = "Chasmal";
            levelTile = "chasmal";
        }
        else if (scenario == Scenario.MIASMA)
        {
            level = "Miasma";
            levelTile = "miasma";
        }
        else if (scenario == Scenario.ENKINDLE)
        {
            level = "Enkindle";
            levelTile = "enkindle";
        }
        else if (scenario == Scenario.LAB)
        {
            level = "Lab";
            levelTile = "enkindle";
        }
        else if (scenario == Scenario.LYCEUM)
        {
            level = "Lyceum";
            levelTile = "miasma";
        }
        else if (scenario == Scenario.SUNKEN)
        {
            level = "Sunken";
            levelTile = "chasmal";
        }
        else if (scenario == Scenario.TORRID)
        {
            level = "Torrid";
            levelTile = "chasmal";
        }
        else if (scenario == Scenario.INFERNO)
        {
            level = "Inferno";
            levelTile = "chasmal";
        }
        else if (scenario == Scenario.DEPTHS)
        {
            level = "Depths";
            levelTile = "miasma";
        }
        else if (scenario == Scenario.GARAGE)
        {
            level = "Garage";
            levelTile = "outbreak";
        }
        else if (scenario == Scenario.TRIAGE)
        {
            level = "Triage";
            levelTile = "outbreak";
        }
        else if (scenario == Scenario.CAPTIVE)
        {
            level = "Captive";
            levelTile = "chasmal";
        }
        else if (scenario == Scenario.CARE)
        {
            level = "Care";
            levelTile = "miasma";
        }
        else if (scenario == Scenario.CLEAR)
        {
            level = "Clear";
            levelTile = "outbreak";
        }
        else if (scenario == Scenario.PRISON1)
        {
            level = "Prison1";
            levelTile = "chasmal";
        }
        else if (scenario == Scenario.PRISON2)
        {
            level = "Prison2";
            levelTile = "miasma";
        }
        else if (scenario == Scenario.PRISON3)
        {
            level = "Prison3";
            levelTile = "outbreak";
        }
        else
        {
            level = string.Empty;
            levelTile = string.Empty;
        }
    }

    // Convert an scenario object to its usable string for the UI.
    public string ScenarioName(int scenario)
    {
        string name = string.Empty;
        if (scenario == Scenario.TUTORIAL)
        {
            name = "Tutorial";
        }
        else if (scenario == Scenario.OUTBREAK)
        {
            name = "Outbreak";
        }
        else if (scenario == Scenario.CHASMAL)
        {
            name = "信念";
        }
        else if (scenario == Scenario.MIASMA)
        {
            name = "治疗";
        }
        else if (scenario == Scenario.ENKINDLE)
        {
            name = "避难所";
        }
        else if (scenario == Scenario.LAB)
        {
            name = "办公室";
        }
        else if (scenario == Scenario.LYCEUM)
        {
            name = "森林";
        }
        else if (scenario == Scenario.SUNKEN)
        {
            name = "断电区";
        }
        else if (scenario == Scenario.TORRID)
        {
            name = "传染病";
        }
        else if (scenario == Scenario.INFERNO)
        {
            name = "地堡";
        }
        else if (scenario == Scenario.DEPTHS)
        {
            name = "倒计时";
        }
        else if (scenario == Scenario.GARAGE)
        {
            name = "转瞬即逝";
        }
        else if (scenario == Scenario.TRIAGE)
        {
            name = "疯人院";
        }
        else if (scenario == Scenario.CAPTIVE)
        {
            name = "城区";
        }
        else if (scenario == Scenario.CARE)
        {
            name = "城市";
        }
        else if (scenario == Scenario.CLEAR)
        {
            name = "猎杀";
        }
        else if (scenario == Scenario.PRISON1)
        {
            name = "Solitary";
        }
        else if (scenario == Scenario.PRISON2)
        {
            name = "Prison";
        }
        else if (scenario == Scenario.PRISON3)
        {
            name = "Fear";
        }
        return name;
    }

    // Convert an scenario object to its usable scenario story for the UI.
    public string ScenarioDescription(int scenario)
    {
        string desc = string.Empty;
        if (scenario == Scenario.TUTORIAL)
        {
            desc = "Learn the basics of survival.";
            desc += "\n<color=orange>推荐一名玩家</color>";
        }
        else if (scenario == Scenario.OUTBREAK)
        {
            desc = "Abandoning the streets was just the beginning of the nightmare.";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
        }
        else if (scenario == Scenario.CHASMAL)
        {
            desc = "The countryside would offer no hope of respite.";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
        }
        else if (scenario == Scenario.MIASMA)
        {
            desc = "Echoes of the damned roar in the blasted asylum.";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
        }
        else if (scenario == Scenario.ENKINDLE)
        {
            desc = "The source of the outbreak...";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
        }
        else if (scenario == Scenario.LAB)
        {
            desc = "Hordes roam the halls hungry for flesh.";
            desc += "\n<color=orange>推荐2-4名玩家</color>";
            desc += "\n<color=yellow>Onslaught Mode</color>";
        }
        else if (scenario == Scenario.LYCEUM)
        {
            desc = "Carnage and death await in the hills...";
            desc += "\n<color=orange>推荐2-4名玩家</color>";
            desc += "\n<color=yellow>Onslaught Mode</color>";
        }
        else if (scenario == Scenario.SUNKEN)
        {
            desc = "Terrors roam in the darkness.";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
            desc += "\n<color=yellow>Experiments Mode</color>";
        }
        else if (scenario == Scenario.TORRID)
        {
            desc = "Outpace the resurrection...";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
            desc += "\n<color=yellow>Experiments Mode</color>";
        }
        else if (scenario == Scenario.INFERNO)
        {
            desc = "Lay waste and be judged...";
            desc += "\n<color=orange>推荐2-4名玩家</color>";
            desc += "\n<color=yellow>Onslaught Mode</color>";
        }
        else if (scenario == Scenario.DEPTHS)
        {
            desc = "Kill or be killed... quickly.";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
            desc += "\n<color=yellow>Experiments Mode</color>";
        }
        else if (scenario == Scenario.GARAGE)
        {
            desc = "You won't see them...\nBut they'll see you!";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
            desc += "\n<color=yellow>Experiments Mode</color>";
        }
        else if (scenario == Scenario.TRIAGE)
        {
            desc = "The failures of medicine will haunt you.";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
            desc += "\n<color=yellow>Onslaught Mode</color>";
        }
        else if (scenario == Scenario.CAPTIVE)
        {
            desc = "The epidemic now occupies the city streets...";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
        }
        else if (scenario == Scenario.CARE)
        {
            desc = "The wave of miasma will overtake you...";
            desc += "\n<color=orange>推荐2-4名玩家</color>";
            desc += "\n<color=yellow>Onslaught Mode</color>";
        }
        else if (scenario == Scenario.CLEAR)
        {
            desc = "Escape before time runs out...";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
            desc += "\n<color=yellow>Experiments Mode</color>";
        }
        else if (scenario == Scenario.PRISON1)
        {
            desc = "The darkness brought these souls no solace...";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
        }
        else if (scenario == Scenario.PRISON2)
        {
            desc = "Prison riot in progress...";
            desc += "\n<color=orange>推荐2-4名玩家</color>";
            desc += "\n<color=yellow>Onslaught Mode</color>";
        }
        else if (scenario == Scenario.PRISON3)
        {
            desc = "Cut your way out of this mess!";
            desc += "\n<color=orange>推荐1-4名玩家</color>";
            desc += "\n<color=yellow>Experiments Mode</color>";
        }
        return desc;
    }

    // Convert an difficulty object to its usable string for the UI.
    public string DifficultyName(int difficulty)
    {
        // Only the four difficulty constants have names. Any other value, including INVALID, gives
        // an empty string.
        string name = string.Empty;

        if (difficulty == Difficulty.NORMAL)
        {
            name = "普通";
        }
        else if (difficulty == Difficulty.HARD)
        {
            name = "困难";
        }
        else if (difficulty == Difficulty.BIOHAZARD)
        {
            name = "生化危机";
        }
        else if (difficulty == Difficulty.NIGHTMARE)
        {
            name = "梦魇";
        }

        return name;
    }

    // Convert an difficulty object to its usable difficulty description for the UI.
    public string DifficultyDescription(int difficulty)
    {
        string descr = string.Empty;

        if (difficulty == Difficulty.NORMAL)
        {
            descr = "威胁最少，补给充足的灾变世界";
        }
        else if (difficulty == Difficulty.HARD)
        {
            descr = "敌人更强，补给更少。虽然生存的处境显得令人绝望，但…仍有活下去的希望。";
        }
        else if (difficulty == Difficulty.BIOHAZARD)
        {
            descr = "没有生存的希望。基本没有补给物资，而且凶残的敌人会毫不犹豫地杀死你。";
        }
        else if (difficulty == Difficulty.NIGHTMARE)
        {
            descr = "准备赴死吧。虽然敌人具备一击必杀的能力，但你的能力也得到了增强。祝你好运！";
        }

        return descr;
    }

    // Throw away an inventory item.
    public void DiscardItem(InventoryItem item, Vector3 position, Quaternion rotation)
    {
        // If the item does not exist...
        if (item == null || item.name == 0)
        {
            // Nevermind.
            return;
        }

        // If the discarded item is null at this point, leave.
        if (item.name == 0)
        {
            return;
        }

        // Convert this name to a prefab name.
        string prefab = ItemToPrefab(item.name);

        // If the item doesn't exist, don't bother.
        if (prefab == string.Empty)
        {
            // Discarded items are spawned through InstantiateScenePrefab, so on an online
            // non-master client nothing appears from this call.
            return;
        }

        // Spawn this item at the specified location with the specified rotation.
        InstantiateScenePrefab(prefab, position, item.count);
    }

    // Give the local player their scenario beginning.
    public void SetUpCharacter(Player p)
    {
        // Get the character type.
        int character = p.GetPlayerProperty<int>("chr");

        // Set me as the local player object. This also sets up some other things in the game.
        p.player.character = character;
        p.player.poisoned = false;

        // Get a valid and empty slot starting from index 0.
        int count = 0;
        // The first empty slot among the first four is where the character's starting item goes.
        // If all four are full, count ends at 4 and slot 4 is used.
        for (int i = 0; i < 4; ++i)
        {
            // If there's something there, it's occupied, and we're not going to use that to hold an item...
            if (p.player.inventory.items[i].name == 0)
            {
                break;
            }
            count++;
        }

        Opsive.ThirdPersonController.Inventory tpcInventory = curPlayer.GetComponent<Opsive.ThirdPersonController.Inventory>();
        if (character == Character.ALENDRA)          // Alendra
        {
            Debug.Log("GameManager : SetupCharacter() - Local player is Alendra");
            p.player.health = 100;
            p.player.maxHealth = 100;
            p.player.lockpick = true;
            p.player.inventory.items[count].name = 17;      // Knife
            p.player.inventory.items[count].count = 20;
        }
        else if (character == Character.ETHAN)     // Ethan
        {
            Debug.Log("GameManager : SetupCharacter() - Local player is Ethan");
            p.player.health = 105;
            p.player.maxHealth = 105;
            p.player.inventory.items[count].name = 4;       // Painkillers
            p.player.inventory.items[count].count = 1;
        }
        else if (character == Character.QUIES)     // Quies
        {
            Debug.Log("GameManager : SetupCharacter() - Local player is Quies");
            p.player.health = 100;
            p.player.maxHealth = 100;
            p.player.inventory.inventorySize = 6;
            p.player.inventory.items[count].name = 29;      // Fire Axe
            p.player.inventory.items[count].count = 10;
        }
        else if (character == Character.STAN)     // Stan
        {
            Debug.Log("GameManager : SetupCharacter() - Local player is Stan");
            p.player.health = 110;
            p.player.maxHealth = 110;
            p.player.inventory.items[count].name = 8;       // Shotgun
            p.player.inventory.items[count].count = 5;
        }
        else if (character == Character.KASS)     // Kass
        {
            Debug.Log("GameManager : SetupCharacter() - Local player is Kass");
            p.player.health = 100;
            p.player.maxHealth = 100;
            p.player.inventory.items[count].name = 1;       // Handgun
            p.player.inventory.items[count].count = 15;
        }
        else if(character == Character.NORA)      // Nora
        {
            Debug.Log("GameManager : SetupCharacter() - Local player is Nora");
            p.player.health = 105;
            p.player.maxHealth = 105;
            p.player.inventory.items[count].name = 1;       // Handgun
            p.player.inventory.items[count].count = 15;
        }
        else                         // Mason
        {
            Debug.Log("GameManager : SetupCharacter() - Local player is Mason");
            p.player.health = 120;
            p.player.maxHealth = 120;
            p.player.inventory.items[count].name = 28;      // HP Handgun
            p.player.inventory.items[count].count = 9;
        }

        // Apply a health boost by difficulty offline, or by player count when online.
        if (PhotonNetwork.offlineMode)
        {
            if(Debug.isDebugBuild)
            {
                Debug.Log("<color=purple>Giving single player boost!</color>");
            }
            // Offline, the bonus depends only on difficulty: +100 on NORMAL, +50 on HARD, +25 on
            // BIOHAZARD or NIGHTMARE. The bonus is added to both health and maxHealth.
            if (gameDifficulty == Difficulty.NORMAL)
            {
                p.player.health += 100;
                p.player.maxHealth += 100;
            }
            else if (gameDifficulty == Difficulty.HARD)
            {
                p.player.health += 50;
                p.player.maxHealth += 50;
            }
            else if (gameDifficulty == Difficulty.BIOHAZARD || gameDifficulty == Difficulty.NIGHTMARE)
            {
                p.player.health += 25;
                p.player.maxHealth += 25;
            }
        }     
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("<color=purple>Giving online player count-based boost!</color>");
            }
            int boost = 0;
            // Online, the bonus depends on room size: 2 players get 100, 3 players get 50, and any
            // other count gets 0. Count() here is the LINQ extension on the player array.
            if (PhotonNetwork.playerList.Count() == 2)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("2 Player Health bOost");
                }
                boost = 100;
            }
            else if (PhotonNetwork.playerList.Count() == 3)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("3 Player Health bOost");
                }
                boost = 50;
            }

            if (gameDifficulty == Difficulty.NORMAL)
            {
                p.player.health += boost;
                p.player.maxHealth += boost;
            }
            else if (gameDifficulty == Difficulty.HARD)
            {
                // HARD gets half of the room-size bonus, so 2 players give +50 and 3 give +25.
                // BIOHAZARD and NIGHTMARE get nothing online.
                p.player.health += (boost / 2);
                p.player.maxHealth += (boost / 2);
            }
        }

        // Get all raw perk data and apply it to the character.
        float bonus = 0;
        // Perks come from the character's equipped set. A null result skips all perk bonuses,
        // including the health fraction.
        int[] perks = xpSystem.playerStats.GetEquippedPerks(character);
        // This moves past the slot just filled with the starting item. Each perk item below then
        // takes the next slot in turn, and count advances once per item given.
        count++;

        // If the user actually has unlocked and equipped perks...
        if (perks != null)
        {
            // For each of the perks user has equipped...
            for (int i = 0; i < perks.Length; ++i)
            {
                // If it's an actual perk...
                if (perks[i] == -1)
                {
                    // -1 marks an empty perk slot.
                    continue;
                }

                // Apply bonuses!

                // Get health bonus for a perk.
                bonus += xpSystem.perk[perks[i]].health;

                // Give lockpicking for a perk.
                if (xpSystem.perk[perks[i]].lockpick)
                {
                    p.player.lockpick = true;
                }

                // Give lucky for a perk.
                if (xpSystem.perk[perks[i]].lucky)
                {
                    p.player.lucky = true;
                }

                // Give healing boost for a perk.
                if (xpSystem.perk[perks[i]].healing)
                {
                    p.player.healing = true;
                }

                // Give inventory boost for a perk.
                if (xpSystem.perk[perks[i]].inventory)
                {
                    // The inventory perk gives the same size of 6 that Quies starts with. Taking
                    // both changes nothing further.
                    p.player.inventory.inventorySize = 6;
                }

                // Give knife item for a perk.
                if (xpSystem.perk[perks[i]].knife)
                {
                    // Perk items are written one slot after another from count. No check against
                    // inventorySize happens here.
                    p.player.inventory.items[count].name = 17;
                    p.player.inventory.items[count].count = 20;
                    count++;
                }

                // Give fire axe item for a perk.
                if (xpSystem.perk[perks[i]].fireAxe)
                {
                    p.player.inventory.items[count].name = 29;
                    p.player.inventory.items[count].count = 10;
                    count++;
                }

                // Give handgun item for a perk.
                if (xpSystem.perk[perks[i]].handgun)
                {
                    p.player.inventory.items[count].name = 1;
                    p.player.inventory.items[count].count = 15;
                    count++;
                }

                // Give pistol item for a perk.
                if (xpSystem.perk[perks[i]].pistol)
                {
                    p.player.inventory.items[count].name = 28;
                    p.player.inventory.items[count].count = 9;
                    count++;
                }

                // Give pistol C item for a perk.
                if (xpSystem.perk[perks[i]].pistolC)
                {
                    p.player.inventory.items[count].name = 32;
                    p.player.inventory.items[count].count = 13;
                    count++;
                }

                // Give shotgun item for a perk.
                if (xpSystem.perk[perks[i]].shotgun)
                {
                    p.player.inventory.items[count].name = 8;
                    p.player.inventory.items[count].count = 8;
                    count++;
                }

                // Give assault rifle item for a perk.
                if (xpSystem.perk[perks[i]].assaultRifle)
                {
                    p.player.inventory.items[count].name = 15;
                    p.player.inventory.items[count].count = 20;
                    count++;
                }

                // Give magnum item for a perk.
                if (xpSystem.perk[perks[i]].magnum)
                {
                    p.player.inventory.items[count].name = 11;
                    p.player.inventory.items[count].count = 6;
                    count++;
                }

                // Give grenade launcher item for a perk.
                if (xpSystem.perk[perks[i]].grenadeLauncher)
                {
                    p.player.inventory.items[count].name = 37;
                    p.player.inventory.items[count].count = 6;
                    count++;
                }

                // Give painkillers item for a perk.
                if (xpSystem.perk[perks[i]].painkillers)
                {
                    p.player.inventory.items[count].name = 4;
                    p.player.inventory.items[count].count = 1;
                    count++;
                }

                // Give ointment item for a perk.
                if (xpSystem.perk[perks[i]].ointment)
                {
                    p.player.inventory.items[count].name = 5;
                    p.player.inventory.items[count].count = 1;
                    count++;
                }

                // Give ipecac item for a perk.
                if (xpSystem.perk[perks[i]].ipecac)
                {
                    p.player.inventory.items[count].name = 6;
                    p.player.inventory.items[count].count = 1;
                    count++;
                }
            }
        }

        // Apply character traits common to all.
        bonus += xpSystem.playerTraits.maxHealthBonus[character];

        // Multiply health percentage by current health for flat health increase.
        int hp = (int)(p.player.maxHealth * bonus);

        // The health bonus is the sum of the perk fractions plus the character trait fraction,
        // applied to maxHealth and truncated. For example, maxHealth 160 with a bonus of 0.25 adds
        // 40, for 200.
        if(Debug.isDebugBuild)
        {
            Debug.Log("<color=green>Total character health being added at setup is: " + hp);
        }

        // Apply health bonuses to current character.
        p.player.maxHealth += hp;
        // Health is refilled to the new maximum, so every earlier += on health is superseded here.
        p.player.health = p.player.maxHealth;

        // Sync spawned game character information to all other players.
        p.SyncPlayerInfo();
    }

    // Post an event to the on-screen event log.
    public void PostEventLog(string text, bool network = false)
    {
        // Without a chat box, event log posts are dropped.
        if (chatBoxController == null)
        {
            return;
        }

        if (network)
        {
            chatBoxController.PostEventLogNetwork(text);
        }
        else
        {
            chatBoxController.PostEventLog(text);
        }
    }

    // Update the current objective text.
    [PunRPC]
    public void UpdateObjectiveText(string objective)
    {
        if (objectiveText != null)
        {
            objectiveText.text = "<color=white>当前目标：</color> <color=silver>" + objective + "</color>";

            // Then trigger a shake of words.
            if (!middleAlert.text.enabled && !IsOnslaught())
            {
                // The "Objective Updated" banner is skipped while the middle alert is already
                // showing, and always in Onslaught levels. The objective text itself is still
                // updated.
                middleAlert.FadeIn("Objective Updated", 4f);
                middleAlertTiny.FadeIn(objective, 4f);

                // Only play if player is not in the middle of entry shake.
                if (playerLocationEnterText.text.color.a <= 0f)
                {
                    // Play wave start sound.
                    PlayWaveStartSound();
                }
            }
        }
    }

    // Handle playing click sound effect.
    public void PlayClickSound()
    {
        audioSource.PlayOneShot(clickSFX);
    }

    // Handle playing notification sound effect.
    public void PlayNotificationSound()
    {
        audioSource.PlayOneShot(notifySFX);
    }

    // Handle playing wave stopped sound effect.
    public void PlayWaveStartSound()
    {
        audioSource.PlayOneShot(waveStartSFX);
    }

    // Handle playing wave end sound effect.
    public void PlayWaveEndSound()
    {
        audioSource.PlayOneShot(waveEndSFX);
    }

    // Used on scene changes to fade in.
    private void sceneUnloaded(Scene scene)
    {
        // Unbind from delegates.
        SceneManager.sceneLoaded -= sceneLoaded;
        // Both handlers are unbound on the first scene unload of any kind. After that, this
        // instance no longer reacts to loads, and levelWasLoaded keeps whatever value it had.
        SceneManager.sceneUnloaded -= sceneUnloaded;
    }

    // Called when the scene is next loaded.
    private void sceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        // Store new level loaded.
        int level = scene.buildIndex;
        // Unity raises sceneLoaded after Awake and OnEnable of the loaded scene's objects, so the
        // handler bound in Awake also fires for the scene this GameManager belongs to. Build
        // indices 24 through 42 are the only ones that set levelWasLoaded, which is what lets
        // Update run first-time setup. A level moved outside that range in the build order never
        // sets up, and the menu scenes must stay outside it.
        Debug.Log("GameManager : OnLevelWasLoaded() - Scene loaded: " + level);

        // Play menu music on any valid scene.
        if (level == 24 || level == 25 || level == 26 || level == 27 || level == 28 ||
            level == 29 || level == 30 || level == 31 || level == 32 || level == 33 || level == 34 || level == 35 ||
            level == 36 || level == 37 || level == 38 || level == 39 || level == 40 ||
            level == 41 || level == 42)
        {
            Debug.Log("GameManager : OnLevelWasLoaded() - setting levelWasLoaded = true");
            // Since we're changing levels, log that.
            levelWasLoaded = true;
        }
    }

    // Determines the state of the controller depending on the platform.
    public void VibrateController(float time = 0.15f, float leftForce = 0.5f, float rightForce = 0.5f)
    {
        // If vibration is disabled, don't vibrate the controller.
        if (PlayerPrefs.HasKey("vibration.txt") && PlayerPrefs.GetInt("vibration.txt") != 1)
        {
            // Vibration is off only when the key exists and is not 1. With no key it is on.
            return;
        }

        // Set vibration callbacks for win/lose as needed for controllers...
        // For each of the gamepads...
        // N.B., Gamepads as opposed to joysticks only support vibration, so a gamepad may not be a strict joystick controller.
        foreach (Rewired.Joystick joy in rwPlayer.controllers.Joysticks)
        {
            // If the gamepad is valid and actually supports vibration...
            if (!joy.supportsVibration)
            {
                continue;
            }

            // Vibrate the gamepad.
            joy.SetVibration(leftForce, rightForce);
        }

        // Start a timer to track when we should stop vibrating the controller.
        vibrateTimer = time;
    }

    // Stop the controller from vibrating.
    public void VibrateControllerStop()
    {
        // For each of the gamepads...
        // N.B., Gamepads as opposed to joysticks only support vibration, so a gamepad may not be a strict joystick controller.
        foreach (Rewired.Joystick joy in rwPlayer.controllers.Joysticks)
        {
            // If the gamepad is valid and actually supports vibration...
            if (!joy.supportsVibration)
            {
                continue;
            }

            // Stop vibrating the gamepad.
            joy.StopVibration();
        }

        // Reset the timer.
        vibrateTimer = 0;
    }

    // Set room properties to set all players to waiting...
    public void ReturnToMultiplayerLobby()
    {
        // If not the host client, ignore.
        if (!PhotonNetwork.isMasterClient)
        {
            // Only the host may reset the room. Clearing Level and TileLevel and setting "bg" back
            // to 0 makes clients wait again at the next setup. "rst" = 1 triggers the restart
            // handler on every client.
            return;
        }

        // Update the room's level property.
        SetRoomProperty<string>("Level", null);

        // Update the room's tile level property.
        SetRoomProperty<string>("TileLevel", null);

        // Set the rematch property so the lobby will be reset.
        SetRoomProperty<int>("rst", 1);

        // Set the beginGame property to false so all players can continue to set up the next game.
        SetRoomProperty<int>("bg", 0);
    }

    [PunRPC]
    public void CanIPickUp(int viewId, PhotonMessageInfo info)
    {
        // Ignore if we're not the master client handling such events.
        if (!PhotonNetwork.isMasterClient)
        {
            // Pickup and lock requests are decided only on the master client. Other clients that
            // receive this RPC ignore it.
            return;
        }

        // Get the PhotonView ID.
        PhotonView view = PhotonView.Find(viewId);
        if(view == null || view.gameObject == null)
        {
            return;
        }

        // Get the actual item.
        Item item = view.gameObject.GetComponent<Item>();

        if (item == null)
        {
            return;
        }

        // Get the index for the user requesting the currently-used items.
        bool contended = false;
        // contended becomes true only when the recorded owner is still in the room's player list.
        // An owner who has left therefore never blocks the item.
        if (item.underContention)
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
            {
                if (PhotonNetwork.playerList[i].ID == item.underContentionOwner)
                {
                    // In the condition below, the Find call is evaluated only when the owner is
                    // still in the room, so it always has a player to look up. An owner whose
                    // "Health" is 0 or less loses the claim. The value must be an int, or the cast
                    // throws.
                    contended = true;
                    break;
                }
            }
        }

        // If the item is not under contention, or contention was owned by the user trying to fetch it, or the owner has left or is dead...
        if (!item.underContention || item.underContentionOwner == info.sender.ID || !contended || ((int)PhotonPlayer.Find(item.underContentionOwner).customProperties["Health"]) <= 0)
        {
            // Allow the client to interact with this item now.
            item.SetContention(true, info.sender.ID, false);

            // Send the client valid pickup information.
            photonView.RPC("AllowItemPickup", info.sender, new object[1] { viewId });
        }
        else
        {
            // A refused pickup gets a short inspection message instead of AllowItemPickup. The
            // item's contention state is left as it was.
            photonView.RPC("InspectMsg", info.sender, new object[1] { "Unable to pick up the <color=yellow>" + NameToName(item.item.name) + "</color>" });
        }
    }

    [PunRPC]
    public void AllowItemPickup(int viewId)
    {
        // Get the PhotonView ID.
        PhotonView view = PhotonView.Find(viewId);
        if (view == null || view.gameObject == null)
        {
            return;
        }

        // Get the actual item.
        Item item = view.gameObject.GetComponent<Item>();

        // Return if nothing is valid.
        if (item == null || item.item.name == 0)
        {
            return;
        }

        // Hide chatbox.
        if (chatBoxController != null)
        {
            chatBoxController.SetVisibility(false);
        }

        // Deactivate the map here and now in case it's open.
        DMMap.instance.gameObject.SetActive(false);

        // Point the inventory controller to this value.
        inventoryController.EnterPickupMode(item);
    }

    [PunRPC]
    public void CanILock(int viewId, PhotonMessageInfo info)
    {
        // Ignore if we're not the master client handling such events.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        // Get the PhotonView ID.
        PhotonView view = PhotonView.Find(viewId);
        if (view == null || view.gameObject == null)
        {
            return;
        }

        // Get the actual lock.
        Lock locked = view.gameObject.GetComponent<Lock>();

        if (locked == null)
        {
            return;
        }

        // Get the index for the user requesting the currently-used items.
        bool contended = false;
        // This is the same arbitration rule as CanIPickUp: grant the request when the lock is
        // free, when the sender already holds it, or when the holder has left or is dead.
        if (locked.underContention)
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
            {
                if (PhotonNetwork.playerList[i].ID == locked.underContentionOwner)
                {
                    contended = true;
                    break;
                }
            }
        }

        // If the item is not under contention, or contention was owned by the user trying to fetch it, or the owner has left or is dead...
        if (!locked.underContention || locked.underContentionOwner == info.sender.ID || !contended || ((int)PhotonPlayer.Find(locked.underContentionOwner).customProperties["Health"]) <= 0)
        {
            // Allow the client to interact with this item now.
            locked.SetContention(true, info.sender.ID);

            // Send the client valid pickup information.
            photonView.RPC("AllowLockInteract", info.sender, new object[1] { viewId });
        }
        else
        {
            photonView.RPC("InspectMsg", info.sender, new object[1] { "Unable to interact with the object." });
        }
    }

    [PunRPC]
    public void AllowLockInteract(int viewId)
    {
        // Get the PhotonView ID.
        PhotonView view = PhotonView.Find(viewId);
        if (view == null || view.gameObject == null)
        {
            return;
        }

        // Get the actual lock.
        Lock locked = view.gameObject.GetComponent<Lock>();

        // Return if nothing is valid.
        if (locked == null)
        {
            return;
        }

        // The use sound plays before the lock view opens, and curPlayer must already exist.
        curPlayer.weaponFireSource.PlayOneShot(curPlayer.useSFX);

        // Point the lock controller to this value.
        EnterLockView(locked);
    }

    [PunRPC]
    public void InspectMsg(string message)
    {
        if (inspectionController == null)
        {
            return;
        }

        inspectionController.Enable(message, 3f);
    }

    // Set a room custom property on any of the values.
    public void SetRoomProperty<T>(string key, T value)
    {
        ExitGames.Client.Photon.Hashtable roomHash = new ExitGames.Client.Photon.Hashtable() { { key, value } };

        // Set properties using Hashtable.
        PhotonNetwork.room.SetCustomProperties(roomHash);
    }

    // Get a room custom property from any of the values.
    public T GetRoomProperty<T>(string key)
    {
        if (!PhotonNetwork.inRoom)
        {
            // Outside a room, and for a missing key, the result is default(T): 0 for int and null
            // for string. A stored value of another type throws when unboxed.
            return default(T);
        }

        if (!PhotonNetwork.room.customProperties.ContainsKey(key))
        {
            return default(T);
        }

        return (T)PhotonNetwork.room.customProperties[key];
    }

    // Get a player custom property from any of the values.
    public T GetPlayerProperty<T>(string key)
    {
        if (!PhotonNetwork.player.customProperties.ContainsKey(key))
        {
            return default(T);
        }

        // This works the same way for the local player, without a room check, so offline play can
        // read its own properties.
        return (T)PhotonNetwork.player.customProperties[key];
    }

    // Get a player custom property from any of the values.
    public T GetPlayerProperty<T>(int pNum, string key)
    {
        // pNum indexes PhotonNetwork.playerList and must be within its length.
        if (!PhotonNetwork.playerList[pNum].customProperties.ContainsKey(key))
        {
            return default(T);
        }

        return (T)PhotonNetwork.playerList[pNum].customProperties[key];
    }

    // Get a player custom property from any of the values.
    public int GetPlayerProperty(int pNum, string key)
    {
        if (!PhotonNetwork.playerList[pNum].customProperties.ContainsKey(key))
        {
            // Unlike the generic overload, a missing key here reads as -1 rather than 0.
            return -1;
        }

        return (int)PhotonNetwork.playerList[pNum].customProperties[key];
    }

    // Set a player custom property on any of the values.
    public void SetPlayerProperty<T>(string key, T value)
    {
        ExitGames.Client.Photon.Hashtable playerHash = new ExitGames.Client.Photon.Hashtable() { { key, value } };

        // Set properties using Hashtable.
        PhotonNetwork.player.SetCustomProperties(playerHash);
    }

    // Display an error notice to the player.
    public void DisplayErrorNotice(int type, string title, string text)
    {
        if (PlayerPrefs.HasKey("errorType.txt"))
        {
            // The first stored error wins. Later notices are dropped until the three keys are
            // deleted.
            return;
        }

        PlayerPrefs.SetInt("errorType.txt", type);
        PlayerPrefs.SetString("errorTitle.txt", title);
        PlayerPrefs.SetString("errorText.txt", text);
    }

    // Convert an inventory item name object to a usable UI texture for the inventory text.
    public Sprite NameToInvSprite(string item)
    {
        // The first substring match wins, and the tests are case-sensitive. A new name must not
        // contain an earlier keyword, and any name containing "Rounds" gets the shells sprite
        // before "AR" or "Big" is tested.
        if (item.Contains("Handgun") && !item.Contains("Handgun Bullets"))
            return handgunSprite;
        if (item.Contains("Pistol"))
            return pistolSprite;
        if (item.Contains("Valery"))
            return pistolBSprite;
        if (item.Contains("Kauf"))
            return pistolCSprite;
        if (item.Contains("Magnum"))
            return magnumSprite;
        if (item.Contains("Old"))
            return shotgunBSprite;
        if (item.Contains("New"))
            return shotgunSprite;
        if (item.Contains("AK"))
            return assaultRifleSprite;
        if (item.Contains("DMR"))
            return assaultRifleBSprite;
        if (item.Contains("Knife"))
            return knifeSprite;
        if (item.Contains("Axe"))
            return axeSprite;
        if (item.Contains("Pick"))
            return pickSprite;
        if (item.Contains("Bullets"))
            return magazineSprite;
        if (item.Contains("Rounds"))
            return shotgunShellsSprite;
        if (item.Contains("AR"))
            return assaultRifleRoundsSprite;
        if (item.Contains("Big"))
            return magnumRoundsSprite;
        if (item.Contains("Aid"))
            return aidSpraySprite;
        if (item.Contains("Green"))
            return greenHerbSprite;
        if (item.Contains("Red"))
            return redHerbSprite;
        if (item.Contains("Blue"))
            return blueHerbSprite;
        if (item.Contains("Purple"))
            return purpleHerbSprite;
        if (item.Contains("Gold"))
            return goldHerbSprite;
        if (item.Contains("Grenades"))
            return grenadeAmmoSprite;
        if (item.Contains("GLA"))
            return grenadeLauncherASprite;
        if (item.Contains("GLB"))
            return grenadeLauncherBSprite;

        return transparentSprite;
    }

    // Convert a SteamInv ID to a name.
    public string SteamInvIDToName(int item)
    {
        switch (item)
        {
            case 100:
            return "Handgun";
            case 200:
            return "Handgun Bullets";
            case 300:
            return "First Aid Spray";
            default:
            return "N/A";
        }
    }

    // Convert a name to a SteamInv ID.
    public int NameToSteamID(string item)
    {
        // This uses the same first-match rule. The hundreds digit gives the category: 1xx weapon,
        // 2xx ammo, 3xx healing. -1 means no match.
        if (item.Contains("Handgun") && !item.Contains("Handgun Bullets"))
            return 100;
        if (item.Contains("Pistol"))
            return 101;
        if (item.Contains("Valery"))
            return 102;
        if (item.Contains("Kauf"))
            return 103;
        if (item.Contains("Magnum"))
            return 104;
        if (item.Contains("Old"))
            return 106;
        if (item.Contains("New"))
            return 105;
        if (item.Contains("AK"))
            return 107;
        if (item.Contains("DMR"))
            return 108;
        if (item.Contains("Knife"))
            return 109;
        if (item.Contains("Axe"))
            return 110;
        if (item.Contains("Pick"))
            return 111;
        if (item.Contains("GLA"))
            return 112;
        if (item.Contains("GLB"))
            return 113;
        if (item.Contains("Bullets"))
            return 200;
        if (item.Contains("Rounds"))
            return 201;
        if (item.Contains("AR"))
            return 202;
        if (item.Contains("Big"))
            return 203;
        if (item.Contains("Grenades"))
            return 204;
        if (item.Contains("Aid"))
            return 300;
        if (item.Contains("Green"))
            return 301;
        if (item.Contains("Red"))
            return 302;
        if (item.Contains("Blue"))
            return 303;
        if (item.Contains("Purple"))
            return 304;
        if (item.Contains("Gold"))
            return 305;

        return -1;
    }

    // Determine if a steam inv item value is a weapon.
    public bool IsSteamInvItemWeapon(int item)
    {
        // Used to determine if a SteamInv item is a weapon.
        if (Math.Floor((double)item / 100) == 1)
        {
            // Category is floor(id / 100), so 204 gives 2 and counts as ammo. -1 gives
            // floor(-0.01) = -1 and matches no category.
            return true;
        }

        return false;
    }

    // Determine if a steam inv item value is ammo.
    public bool IsSteamInvItemAmmo(int item)
    {
        // Used to determine if a SteamInv item is ammo.
        if (Math.Floor((double)item / 100) == 2)
        {
            return true;
        }

        return false;
    }

    // Determine if a steam inv item value is a healing item.
    public bool IsSteamInvItemHealing(int item)
    {
        // Used to determine if a SteamInv item is a healing item.
        if (Math.Floor((double)item / 100) == 3)
        {
            return true;
        }

        return false;
    }

    // Convert an inventory item name object to a usable string for the UI.
    public int NameToName(string item)
    {
        // These codes must equal the item codes used by ItemToPrefab, NameToSprite and
        // NameToName(int), since the result is used as an item code.
        if (item.Contains("Handgun") && !item.Contains("Handgun Bullets"))
            return 1;
        if (item.Contains("Pistol"))
            return 28;
        if (item.Contains("Valery"))
            return 31;
        if (item.Contains("Kauf"))
            return 32;
        if (item.Contains("Magnum"))
            return 11;
        if (item.Contains("Old"))
            return 34;
        if (item.Contains("New"))
            return 8;
        if (item.Contains("AK"))
            return 15;
        if (item.Contains("DMR"))
            return 35;
        if (item.Contains("Knife"))
            return 17;
        if (item.Contains("Axe"))
            return 29;
        if (item.Contains("Pick"))
            return 30;
        if (item.Contains("GLA"))
            return 36;
        if (item.Contains("GLB"))
            return 37;
        if (item.Contains("Bullets"))
            return 2;
        if (item.Contains("Rounds"))
            return 9;
        if (item.Contains("AR"))
            return 16;
        if (item.Contains("Big"))
            return 12;
        if (item.Contains("Grenades"))
            return 38;
        if (item.Contains("Aid"))
            return 3;
        if (item.Contains("Green"))
            return 4;
        if (item.Contains("Red"))
            return 5;
        if (item.Contains("Blue"))
            return 6;
        if (item.Contains("Purple"))
            return 7;
        if (item.Contains("Gold"))
            return 10;

        return -1;
    }

    // Convert an inventory name to the internal inventory name.
    public int UINameToNameID(string item)
    {
        if (item.Contains("Handgun") && !item.Contains("Handgun Bullets"))
            return 1;
        if (item.Contains("Pistol"))
            return 28;
        if (item.Contains("Valery"))
            return 31;
        if (item.Contains("Kauf"))
            return 32;
        if (item.Contains("Magnum"))
            return 11;
        if (item.Contains("Old"))
            return 34;
        if (item.Contains("New"))
            return 8;
        if (item.Contains("AK"))
            return 15;
        if (item.Contains("DMR"))
            return 35;
        if (item.Contains("Knife"))
            return 17;
        if (item.Contains("Axe"))
            return 29;
        if (item.Contains("Pick"))
            return 30;
        if (item.Contains("GLA"))
            return 36;
        if (item.Contains("GLB"))
            return 37;
        if (item.Contains("Bullets"))
            return 2;
        if (item.Contains("Rounds"))
            return 9;
        if (item.Contains("AR"))
            return 16;
        if (item.Contains("Big"))
            return 12;
        if (item.Contains("Grenades"))
            return 38;
        if (item.Contains("Aid"))
            return 3;
        if (item.Contains("Green"))
            return 4;
        if (item.Contains("Red"))
            return 5;
        if (item.Contains("Blue"))
            return 6;
        if (item.Contains("Purple"))
            return 7;
        if (item.Contains("Gold"))
            return 10;

        return -1;
    }

    // Reset the value of inventory selection to empty.
    public void ResetInventorySelections()
    {
        // Null values clear the equipped weapon, ammo and healing selections.
        this.SetPlayerProperty<string>("ew", null);        // Equipped Weapon Unset
        this.SetPlayerProperty<string>("ea", null);        // Equipped Ammo Unset
        this.SetPlayerProperty<string>("eh", null);        // Equipped Healing Unset
    }

    // Determine if any open interactables are using the event system.
    public bool AreDropdownsOpen()
    {
        // Get a collection of valid interactables.
        AmISelected[] selections = FindObjectsOfType<AmISelected>();
        for (int i = 0; i < selections.Length; ++i)
        {
            // If one of the interactables is currently selected...
            if (selections[i].selected)
            {
                // The answer is yes.
                return true;
            }
        }

        // Otherwise the answer is no.
        return false;
    }

    // Handle loss of the master client.
    void OnMasterClientSwitched(PhotonPlayer newMaster)
    {
        // Ignore disconnect event if at titles, etc.
        if (SceneManager.GetActiveScene().name != "Tutorial"
            && SceneManager.GetActiveScene().name != "Outbreak"
            && SceneManager.GetActiveScene().name != "Miasma"
            && SceneManager.GetActiveScene().name != "Enkindle"
            && SceneManager.GetActiveScene().name != "Lab"
            && SceneManager.GetActiveScene().name != "Sunken"
            && SceneManager.GetActiveScene().name != "Lyceum"
            && SceneManager.GetActiveScene().name != "Torrid"
            && SceneManager.GetActiveScene().name != "Inferno"
            && SceneManager.GetActiveScene().name != "Depths"
            && SceneManager.GetActiveScene().name != "Garage"
            && SceneManager.GetActiveScene().name != "Triage"
            && SceneManager.GetActiveScene().name != "Prison1"
            && SceneManager.GetActiveScene().name != "Prison2"
            && SceneManager.GetActiveScene().name != "Prison3"
            && SceneManager.GetActiveScene().name != "Captive"
            && SceneManager.GetActiveScene().name != "Care"
            && SceneManager.GetActiveScene().name != "Clear"
            && SceneManager.GetActiveScene().name != "Chasmal")
        {
            // Outside these levels a host change is ignored.
            return;
        }

        // If the level is loaded already...
        if (firstTimeSetupDone)
        {
            // Nothing really needs to continue. The system is fine.
            return;
        }

        // If this was initiated by a placed player...
        if (reconnectOnDisconnect)  // Reconnect is for placed players who are still waiting in the room.
        {
            // A host change ends the game only during setup, and not for a client waiting to
            // reconnect. After setup the game carries on under the new host.
            return;
        }

        // Otherwise show them the error dialog.
        Debug.Log("<color=red>Master client has LEFT. Returning to title.</color>");
        DisplayErrorNotice(0, "Host Left", "The host has ended the game.");
        ReturnToMainMenu();
    }

    // Handle states of the room's custom properties change...
    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable props)
    {
        // Ignore if not at these scenes.
        if (SceneManager.GetActiveScene().name != "Tutorial"
            && SceneManager.GetActiveScene().name != "Outbreak"
            && SceneManager.GetActiveScene().name != "Miasma"
            && SceneManager.GetActiveScene().name != "Enkindle"
            && SceneManager.GetActiveScene().name != "Captive"
            && SceneManager.GetActiveScene().name != "Care"
            && SceneManager.GetActiveScene().name != "Clear"
            && SceneManager.GetActiveScene().name != "Prison1"
            && SceneManager.GetActiveScene().name != "Prison2"
            && SceneManager.GetActiveScene().name != "Prison3"
            && SceneManager.GetActiveScene().name != "Lab"
            && SceneManager.GetActiveScene().name != "Lyceum"
            && SceneManager.GetActiveScene().name != "Sunken"
            && SceneManager.GetActiveScene().name != "Torrid"
            && SceneManager.GetActiveScene().name != "Inferno"
            && SceneManager.GetActiveScene().name != "Depths"
            && SceneManager.GetActiveScene().name != "Garage"
            && SceneManager.GetActiveScene().name != "Triage"
            && SceneManager.GetActiveScene().name != "Captive"
            && SceneManager.GetActiveScene().name != "Care"
            && SceneManager.GetActiveScene().name != "Clear"
            && SceneManager.GetActiveScene().name != "Chasmal")
        {
            return;
        }

        Debug.Log("<color=green>VictoryControoller</color> :: OnPhotoNCustomRoomPropertiesChanged() - Inside function.");

        // If restart was triggered...
        if (props.ContainsKey("rst"))
        {
            // "rst" must be stored as an int for this cast.
            Debug.Log("<color=green>rst is</color>: " + (int)props["rst"]);
            if ((int)props["rst"] != 0)
            {
                // On a non-zero "rst", the master destroys every networked object. All clients
                // then pause the message queue and load GameSetup. Update turns the queue back on
                // only in scenes whose load sets levelWasLoaded.
                Debug.Log("<color=green>Restart called</color>");

                // Stop the controller if it's vibrating.
                VibrateControllerStop();

                // If this is the master client...
                if (PhotonNetwork.isMasterClient)
                {
                    // Destroy all player objects for the new connection...
                    PhotonNetwork.DestroyAll();
                }

                // Stop receiving game events. Also note restart pauses this.
                PhotonNetwork.isMessageQueueRunning = false;

                // Load the level we were supposed to load...
                LoadLevel("GameSetup");
            }
        }
    }

    // Assign the best, or the selected, Photon cloud region to PhotonNetwork.
    public void SetBestCloudRegion(int index = -1)
    {
        // Get the defaults region.
        int region = RegionNum.BEST_PING;

        // If the region is bogus (i.e. not set) and it's already saved in a file...
        if (index == -1 && PlayerPrefs.HasKey("defaultRegion.txt"))
        {
            // Use the value from the file.
            region = PlayerPrefs.GetInt("defaultRegion.txt");
            Debug.Log("Using region from saved file: " + region);
        }
        else if(index != -1)
        {
            Debug.Log("PAssed in region isn't bogus. Using it: " + region);
            region = index;
        }
        else
        {
            Debug.Log("No saved region and passed in value is bogus. Defaulting to best ping.");
        }

        // Switch based on the selected region value and apply it.
        switch (region)
        {
            // Unknown region values fall back to best ping, like RegionNum.BEST_PING.
            case RegionNum.BEST_PING:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.none);
                break;
            case RegionNum.ASIA:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.asia);
                break;
            case RegionNum.AUSTRALIA:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.au);
                break;
            case RegionNum.CANADA:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.cae);
                break;
            case RegionNum.EUROPE:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.eu);
                break;
            case RegionNum.INDIA:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.eu);
                break;
            case RegionNum.JAPAN:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.jp);
                break;
            case RegionNum.SOUTH_AMERICA:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.sa);
                break;
            case RegionNum.SOUTH_KOREA:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.asia);
                break;
            case RegionNum.USEAST:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.us);
                break;
            case RegionNum.USWEST:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.usw);
                break;
            default:
                PhotonNetwork.OverrideBestCloudServer(CloudRegionCode.none);
                break;
        }
        Debug.Log("End of region setting. Region was: " + region);
    }

    // Allows us to call openURL via UnityEvents easily. Pass in an ID for the expected URL...
    public void OpenHyperlink(int id)
    {
        // Only id 0 opens a page. Other ids do nothing.
        if(id == 0)
        {
            // Open the store page for the game.
            Application.OpenURL("http://store.steampowered.com/app/STEAM_APP_ID/");
        }
    }

    // Clean up a Photon Voice left in memory...
    public void DestroyPhotonVoice()
    {
        PhotonVoiceRecorder[] recorders = FindObjectsOfType<PhotonVoiceRecorder>();
        if (recorders == null)
        {
            Debug.Log("No photon voices found to remove. Aborting...");
            return;
        }

        // For each item in the array...
        for (int i = 0; i < recorders.Length; ++i)
        {
            Debug.Log("Removing photon voice recorder game object");

            // Clean it up!
            Destroy(recorders[i].gameObject);
        }
    }

    // Get points value based on a kill.
    public int GetPointsBasedOnKill(int enemy)
    {
        // Get points total.
        int points = 0;

        // Arbitrary scoring behaviors judged by a random entity.
        switch (enemy)
        {
            // Codes 20 and above, and unknown codes, score the default 40.
            case 0:         // Male A
            case 1:         // Male A Seek
            case 2:         // Male B
            case 3:         // Male B Seek
            case 4:         // Female A
            case 5:         // Female A Seek
            points = 45;
            break;
            case 6:         // Brute
            case 7:         // Brute Seek
            points = 80;
            break;
            case 8:         // Crawlers
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            points = 55;
            break;
            case 14:        // Fire crawlers
            case 15:
            case 16:
            case 17:
            points = 65;
            break;
            case 18:        // Fire brutes
            case 19:
            points = 80;
            break;
            default:
            points = 40;
            break;
        }

        return points;
    }

    // Determines if the scenario is a nightmare or not.
    public bool IsNightmares()
    {
        // The mode checks overlap. Clear is both a Nightmares and an Experiments level, and
        // Prison2 is both Experiments and Onslaught, so they are not exclusive branches.
        if (SceneManager.GetActiveScene().name == "Captive" ||
            SceneManager.GetActiveScene().name == "Care" ||
            SceneManager.GetActiveScene().name == "Clear")
        {
            return true;
        }

        return false;
    }

    // Determines if the scenario is an experiment or not.
    public bool IsExperiments()
    {
        if (SceneManager.GetActiveScene().name == "Sunken" ||
            SceneManager.GetActiveScene().name == "Garage" ||
            SceneManager.GetActiveScene().name == "Clear" ||
            SceneManager.GetActiveScene().name == "Prison2" ||
            SceneManager.GetActiveScene().name == "Torrid" ||
            SceneManager.GetActiveScene().name == "Depths")
        {
            return true;
        }

        return false;
    }

    // Determines if the scenario is an onslaught or not.
    public bool IsOnslaught()
    {
        if (SceneManager.GetActiveScene().name == "Lab" ||
            SceneManager.GetActiveScene().name == "Lyceum" ||
            SceneManager.GetActiveScene().name == "Inferno" ||
            SceneManager.GetActiveScene().name == "Care" ||
            SceneManager.GetActiveScene().name == "Prison2" ||
            SceneManager.GetActiveScene().name == "Triage")
        {
            return true;
        }

        return false;
    }

    // Determines if there's new AHA news and updates the in-game icon.
    [PunRPC]
    public void UpdateAHAIcon()
    {
        // Make sure the player's alive...
        if(curPlayer == null)
        {
            return;
        }

        curPlayer.SetAHAIcon(false);
    }

    // Determines if the user has paused the game, or the in-game interface is open.
    // Can also set if time should be halted or proceeded.
    public bool IsPaused()
    {
        // If we're not ready to play... obviously...
        if (!firstTimeSetupDone)
        {
            // Before setup completes nothing counts as paused, and the unfreeze path is not
            // reached either.
            return false;
        }

        // Play can freeze time only if offline...
        if (PhotonNetwork.offlineMode)
        {
            // If game pausing is allowed...
            if (!PlayerPrefs.HasKey("allowPause.txt") || PlayerPrefs.GetInt("allowPause.txt") == 1)
            {
                // Pausing happens only offline, and only when "allowPause.txt" is missing or
                // equals 1. While any of these views or the map is open, every call reports
                // paused.
                if (controlsController.inUse ||
                    optionsController.inUse ||
                    lockController.inUse ||
                    noteController.inUse ||
                    ingameOptionsController.inUse ||
                    inventoryController.inUse ||
                    mapController.IsMapEnabled())
                {
                    // Freeze enemies only once in this function if we just paused.
                    if (!wasPaused)
                    {
                        // Live zombies are frozen once per pause, on the first call after it
                        // starts. wasPaused stops the scan from repeating on every call.
                        BehaviorTree[] zombies = FindObjectsOfType<BehaviorTree>();
                        if (zombies != null)
                        {
                            for (int i = 0; i < zombies.Length; i++)
                            {
                                if (zombies[i] == null)
                                {
                                    continue;
                                }

                                // If the game object is a zombie and they are not dead...
                                if (zombies[i].tag == "Zombie" && zombies[i].GetComponent<CharacterHealth>().CurrentHealth > 0)
                                {
                                    // Disable their animations, rigidbody state, and behaviors...
                                    zombies[i].DisableBehavior(true);
                                    zombies[i].GetComponent<Rigidbody>().isKinematic = true;
                                    // An agent not on the navmesh is left alone, because isStopped
                                    // is only changed for agents that are on it.
                                    if (zombies[i].GetComponent<NavMeshAgent>().isOnNavMesh)
                                        zombies[i].GetComponent<NavMeshAgent>().isStopped = true;
                                    zombies[i].GetComponent<Animator>().enabled = false;
                                }
                            }
                        }

                        wasPaused = true;
                    }

                    return true;
                }
            }
        }

        // If time can be continued and time has not been continued while the game was paused...
        if(wasPaused)
        {
            // When the pause ends, the frozen zombies are restored once. They stay frozen if the
            // victory state is TEAMWIPE or VICTORY, since the end-of-game views froze them
            // offline.
            BehaviorTree[] zombies = FindObjectsOfType<BehaviorTree>();
            if (zombies != null && victoryController.state != VictoryController.EndState.TEAMWIPE && victoryController.state != VictoryController.EndState.VICTORY)
            {
                for (int i = 0; i < zombies.Length; i++)
                {
                    if (zombies[i] == null)
                    {
                        continue;
                    }

                    // If the game object is a zombie and they are not dead...
                    if (zombies[i].tag == "Zombie" && zombies[i].GetComponent<CharacterHealth>().CurrentHealth > 0)
                    {
                        // Enable their behaviors and animations...
                        zombies[i].EnableBehavior();
                        zombies[i].GetComponent<Rigidbody>().isKinematic = false;
                        if(zombies[i].GetComponent<NavMeshAgent>().isOnNavMesh)
                            zombies[i].GetComponent<NavMeshAgent>().isStopped = false;
                        zombies[i].GetComponent<Animator>().enabled = true;
                    }
                }
            }
        }

        // wasPaused is cleared on every non-paused call. IsPaused has to be polled after a pause,
        // or the zombies stay frozen.
        wasPaused = false;
        return false;
    }

    [PunRPC]
    public void ActivateOverNetwork(int viewId, bool state)
    {
        PhotonView pv = PhotonView.Find(viewId);
        Debug.Log("1");
        // The object is activated or deactivated on each receiving client. No state is synced
        // beyond that.
        if (pv != null)
        {
            GameObject obj = pv.gameObject;
            Debug.Log("2");
            if (obj != null)
            {
                Debug.Log("3");
                obj.SetActive(state);
                Debug.Log("<color=yellow>Activating object over network: </color>" + state);
            }
        }
    }
}
