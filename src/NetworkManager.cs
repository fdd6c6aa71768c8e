/*
 * Runs the multiplayer lobby scene. It connects to the Photon cloud, lists and filters rooms, and
 * creates or joins them. Once in a room, the same screen switches to an in-room view: players pick
 * a character, cosmetics, XP perks and consumables, and the host picks scenario and difficulty.
 * Start caches every widget by its scene name and picks the search view or the in-room view.
 * Update runs the countdowns, the voice-status icons and the Escape key, and Photon callbacks keep
 * the view in step with room properties ("scn", "dif", "prv", "Level", "TileLevel") and player
 * properties ("chr", "lobby", "mtr"), which are the state clients share. A game starts in
 * InitiateStartGame, passes through a room property change and a one-second countdown in Update,
 * and ends in StartGame, which pauses the Photon message queue and loads the scene.
 */
using BehaviorDesigner.Runtime;
using ExitGames.Client.Photon;
using Rewired;
using LORMETRO.Widgets.Table;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetworkManager : Photon.PunBehaviour
{
    //Perk Inspector Membership
    Button[] xpPKButtons = new Button[15];
    /// <summary>
    /// Runs parallel to xpPKButtons and holds the icon Image under each of the fifteen "PK"
    /// buttons. ChangeXPCharacter sets a perk sprite and a grey or white tint on each one.
    /// </summary>
    Image[] xpPKImages = new Image[15];

    public float scrollSpeed = 10.0f;
    public PhotonView photonView;
    /// <summary>
    /// When true, the next OnDisconnectedFromPhoton treats the drop as expected: it deletes the
    /// stored error prefs and clears this flag instead of showing an error and loading the main
    /// menu. Start sets it when it stops a pending connection, and DisconnectFromPhoton sets it;
    /// KickMe clears it.
    /// </summary>
    private bool reconnectOnDisconnect = false;

    public GameObject buttonPrefab;
    public GameObject eventListTextPrefab;
    /// <summary>
    /// Prefix for rooms created with no typed name. StartServer appends a GUID in "N" format (32
    /// hex digits), so each unnamed room gets a distinct name.
    /// </summary>
    private const string roomName = "Outbreak-";
    /// <summary>
    /// Last room list read from Photon. OnReceivedRoomListUpdate rebuilds the browser table on its
    /// own only while this is null or empty.
    /// </summary>
    private RoomInfo[] roomsList;
    private float roomsListUpdateTimer = 0;

    private GameObject connectingFader;

    private GameObject connectingCancel;
    private GameObject refreshBrowser;
    private GameObject autoJoin;
    private GameObject backToMain;
    private GameObject createServer;
    private GameObject createPrivateServer;
    private GameObject joinServerButton;
    private GameObject startGame;
    private GameObject leaveGame;
    private GameObject serverNameField;
    private GameObject serverJoinNameField;
    private GameObject joinServer;
    /// <summary>
    /// serverNameSelected holds the raw room name from the last clicked browser row, and
    /// JoinServerButton joins that name; an empty string means nothing is selected. The hover name
    /// and both indices are only ever reset to empty and -1 in this class.
    /// </summary>
    public string serverNameHover = string.Empty;
    public int serverNameHoverIndex = -1;
    public string serverNameSelected = string.Empty;
    public int serverNameSelectedIndex = -1;
    /// <summary>
    /// Server browser table. UpdateRoomsListBrowserWindow rebuilds its rows, and AutoJoinRoom picks
    /// a random row from it, so a random join respects the active filters.
    /// </summary>
    private Table ListView2;
    private GameObject createBackground;
    private GameObject joinBackground;
    private GameObject serverBrowserText;
    private GameObject gamesNotFoundText;

    private GameObject roomOptionsBackground;

    private GameObject consumablesBetter;
    private GameObject consumableChoices;
    private GameObject consumableWeapon;
    private GameObject consumableAmmo;
    private GameObject consumableHealing;

    private GameObject weaponChoice;
    private GameObject ammoChoice;
    private GameObject healingChoice;

    private GameObject noneWeapon;
    private GameObject noneAmmo;
    private GameObject noneHealing;

    private GameObject exitWeapon;
    private GameObject exitAmmo;
    private GameObject exitHealing;

    private Text handgun;
    private Text handgunB;
    private Text handgunC;
    private Text handgunD;
    private Text magnum;

    private Text shotgunA;
    private Text shotgunB;

    private Text assaultRifleA;
    private Text assaultRifleB;

    private Text knife;
    private Text axe;
    private Text pick;

    private Text handgunBullets;
    private Text shotgunShells;
    private Text assaultRifleRounds;
    private Text magnumRounds;

    private Text grenadeLauncherA;
    private Text grenadeLauncherB;
    private Text grenadeRounds;

    private Text greenSalve;
    private Text redSalve;
    private Text blueSalve;
    private Text purpleSalve;
    private Text goldSalve;
    private Text firstAidSpray;

    private Image item1;
    private Image item2;
    private Image item3;
    private Image item4;

    private GameObject playerInventory;

    private Text flashlightSelected;
    private Text laserSelected;
    private Text skinSelected;

    private GameObject scenarioChoice;
    private GameObject difficultyChoice;
    private GameObject characterChoice;

    private GameObject scenarioChoices;
    private GameObject difficultyChoices;
    private GameObject characterChoices;

    private GameObject cosmeticChoice;
    private GameObject cosmeticChoices;

    private GameObject flashlightDropdown;
    private GameObject laserDropdown;
    private GameObject skinDropdown;


    private GameObject tutorial;
    private GameObject outbreak;
    private GameObject chasmal;
    private GameObject miasma;
    private GameObject enkindle;
    private GameObject lab;
    private GameObject sunken;
    private GameObject lyceum;
    private GameObject torrid;
    private GameObject inferno;
    private GameObject depths;
    private GameObject garage;
    private GameObject triage;

    private GameObject normal;
    private GameObject hard;
    private GameObject biohazard;
    private GameObject nightmare;

    private GameObject mason;
    private GameObject alendra;
    private GameObject ethan;
    private GameObject quies;
    private GameObject stan;
    private GameObject kass;
    private GameObject nora;

    private GameObject prison1;
    private GameObject prison2;
    private GameObject prison3;
    private GameObject captive;
    private GameObject clear;
    private GameObject care;

    private GameObject xpChoices;
    private GameObject lydiaXP;

    /// <summary>
    /// Character shown in the XP panel. The six XP buttons set it to 0 to 5, and
    /// InitiatePlayerChange sets it to the character just chosen. AddXPPerk and RemoveXPPerk act on
    /// this character.
    /// </summary>
    public int selectedXPCharacter = 0;

    private Button xpLydiaButton;
    private Button xpKaneButton;
    private Button xpIvyButton;
    private Button xpHarryButton;
    private Button xpHankButton;
    private Button xpElenaButton;

    private Button xpEquipOne;
    private Button xpEquipTwo;
    private Button xpEquipThree;
    private Button xpEquipFour;
    private Button xpEquipFive;

    private Image xpEquipOneImage;
    private Image xpEquipTwoImage;
    private Image xpEquipThreeImage;
    private Image xpEquipFourImage;
    private Image xpEquipFiveImage;

    private Text xpAttributesHeader;
    private Text xpAttributesDescription;

    private Text xpPKDescriptionHeader;
    private Text xpPKDescriptionActual;

    private Text xpPerksDescriptionTwo;

    private GameObject eventLog;
    private GameObject chatInput;

    private GameObject gameOptions;
    private GameObject playerOptions;

    private GameObject kickPlayer;
    private GameObject mutePlayer;

    private Text serverPlayersNumberText;

    private GameObject filterBackground;
    private Dropdown filterMapDropdown;
    private Dropdown filterDifficultyDropdown;
    private Dropdown filterPlayerDropdown;

    /// <summary>
    /// In-room player table with the four fixed rows created in Start. Its columns are host icon,
    /// voice icon, player name and character name, and the two icon columns hold the sprite keys
    /// "1" to "4" mapped in Start.
    /// </summary>
    private Table playerListview2;

    private Scrollbar scrollbarVertical;

    private ScrollRect m_ScrollRect;
    private RectTransform m_RectTransform;
    private RectTransform m_ContentRectTransform;
    private RectTransform m_SelectedRectTransform;

    public GameObject loadScreen;
    public Sprite officeImage;
    public Sprite forestImage;
    public Sprite asylumImage;
    public Sprite labImage;
    public Sprite cityImage;
    public Sprite prisonImage;
    public Image loadScreenImage;
    public GameObject loadTextObj;
    public Text loadText;

    private GameObject characterBackground;
    private Text characterName;
    private Text characterDescription;

    private GameObject scenarioBackground;
    private Text scenarioName;
    private Text scenarioDescription;

    private GameObject difficultyBackground;
    private Text difficultyName;
    private Text difficultyDescription;

    private GameObject visibleToggle;
    private Toggle visibleToggleActual;

    public InputField chatInputFieldActual;
    public InputField serverNameFieldActual;
    public InputField serverJoinNameFieldActual;

    private GameObject serverToJoinName;
    private Text serverToJoinNameActual;

    private float timeSinceSync = 0;

    private string serverName = string.Empty;
    private string joinServerName = string.Empty;
    /// <summary>
    /// Player-table row last clicked: 0 to 3, or -1 for none. Rows follow PhotonNetwork.playerList
    /// order, so this index goes straight into playerList and into speakers.
    /// </summary>
    private int selectedPlayerIndex = -1;
    private int hoverPlayerIndex = -1;

    private GameManager gameManager;

    /// <summary>
    /// Scene name and countdown set by OnPhotonCustomRoomPropertiesChanged once both "Level" and
    /// "TileLevel" are known. Update counts loadTimer down and calls StartGame when it reaches
    /// zero. Update also restarts a paused message queue only when levelToLoad is empty and
    /// loadTimer has run out.
    /// </summary>
    private string levelToLoad = string.Empty;
    private float loadTimer = 0;

    public Sprite hostImage;
    public Sprite micImage;
    public Sprite muteImage;
    public Sprite transparentImage;

    private GameObject spinner;

    /// <summary>
    /// myRec is the local voice recorder on the PhotonVoicePrefab this client instantiates over the
    /// network. FetchSpeakerInformation rebuilds speakers with one slot per
    /// PhotonNetwork.playerList entry, in the same order, and leaves null where no speaker object
    /// is owned by that player.
    /// </summary>
    private PhotonVoiceRecorder myRec = null;
    private PhotonVoiceSpeaker[] speakers = null;

    /// <summary>
    /// Gates the in-room part of Update. After returning to a room from a game it stays false until
    /// the LobbyLoaded RPC arrives; Start sets it true at once when it begins outside a room.
    /// </summary>
    private bool lobbyLoadedDone = false;
    /// <summary>
    /// Countdown in seconds to RestartRecorder. LobbyLoaded and OnMasterClientSwitched set it to
    /// 1.5, and Update decrements it while in a room.
    /// </summary>
    private float resetAllRecordersTimer = 0;

    /// <summary>
    /// Update runs the duplicate-character check only while this is at or below zero, then sets it
    /// to 1. Character picks and player joins, leaves and property changes set it back to 0, so the
    /// next Update checks again.
    /// </summary>
    private float duplicateCharacterTimer = 0;
    private Text duplicateCharWarning;

    /// <summary>
    /// Subscribes to Unity's scene events; sceneUnloaded removes both subscriptions again.
    /// </summary>
    void Awake()
    {
        SceneManager.sceneLoaded += this.sceneLoaded;
        SceneManager.sceneUnloaded += this.sceneUnloaded;
    }

    // Use this for initialization
    void Start()
    {
        // The voice client connects and disconnects along with the room. With AutoTransmit off,
        // each recorder's Transmit flag is set by this class in OnJoinedRoom, RestartRecorder and
        // MutePlayer.
        PhotonVoiceSettings.Instance.AutoConnect = true;
        PhotonVoiceSettings.Instance.AutoDisconnect = true;
        PhotonVoiceSettings.Instance.AutoTransmit = false;
        PhotonVoiceSettings.Instance.VoiceDetection = true;
        
        // Looked up by the object name "GameScripts". While it is null, Update does nothing beyond
        // the message-queue check.
        gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();

        // Ambient audio plays when the "ambientAudio.txt" pref is absent or equals 1, and only
        // when exactly one object tagged "Audio" exists. DontDestroyOnLoad keeps that object, and
        // its sound, alive across later scene loads.
        if (!PlayerPrefs.HasKey("ambientAudio.txt") || (PlayerPrefs.HasKey("ambientAudio.txt") && PlayerPrefs.GetInt("ambientAudio.txt") == 1))
        {
            GameObject[] audioObjects = GameObject.FindGameObjectsWithTag("Audio");
            if (audioObjects != null && audioObjects.Length == 1)
            {
                Debug.Log("NetworkManager : Start() - Starting main menu ambience audio.");
                DontDestroyOnLoad(audioObjects[0]);
                audioObjects[0].GetComponent<AudioSource>().Play();
            }
        }

        if (GameObject.Find("Scrollbar Vertical") != null)
        {
            scrollbarVertical = GameObject.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
            // Value 1 puts the vertical scrollbar at the top of the event log, which is where
            // PostEventLog adds the newest message.
            scrollbarVertical.value = 1.0f;
        }

        // The load screen and its text are found here and hidden below. StartServer, the join
        // methods and the start-game path show them again, with the spinner tinted red.
        loadScreen = GameObject.Find("Load Screen");
        loadScreenImage = loadScreen.GetComponent<Image>();

        loadTextObj = GameObject.Find("Load Text");
        loadText = GameObject.Find("Load Text").GetComponent<Text>();

        if (loadScreen != null)
        {
            spinner = GameObject.Find("Load Spinner");
            if (spinner != null)
            {
                Image si = spinner.GetComponent<Image>();
                if (si != null)
                {
                    si.color = new Color(0.75f, 0.1f, 0.1f, 1.0f);
                }
                spinner.SetActive(true);
            }
        }

        loadScreen.SetActive(false);
        loadTextObj.SetActive(false);

        // Widgets are cached by exact object name. GameObject.Find only returns active objects, so
        // the choice buttons inside each panel must be found before that panel is deactivated
        // further down.
        roomOptionsBackground = GameObject.Find("Room Options Background");

        scenarioChoice = GameObject.Find("Scenario Choice");
        difficultyChoice = GameObject.Find("Difficulty Choice");
        characterChoice = GameObject.Find("Character Choice");

        cosmeticChoice = GameObject.Find("Customize Choice");

        tutorial = GameObject.Find("Tutorial");
        outbreak = GameObject.Find("Outbreak");
        chasmal = GameObject.Find("Chasmal");
        prison1 = GameObject.Find("Prison1");
        prison2 = GameObject.Find("Prison2");
        prison3 = GameObject.Find("Prison3");
        captive = GameObject.Find("Captive");
        clear = GameObject.Find("Clear");
        care = GameObject.Find("Care");

        miasma = GameObject.Find("Miasma");
        enkindle = GameObject.Find("Enkindle");
        lab = GameObject.Find("Lab");
        sunken = GameObject.Find("Sunken");
        lyceum = GameObject.Find("Lyceum");
        torrid = GameObject.Find("Torrid");
        inferno = GameObject.Find("Inferno");
        depths = GameObject.Find("Depths");
        garage = GameObject.Find("Garage");
        triage = GameObject.Find("Triage");

        normal = GameObject.Find("普通");
        hard = GameObject.Find("困难");
        biohazard = GameObject.Find("生化危机");
        nightmare = GameObject.Find("梦魇");

        mason = GameObject.Find("Mason");
        alendra = GameObject.Find("Alendra");
        ethan = GameObject.Find("Ethan");
        quies = GameObject.Find("Quies");
        stan = GameObject.Find("Stan");
        kass = GameObject.Find("Kass");
        nora = GameObject.Find("诺拉");

        scenarioChoices = GameObject.Find("Scenario Choices");
        difficultyChoices = GameObject.Find("Difficulty Choices");
        characterChoices = GameObject.Find("Character Choices");

        cosmeticChoices = GameObject.Find("Cosmetic Choices");

        flashlightDropdown = GameObject.Find("FlashlightDropdown");
        laserDropdown = GameObject.Find("LaserDropdown");
        skinDropdown = GameObject.Find("SkinDropdown");

        flashlightSelected = GameObject.Find("Flashlight Selected").GetComponent<Text>();
        laserSelected = GameObject.Find("Laser Selected").GetComponent<Text>();
        skinSelected = GameObject.Find("Skin Selected").GetComponent<Text>();


        // These panels are hidden only now, after Find has reached their children; moving these
        // lines above the lookups would leave those fields null.
        scenarioChoices.SetActive(false);
        difficultyChoices.SetActive(false);
        characterChoices.SetActive(false);

        cosmeticChoices.SetActive(false);
        
        xpChoices = GameObject.Find("XP Choices");

        // The six XP buttons pass indices 0 to 5 to ChangeXPCharacter, which redraws the whole XP
        // panel for that character.
        lydiaXP = GameObject.Find("MasonXP");
        xpLydiaButton = GameObject.Find("MasonXP").GetComponent<Button>();
        xpLydiaButton.onClick.AddListener(() => { ChangeXPCharacter(0); });
        xpKaneButton = GameObject.Find("AlendraXP").GetComponent<Button>();
        xpKaneButton.onClick.AddListener(() => { ChangeXPCharacter(1); });
        xpIvyButton = GameObject.Find("EthanXP").GetComponent<Button>();
        xpIvyButton.onClick.AddListener(() => { ChangeXPCharacter(2); });
        xpHarryButton = GameObject.Find("QuiesXP").GetComponent<Button>();
        xpHarryButton.onClick.AddListener(() => { ChangeXPCharacter(3); });
        xpHankButton = GameObject.Find("StanXP").GetComponent<Button>();
        xpHankButton.onClick.AddListener(() => { ChangeXPCharacter(4); });
        xpElenaButton = GameObject.Find("KassXP").GetComponent<Button>();
        xpElenaButton.onClick.AddListener(() => { ChangeXPCharacter(5); });

        // Each equipped-slot button removes the perk in its own slot index 0 to 4, which matches
        // the equippedPerks entries drawn by ChangeXPCharacter. It also gets an OB3DPerkHighlight
        // component with that index and equipped set to true.
        OB3DPerkHighlight perkHighlight = null;

        xpEquipOne = GameObject.Find("XP Equipped One").GetComponent<Button>();
        xpEquipOne.onClick.AddListener(() => { RemoveXPPerk(0); });
        xpEquipOneImage = xpEquipOne.transform.Find("Image").GetComponent<Image>();
        perkHighlight = xpEquipOne.gameObject.AddComponent<OB3DPerkHighlight>();
        perkHighlight.index = 0;
        perkHighlight.equipped = true;
        xpEquipTwo = GameObject.Find("XP Equipped Two").GetComponent<Button>();
        xpEquipTwo.onClick.AddListener(() => { RemoveXPPerk(1); });
        xpEquipTwoImage = xpEquipTwo.transform.Find("Image").GetComponent<Image>();
        perkHighlight = xpEquipTwo.gameObject.AddComponent<OB3DPerkHighlight>();
        perkHighlight.index = 1;
        perkHighlight.equipped = true;
        xpEquipThree = GameObject.Find("XP Equipped Three").GetComponent<Button>();
        xpEquipThree.onClick.AddListener(() => { RemoveXPPerk(2); });
        xpEquipThreeImage = xpEquipThree.transform.Find("Image").GetComponent<Image>();
        perkHighlight = xpEquipThree.gameObject.AddComponent<OB3DPerkHighlight>();
        perkHighlight.index = 2;
        perkHighlight.equipped = true;
        xpEquipFour = GameObject.Find("XP Equipped Four").GetComponent<Button>();
        xpEquipFour.onClick.AddListener(() => { RemoveXPPerk(3); });
        xpEquipFourImage = xpEquipFour.transform.Find("Image").GetComponent<Image>();
        perkHighlight = xpEquipFour.gameObject.AddComponent<OB3DPerkHighlight>();
        perkHighlight.index = 3;
        perkHighlight.equipped = true;
        xpEquipFive = GameObject.Find("XP Equipped Five").GetComponent<Button>();
        xpEquipFive.onClick.AddListener(() => { RemoveXPPerk(4); });
        xpEquipFiveImage = xpEquipFive.transform.Find("Image").GetComponent<Image>();
        perkHighlight = xpEquipFive.gameObject.AddComponent<OB3DPerkHighlight>();
        perkHighlight.index = 4;
        perkHighlight.equipped = true;

        // Buttons "PK1" to "PK15" fill array slots 0 to 14 and call AddXPPerk with their slot
        // index. j is copied on each pass because a C# for-loop variable is shared by every
        // iteration; a lambda that captured i would read 16 on every click.
        for (int i = 1; i < 16; ++i)
        {
            int j = i - 1;
            xpPKButtons[i - 1] = GameObject.Find("PK" + i).GetComponent<Button>();
            xpPKButtons[i - 1].onClick.AddListener(() =>
            {
                AddXPPerk(j);
            });
            xpPKImages[i - 1] = xpPKButtons[i - 1].transform.Find("Image").GetComponent<Image>();

            perkHighlight = xpPKButtons[i - 1].gameObject.AddComponent<OB3DPerkHighlight>();
            perkHighlight.index = j;
        }

        xpAttributesHeader = GameObject.Find("XP Attributes Header").GetComponent<Text>();
        xpAttributesDescription = GameObject.Find("XP Attributes Description").GetComponent<Text>();

        xpPKDescriptionHeader = GameObject.Find("XP PK Description Header").GetComponent<Text>();
        xpPKDescriptionActual = GameObject.Find("XP PK Description Actual").GetComponent<Text>();
        xpPerksDescriptionTwo = GameObject.Find("XP Perks Description Two").GetComponent<Text>();

        // Hidden only after the perk buttons and text fields inside it have been found.
        xpChoices.SetActive(false);

        consumableChoices = GameObject.Find("Consumable Choices");
        consumableWeapon = GameObject.Find("Consumable Weapon");
        consumableAmmo = GameObject.Find("ConsumableAmmo");
        consumableHealing = GameObject.Find("ConsumableHealing");

        weaponChoice = GameObject.Find("WeaponChoice");
        ammoChoice = GameObject.Find("AmmoChoice");
        healingChoice = GameObject.Find("HealingChoice");

        noneWeapon = GameObject.Find("None Weapon");
        noneAmmo = GameObject.Find("None Ammo");
        noneHealing = GameObject.Find("None Healing");

        exitWeapon = GameObject.Find("Exit Weapon");
        exitAmmo = GameObject.Find("Exit Ammo");
        exitHealing = GameObject.Find("Exit Healing");

        // Count labels for each owned item type, filled by UpdateFromInventory.
        // GetComponentInChildren returns the first Text under each named button.
        handgun = GameObject.Find("Handgun").GetComponentInChildren<Text>();
        handgunB = GameObject.Find("Handgun B").GetComponentInChildren<Text>();
        handgunC = GameObject.Find("Handgun C").GetComponentInChildren<Text>();
        handgunD = GameObject.Find("Handgun D").GetComponentInChildren<Text>();
        magnum = GameObject.Find("Magnum").GetComponentInChildren<Text>();

        shotgunA = GameObject.Find("Shotgun A").GetComponentInChildren<Text>();
        shotgunB = GameObject.Find("Shotgun B").GetComponentInChildren<Text>();

        assaultRifleA = GameObject.Find("Assault Rifle A").GetComponentInChildren<Text>();
        assaultRifleB = GameObject.Find("Assault Rifle B").GetComponentInChildren<Text>();

        knife = GameObject.Find("Knife").GetComponentInChildren<Text>();
        axe = GameObject.Find("Axe").GetComponentInChildren<Text>();
        pick = GameObject.Find("Pick").GetComponentInChildren<Text>();

        handgunBullets = GameObject.Find("Handgun Bullets").GetComponentInChildren<Text>();
        shotgunShells = GameObject.Find("Shotgun Shells").GetComponentInChildren<Text>();
        assaultRifleRounds = GameObject.Find("Assault Rifle Rounds").GetComponentInChildren<Text>();
        magnumRounds = GameObject.Find("Magnum Rounds").GetComponentInChildren<Text>();

        grenadeLauncherA = GameObject.Find("Grenade Launcher A").GetComponentInChildren<Text>();
        grenadeLauncherB = GameObject.Find("Grenade Launcher B").GetComponentInChildren<Text>();
        grenadeRounds = GameObject.Find("Grenade Rounds").GetComponentInChildren<Text>();

        greenSalve = GameObject.Find("Green Salve").GetComponentInChildren<Text>();
        redSalve = GameObject.Find("Red Salve").GetComponentInChildren<Text>();
        blueSalve = GameObject.Find("Blue Salve").GetComponentInChildren<Text>();
        purpleSalve = GameObject.Find("Purple Salve").GetComponentInChildren<Text>();
        goldSalve = GameObject.Find("Gold Salve").GetComponentInChildren<Text>();
        firstAidSpray = GameObject.Find("First Aid Spray").GetComponentInChildren<Text>();

        // The four item icons and the inventory panel are looked up only when "Item1Image" exists
        // in this scene.
        if (GameObject.Find("Item1Image"))
        {
            item1 = GameObject.Find("Item1Image").GetComponent<Image>();
            item2 = GameObject.Find("Item2Image").GetComponent<Image>();
            item3 = GameObject.Find("Item3Image").GetComponent<Image>();
            item4 = GameObject.Find("Item4Image").GetComponent<Image>();

            playerInventory = GameObject.Find("Player Inventory");
        }

        duplicateCharWarning = GameObject.Find("DuplicateCharWarning").GetComponent<Text>();

        // Consumable panels are hidden after their buttons were found above; OpenWeaponChoice,
        // OpenAmmoChoice and OpenHealingChoice show them again.
        consumableChoices.SetActive(false);
        consumableWeapon.SetActive(false);
        consumableAmmo.SetActive(false);
        consumableHealing.SetActive(false);

        // The skin list starts with five built-in options and adds one option per installed DLC,
        // checked only when SteamManager reports the Steam client initialized. Saved choices are
        // stored as option text, so a DLC option missing on this machine maps back to index 0
        // through FindIndexInDD.
        List<Dropdown.OptionData> skinsFromDLC = new List<Dropdown.OptionData>();

        //passing in the string will auto create an option data with that text
        skinsFromDLC.Add(new Dropdown.OptionData("Default"));
        skinsFromDLC.Add(new Dropdown.OptionData("Ice"));
        skinsFromDLC.Add(new Dropdown.OptionData("Bounce"));
        skinsFromDLC.Add(new Dropdown.OptionData("Invis"));
        skinsFromDLC.Add(new Dropdown.OptionData("Hologram"));

        if (SteamManager.Initialized)
        {
            if (SteamApps.BIsDlcInstalled(new AppId_t(593500)))
            {
                skinsFromDLC.Add(new Dropdown.OptionData("Rainbow"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(593501)))
            {
                skinsFromDLC.Add(new Dropdown.OptionData("Fire"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(593502)))
            {
                skinsFromDLC.Add(new Dropdown.OptionData("Lightning"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(593503)))
            {
                skinsFromDLC.Add(new Dropdown.OptionData("Gold"));
            }
        }

        //actually add the DLCs to the skin drop down cosmetic menu
        skinDropdown.GetComponent<Dropdown>().AddOptions(skinsFromDLC);

        // Same pattern for flashlights. The laser list below checks the same AppId values under
        // the same names, so each of those DLC installs adds its option to both dropdowns.
        List<Dropdown.OptionData> flashlightFromDLC = new List<Dropdown.OptionData>();

        //passing in the string will auto create an option data with that text
        flashlightFromDLC.Add(new Dropdown.OptionData("Default"));
        flashlightFromDLC.Add(new Dropdown.OptionData("Red"));
        flashlightFromDLC.Add(new Dropdown.OptionData("Blue"));
        flashlightFromDLC.Add(new Dropdown.OptionData("Green"));
        flashlightFromDLC.Add(new Dropdown.OptionData("Yellow"));

        if (SteamManager.Initialized)
        {
            if (SteamApps.BIsDlcInstalled(new AppId_t(589610)))
            {
                flashlightFromDLC.Add(new Dropdown.OptionData("Rainbow"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590160)))
            {
                flashlightFromDLC.Add(new Dropdown.OptionData("Vital Signs"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590161)))
            {
                flashlightFromDLC.Add(new Dropdown.OptionData("Danger Close"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590162)))
            {
                flashlightFromDLC.Add(new Dropdown.OptionData("Treasure Hunter"));
            }
        }

        flashlightDropdown.GetComponent<Dropdown>().AddOptions(flashlightFromDLC);

        List<Dropdown.OptionData> lasersFromDLC = new List<Dropdown.OptionData>();

        //passing in the string will auto create an option data with that text
        lasersFromDLC.Add(new Dropdown.OptionData("Red"));
        lasersFromDLC.Add(new Dropdown.OptionData("Blue"));
        lasersFromDLC.Add(new Dropdown.OptionData("Green"));
        lasersFromDLC.Add(new Dropdown.OptionData("Yellow"));

        if (SteamManager.Initialized)
        {
            if (SteamApps.BIsDlcInstalled(new AppId_t(589610)))
            {
                lasersFromDLC.Add(new Dropdown.OptionData("Rainbow"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590160)))
            {
                lasersFromDLC.Add(new Dropdown.OptionData("Vital Signs"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590161)))
            {
                lasersFromDLC.Add(new Dropdown.OptionData("Danger Close"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590162)))
            {
                lasersFromDLC.Add(new Dropdown.OptionData("Treasure Hunter"));
            }
        }

        laserDropdown.GetComponent<Dropdown>().AddOptions(lasersFromDLC);

        // Saved cosmetic choices are restored by text, or index 0 is used when nothing was saved.
        // Each Initiate*Change call writes the pref and the player property back, so the player
        // property is set even on a first run.
        if (PlayerPrefs.HasKey("sk.txt"))
        {
            InitiateSkinChange(FindIndexInDD(skinDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("sk.txt")));
        }
        else
        {
            InitiateSkinChange(0);
        }

        if (PlayerPrefs.HasKey("fl.txt"))
        {
            InitiateFlashlightChange(FindIndexInDD(flashlightDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("fl.txt")));
        }
        else
        {
            InitiateFlashlightChange(0);
        }

        if (PlayerPrefs.HasKey("lp.txt"))
        {
            InitiateLaserChange(FindIndexInDD(laserDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("lp.txt")));
        }
        else
        {
            InitiateLaserChange(0);
        }

        // Connecting overlay shown while no lobby is joined. OnJoinedLobby hides it, and LeaveRoom
        // and SetSearchView show it again.
        connectingFader = GameObject.Find("ConnectingFader");
        GameObject conSpinner = GameObject.Find("Connecting Loading");

        if (conSpinner != null)
        {
            Image si = conSpinner.GetComponent<Image>();
            si.color = new Color(0.75f, 0.1f, 0.1f, 1.0f);
        }


        connectingCancel = GameObject.Find("Connecting Cancel");
        autoJoin = GameObject.Find("Auto Join");
        refreshBrowser = GameObject.Find("Refresh Browser");
        backToMain = GameObject.Find("Back to Main");
        createServer = GameObject.Find("Create Server");
        createPrivateServer = GameObject.Find("Create Private");
        joinServerButton = GameObject.Find("Join Server");
        joinServer = GameObject.Find("Join By Server Name");

        createBackground = GameObject.Find("Create Background");
        joinBackground = GameObject.Find("Join Background");
        serverBrowserText = GameObject.Find("Server Browser Text");

        gamesNotFoundText = GameObject.Find("Games Not Found Text");

        // Start and Leave buttons of the in-room view. RefreshPlayerList checks whether the start
        // button is active to tell that the in-room view is showing.
        startGame = GameObject.Find("开始游戏");
        leaveGame = GameObject.Find("离开游戏");

        serverNameField = GameObject.Find("服务器名");

        if (serverNameField != null)
        {
            serverNameFieldActual = serverNameField.GetComponent<InputField>();
        }

        serverJoinNameField = GameObject.Find("Join Server Name");

        if (serverJoinNameField != null)
        {
            serverJoinNameFieldActual = serverJoinNameField.GetComponent<InputField>();
        }

        // Kick and mute stay disabled until onTableSelected picks a row they can act on.
        kickPlayer = GameObject.Find("踢出玩家");
        kickPlayer.GetComponent<Button>().interactable = false;

        mutePlayer = GameObject.Find("静音玩家");

        mutePlayer.GetComponent<Button>().interactable = false;

        ListView2 = GameObject.Find("ListView2").GetComponent<Table>();

        // Sprite keys stored in the player table's two icon columns: "1" host, "2" blank, "3"
        // speaking and "4" muted.
        Dictionary<string, Sprite> multiSprite = new Dictionary<string, Sprite>();
        multiSprite.Add("1", hostImage);
        multiSprite.Add("2", transparentImage);
        multiSprite.Add("3", micImage);
        multiSprite.Add("4", muteImage);

        playerListview2 = GameObject.Find("PlayerListview2").GetComponent<Table>();

        // Four fixed rows with uids "0" to "3", each with two blank icons and "Empty".
        // RefreshPlayerList and Update then overwrite rows[0] to rows[3] in place, so the table
        // relies on keeping exactly these rows.
        playerListview2.ResetTable();
        playerListview2.AddImageColumn(string.Empty, null, 16f, 16f);
        playerListview2.AddImageColumn(string.Empty, null, 16f, 16f);
        playerListview2.AddTextColumn("<color=white>Player</color>", null, 158f, 148f);
        playerListview2.AddTextColumn("<color=white>Character</color>", null, 258f, 258f);
        playerListview2.Initialize(onTableSelected, multiSprite, false, null);

        for (int i = 0; i < 4; ++i)
        {
            Datum newDatum = Datum.Body(i.ToString());
            newDatum.elements.Add("2");
            newDatum.elements.Add("2");
            newDatum.elements.Add("Empty");
            newDatum.elements.Add(string.Empty);

            playerListview2.data.Add(newDatum);
        }
		
		playerListview2.StartRenderEngine();

        // Rich text is enabled because these labels receive strings with color tags from
        // UpdateScenarioGUI, InitiatePlayerChange, UpdateDifficultyGUI and the server-selection
        // code.
        scenarioBackground = GameObject.Find("Scenario Background");
        scenarioName = GameObject.Find("Scenario Name").GetComponent<Text>();
        scenarioName.supportRichText = true;

        scenarioDescription = GameObject.Find("Scenario Description").GetComponent<Text>();
        scenarioDescription.supportRichText = true;

        characterBackground = GameObject.Find("Character Background");
        characterName = GameObject.Find("Character Name").GetComponent<Text>();
        characterName.supportRichText = true;

        characterDescription = GameObject.Find("Character Description").GetComponent<Text>();
        characterDescription.supportRichText = true;

        difficultyBackground = GameObject.Find("Difficulty Background");
        difficultyName = GameObject.Find("Difficulty Name").GetComponent<Text>();
        difficultyName.supportRichText = true;

        difficultyDescription = GameObject.Find("Difficulty Description").GetComponent<Text>();
        difficultyDescription.supportRichText = true;

        serverToJoinName = GameObject.Find("Server To Join Name");
        serverToJoinNameActual = serverToJoinName.GetComponent<Text>();
        serverToJoinNameActual.supportRichText = true;

        serverPlayersNumberText = GameObject.Find("Server Players Number Text").GetComponent<Text>();

        visibleToggle = GameObject.Find("VisibleToggle");
        visibleToggleActual = visibleToggle.GetComponent<Toggle>();

        filterBackground = GameObject.Find("Filter Background");
        filterMapDropdown = GameObject.Find("FilterMapDropdown").GetComponent<Dropdown>();
        filterDifficultyDropdown = GameObject.Find("FilterDifficultyDropdown").GetComponent<Dropdown>();
        filterPlayerDropdown = GameObject.Find("FilterPlayerDropdown").GetComponent<Dropdown>();

        // The viewport transform is read only if an object named "Viewport" is active.
        if (GameObject.Find("Viewport") != null)
        {
            m_RectTransform = GameObject.Find("Viewport").GetComponent<RectTransform>();
        }

        eventLog = GameObject.Find("Event Log");

        chatInput = GameObject.Find("Chat Input");

        if (chatInput != null)
        {
            chatInputFieldActual = chatInput.GetComponent<InputField>();
        }

        gameOptions = GameObject.Find("Options Background");
        playerOptions = GameObject.Find("Player Options Background");

        // Being in a room at Start means the player returned from a game, so the in-room view is
        // shown. Otherwise scenario and difficulty 0 are shown and the room browser opens.
        if (PhotonNetwork.inRoom)
        {
            SetGameView();
        }
        else
        {
            InitiateScenarioChange(0);
            InitiateDifficultyChange(0);

            SetSearchView();
        }

        
        // A connection attempt still in progress has its network thread stopped.
        // reconnectOnDisconnect is set so the disconnect this causes does not send the player to
        // the main menu, and then a new connection goes to the region with the best ping.
        // Automatic scene sync is turned on for rooms joined afterwards.
        if (!PhotonNetwork.inRoom)
        {
            if (PhotonNetwork.connecting)
            {
                Debug.Log("Stopping network thread");
                reconnectOnDisconnect = true;
                PhotonNetwork.networkingPeer.StopThread();
            }
            Debug.Log("NetworkManager :: Start() - Connecting to photon using game version: 5.10PCTNN");
            PhotonNetwork.ConnectToBestCloudServer("5.10PCTNN");
            PhotonNetwork.automaticallySyncScene = true;
        }
        else
        {
            // Back in a room, the message queue that StartGame paused is resumed. The host reopens
            // the room and sets visibility from "prv": 1 hides the room, and any other value,
            // including 0, the default GetRoomProperty returns for a missing key, keeps it
            // visible. The toggle shows the hidden state, and the last scenario and difficulty
            // come back from "lscn" and "ldif".
            PhotonNetwork.isMessageQueueRunning = true;
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.open = true;

                int prv;
                if ((prv = GetRoomProperty<int>("prv")) != 0)
                {
                    PhotonNetwork.room.visible = prv != 1;
                }
                else
                {
                    PhotonNetwork.room.visible = true;
                }

                visibleToggleActual.isOn = !PhotonNetwork.room.visible;

                Debug.Log("Setting scn from last scn");

                InitiateScenarioChange(GetRoomProperty<int>("lscn"));

                Debug.Log("Setting dif from last dif");

                InitiateDifficultyChange(GetRoomProperty<int>("ldif"));
            }
            else
            {
                // A non-host only mirrors "prv" into the toggle, which RefreshPlayerList makes
                // non-interactive for it.
                int prv = 0;
                if ((prv = GetRoomProperty<int>("prv")) != 0)
                {
                    visibleToggleActual.isOn = prv == 1;
                }
                else
                {
                    visibleToggleActual.isOn = false;
                }

                Debug.Log("NetworkManager : Start() - Starting back up message queue.");
            }
        }


        // A player returning from a game sets "lobby" to 1 so the host's Update can see that
        // everyone is back, and resets "ok" to 0. Players starting fresh skip that handshake by
        // setting lobbyLoadedDone at once.
        if (PhotonNetwork.connected && PhotonNetwork.inRoom)
        {
            SetPlayerProperty<int>("lobby", 1);

            Debug.Log("<color=green>I'm now in the lobby because I returned from a game!</color>");

            SetPlayerProperty<int>("ok", 0);
            connectingFader.SetActive(false);
        }
        else
        {
            //Don't have to do anything cause we're starting fresh
            lobbyLoadedDone = true;
            Debug.Log("<color=green>I wasn't starting in a room, so we'll just say init happened!</color>");
        }

	}

	// Update is called once per frame
	void Update ()
    {
        // Resumes a message queue that was paused by StartGame, but only when no level load is
        // pending.
        if (levelToLoad == string.Empty && loadTimer <= 0 && !PhotonNetwork.isMessageQueueRunning)
        {
            PhotonNetwork.isMessageQueueRunning = true;
        }

        if (gameManager == null)
        {
            return;
        }

        //Timer for loading the level before beginning the start game coroutine
        if (loadTimer > 0 && levelToLoad != string.Empty)
        {
            loadTimer -= Time.deltaTime;
            if (loadTimer <= 0)
            {
                StartGame(levelToLoad);
            }
        }

        if (PhotonNetwork.connected && PhotonNetwork.inRoom)
        {
            // The host checks every frame until every player in playerList reports "lobby" 1, then
            // sends LobbyLoaded to all clients, itself included. Until then the host returns
            // early; other clients return early until that RPC reaches them, which skips the
            // duplicate check, the voice icons and the Escape handling.
            if (PhotonNetwork.isMasterClient && !lobbyLoadedDone)
            {
                bool allPlayersInLobby = true;
                for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Player " + i + " Lobby Setting: " + GetPlayerProperty(i, "lobby"));
                    }
                    if (GetPlayerProperty(i, "lobby") != 1)
                    {
                        allPlayersInLobby = false;
                    }

                }

                if (allPlayersInLobby)
                {
                    photonView.RPC("LobbyLoaded", PhotonTargets.All);
                }
                else
                {
                    return;
                }
            }
            else if (!lobbyLoadedDone)
            {
                return;
            }

            // The warning text is refreshed whenever the timer has been set to zero or below; it
            // stays in place until the next check clears it.
            if (PhotonNetwork.connected && PhotonNetwork.inRoom && duplicateCharacterTimer <= 0f)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Checking for duplicate players");
                }
                if (DuplicateCharacters())
                {
                    duplicateCharWarning.text = "<color=red>Two or more players selected same character</color>";
                }
                else
                {
                    duplicateCharWarning.text = string.Empty;
                }
                duplicateCharacterTimer = 1.0f;
            }

            // When the countdown runs out the voice recorder is rebuilt, and the rest of this
            // frame, including the speaker pass and Escape, is skipped.
            if (resetAllRecordersTimer > 0)
            {
                resetAllRecordersTimer -= Time.deltaTime;
                if (resetAllRecordersTimer <= 0)
                {
                    RestartRecorder();
                    return;
                }
            }

            // Speaker slots are rebuilt from the scene every pass, so joins, leaves and newly
            // spawned voice objects are picked up.
            FetchSpeakerInformation();

            if (speakers.Length == PhotonNetwork.playerList.Length)
            {
                for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
                {
                    if (speakers != null && i < speakers.Length && speakers[i] != null)
                    {
                        // Local row: "3" while the recorder is sending audio, "2" when transmit is
                        // on but silent, and "4" when the microphone is switched off. Remote rows:
                        // "4" when this client set that speaker's volume to 0, "3" while it plays,
                        // and "2" otherwise.
                        if (PhotonNetwork.playerList[i].isLocal)
                        {
                            if (myRec == null && speakers[i].GetComponent<PhotonView>().isMine)
                            {
                                myRec = speakers[i].GetComponent<PhotonVoiceRecorder>();
                            }

                            if (myRec.Transmit)
                            {
                                if (myRec.IsTransmitting)
                                {
                                    playerListview2.rows[i].datum.elements[1].value = "3";
                                }
                                else
                                {
                                    playerListview2.rows[i].datum.elements[1].value = "2";
                                }
                            }
                            else
                            {
                                playerListview2.rows[i].datum.elements[1].value = "4";
                            }
                        }
                        else
                        {
                            if (speakers[i].GetComponent<AudioSource>().volume == 0)
                            {
                                playerListview2.rows[i].datum.elements[1].value = "4";
                            }
                            else if (speakers[i].IsPlaying)
                            {
                                playerListview2.rows[i].datum.elements[1].value = "3";
                            }
                            else
                            {
                                playerListview2.rows[i].datum.elements[1].value = "2";
                            }
                        }
                    }
                }
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Speakers don't match player length. Number of specs is: " + speakers.Length);
                }
            }
        }
        
        // Escape or Cancel is ignored while any of the three input fields has focus or a dropdown
        // is open. Otherwise one press closes the first open panel in this fixed order. With
        // nothing open and no load running, it leaves the room, or, outside a room, disconnects
        // and loads the main menu when UI navigation events are enabled.
        if (gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel"))
        {
            if (serverNameField == null || (serverNameField != null && !serverNameFieldActual.isFocused))
            {
                if (serverJoinNameFieldActual == null || (serverJoinNameFieldActual != null && !serverJoinNameFieldActual.isFocused))
                {
                    if (chatInputFieldActual == null || (chatInputFieldActual != null && !chatInputFieldActual.isFocused))
                    {
                        if (gameManager.AreDropdownsOpen())
                        {
                            return;
                        }
                        else if (GameObjectExtensions.GetActive(scenarioChoices))
                        {
                            CloseScenarioMenu();
                            return;
                        }
                        else if (GameObjectExtensions.GetActive(difficultyChoices))
                        {
                            CloseDifficultyMenu();
                            return;
                        }
                        else if (GameObjectExtensions.GetActive(characterChoices))
                        {
                            CloseCharacterMenu();
                            return;
                        }
                        else if (GameObjectExtensions.GetActive(cosmeticChoices))
                        {
                            CloseCosmeticMenu();
                            return;
                        }
                        else if (GameObjectExtensions.GetActive(xpChoices))
                        {
                            CloseXPMenu();
                            return;
                        }
                        else if (consumableWeapon != null && GameObjectExtensions.GetActive(consumableWeapon))
                        {
                            CloseInventorySelectWeapon();
                            return;
                        }
                        else if (consumableAmmo != null && GameObjectExtensions.GetActive(consumableAmmo))
                        {
                            CloseInventorySelectAmmo();
                            return;
                        }
                        else if (consumableHealing != null && GameObjectExtensions.GetActive(consumableHealing))
                        {
                            CloseInventorySelectHealing();
                            return;
                        }
                        else if (loadTimer <= 0 && (!GameObjectExtensions.GetActive(loadScreen)))
                        {
                            gameManager.PlayClickSound();
                            if (PhotonNetwork.inRoom)
                            {
                                LeaveRoom();
                            }
                            else if (EventSystem.current.sendNavigationEvents)
                            {
                                DisconnectFromPhoton();
                                gameManager.LoadLevel("MainMenu");
                            }
                        }
                    }
                }
            }
        }
    }

    #region XP Perk Inspection
    /// <summary>
    /// Redraws the whole XP panel for one character. It is also the refresh path after every perk
    /// add or remove and after each character change. Traits are recalculated for the character's
    /// level before ExportTraitsInfo reads them into the description.
    /// </summary>
    public void ChangeXPCharacter(int character)
    {
        int formerCharacter = selectedXPCharacter;
        selectedXPCharacter = character;

        gameManager.xpSystem.playerTraits.CalculateTraits(selectedXPCharacter, gameManager.xpSystem.GetLevel(selectedXPCharacter), false);

        // A character with no perk list gets an empty array, and one with no equipped record gets
        // five empty (-1) slots, so the drawing below always has five slots to read.
        int[] perkIDList = gameManager.xpSystem.GetPerkList(character) ?? new int[0];
        int levelStartXP;

        int nextLevelXP = 0;
        int currentXP = gameManager.xpSystem.GetXP(selectedXPCharacter);
        int currentLevel = gameManager.xpSystem.GetLevel(selectedXPCharacter, out levelStartXP, out nextLevelXP);
        xpAttributesHeader.text = gameManager.CharacterName(character);
        xpAttributesDescription.text = "<color=yellow>等级：</color>" + currentLevel + "\n<color=yellow>经验：</color>" + currentXP + "\n";

        // XP still needed is shown only below level 25; at 25 or above only level and XP are
        // listed.
        if (currentLevel < 25)
        {
            xpAttributesDescription.text += "<color=yellow>升级所需经验：</color>" + (nextLevelXP - currentXP) + "\n";
        }

        xpAttributesDescription.text += "\n" + gameManager.CharacterDescription(character, false) + "\n" + gameManager.xpSystem.playerTraits.ExportTraitsInfo(selectedXPCharacter, gameManager.xpSystem.GetLevel(selectedXPCharacter));

        // The selected-perk description is cleared only when switching characters, so a redraw
        // after equipping or removing a perk keeps it.
        if (formerCharacter != selectedXPCharacter)
        {
            xpPKDescriptionActual.text = string.Empty;
            xpPKDescriptionHeader.text = string.Empty;
        }


        Color greyedOut = new Color(0.6f, 0.6f, 0.6f, 1);
        Color darkBG = new Color(0.1f, 0.1f, 0.1f, 1);

        int[] equippedPerks = gameManager.xpSystem.playerStats.GetEquippedPerks(character) ?? new int[] { -1, -1, -1, -1, -1 };
        // One slot opens per five levels, rounded down. At level 12, 12 / 5 = 2, so slots one and
        // two get a white background and slots three to five the dark one. A level-4 character has
        // none.
        int availableAttachments = Mathf.FloorToInt(gameManager.xpSystem.GetLevel(selectedXPCharacter) / 5);

        // A slot holding -1 shows the transparent sprite; otherwise the perk id is used as an
        // index into perkSprites.
        if (equippedPerks[0] == -1)
        {
            xpEquipOneImage.sprite = gameManager.transparentSprite;
        }
        else
        {
            xpEquipOneImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[0]];
        }

        if (availableAttachments < 1)
        {
            xpEquipOne.GetComponent<Image>().color = darkBG;
        }
        else
        {
            xpEquipOne.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1);
        }

        if (equippedPerks[1] == -1)
        {
            xpEquipTwoImage.sprite = gameManager.transparentSprite;
        }
        else
        {
            xpEquipTwoImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[1]];
        }

        if (availableAttachments < 2)
        {
            xpEquipTwo.GetComponent<Image>().color = darkBG;
        }
        else
        {
            xpEquipTwo.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1);
        }

        if (equippedPerks[2] == -1)
        {
            xpEquipThreeImage.sprite = gameManager.transparentSprite;
        }
        else
        {
            xpEquipThreeImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[2]];
        }

        if (availableAttachments < 3)
        {
            xpEquipThree.GetComponent<Image>().color = darkBG;
        }
        else
        {
            xpEquipThree.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1);
        }

        if (equippedPerks[3] == -1)
        {
            xpEquipFourImage.sprite = gameManager.transparentSprite;
        }
        else
        {
            xpEquipFourImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[3]];
        }

        if (availableAttachments < 4)
        {
            xpEquipFour.GetComponent<Image>().color = darkBG;
        }
        else
        {
            xpEquipFour.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1);
        }

        if (equippedPerks[4] == -1)
        {
            xpEquipFiveImage.sprite = gameManager.transparentSprite;
        }
        else
        {
            xpEquipFiveImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[4]];
        }

        if (availableAttachments < 5)
        {
            xpEquipFive.GetComponent<Image>().color = darkBG;
        }
        else
        {
            xpEquipFive.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1);
        }

        int currentChrLevel = gameManager.xpSystem.GetLevel(selectedXPCharacter);
        int skillPoints = gameManager.xpSystem.GetAvailableSkillPoints(selectedXPCharacter);

        // Grid button i shows perk perkIDList[i]. It is greyed when the perk needs a higher level
        // than the character has or costs more than the points left. For example, a perk needing
        // level 10 and costing 2 stays grey for a level-8 character even with 5 points.
        for (int i = 0; i < perkIDList.Length; ++i)
        {
            int currentPKIndex = perkIDList[i];

            xpPKImages[i].sprite = gameManager.xpSystem.perkSprites[currentPKIndex];

            if (gameManager.xpSystem.perk[currentPKIndex].level > currentChrLevel || gameManager.xpSystem.perk[currentPKIndex].cost > skillPoints)
            {
                xpPKImages[i].color = new Color(0.3f, 0.3f, 0.3f, 1);
            }
            else
            {
                xpPKImages[i].color = new Color(1.0f, 1.0f, 1.0f, 1);
            }
        }

        xpPerksDescriptionTwo.text = "<color=orange>选择能力</color>\n剩余技能点： <color=orange>" + gameManager.xpSystem.GetAvailableSkillPoints(selectedXPCharacter).ToString() +  "</color> ";
        Debug.Log("XP Character Configured for " + character);
    }

    /// <summary>
    /// id is the equipped slot index 0 to 4. The perk id stored in that slot is passed to
    /// RemovePerkFromEquip, and the panel is redrawn. Nothing happens when the character has no
    /// perk list.
    /// </summary>
    public void RemoveXPPerk(int id)
    {
        Debug.Log("Removing Perk: " + id);
        if (gameManager.xpSystem.GetPerkList(selectedXPCharacter) == null) return;
        gameManager.xpSystem.playerStats.RemovePerkFromEquip(selectedXPCharacter, gameManager.xpSystem.playerStats.GetEquippedPerks(selectedXPCharacter)[id]);
        ChangeXPCharacter(selectedXPCharacter);
    }

    /// <summary>
    /// id is the grid button index into the character's perk list. AddPerkToOpenSlot gets the perk
    /// id together with the character level, the perk's level requirement, the points left and the
    /// perk cost, and the panel is then redrawn to show the outcome.
    /// </summary>
    public void AddXPPerk(int id)
    {
        Debug.Log("Trying to Add Perk " + id);
        if (gameManager.xpSystem.GetPerkList(selectedXPCharacter) == null) return;
        gameManager.xpSystem.playerStats.AddPerkToOpenSlot(selectedXPCharacter, gameManager.xpSystem.GetPerkList(selectedXPCharacter)[id],
                                                            gameManager.xpSystem.GetLevel(selectedXPCharacter), gameManager.xpSystem.perk[gameManager.xpSystem.GetPerkList(selectedXPCharacter)[id]].level,
                                                            gameManager.xpSystem.GetAvailableSkillPoints(selectedXPCharacter), gameManager.xpSystem.perk[gameManager.xpSystem.GetPerkList(selectedXPCharacter)[id]].cost);
        ChangeXPCharacter(selectedXPCharacter);
    }
	#endregion

	private void SetPlayerBrowserColumns()
	{
	}

    #region Tables

    /// <summary>
    /// Click handler for the in-room player table. It records the row, enables Kick only for the
    /// host selecting another player who is present, and labels Mute from the selected player's
    /// current state. Clicks are ignored while the chat field has focus.
    /// </summary>
    private void onTableSelected(Datum datum)
    {
        print("You Clicked: " + datum.uid + " value is: " + datum.elements[0].value);

        if ((chatInputFieldActual != null && chatInputFieldActual.isFocused))
        {
            return;
        }
       
        // Only uids "0" to "3" change the selection; any other uid leaves the previous index in
        // place.
        if (datum.uid == "0")
        {
            selectedPlayerIndex = 0;
        }
       
        if (datum.uid == "1")
        {
            selectedPlayerIndex = 1;
        }
       
        if (datum.uid == "2")
        {
            selectedPlayerIndex = 2;
        }

        if (datum.uid == "3")
        {
            selectedPlayerIndex = 3;
        }

        if (PhotonNetwork.isMasterClient)
        {
            if (selectedPlayerIndex >= 0 && selectedPlayerIndex < PhotonNetwork.playerList.Length && !PhotonNetwork.playerList[selectedPlayerIndex].isLocal)
            {
                kickPlayer.GetComponent<Button>().interactable = true;
            }
            else
            {
                kickPlayer.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            kickPlayer.GetComponent<Button>().interactable = false;
        }

        gameManager.PlayClickSound();

        // Mute is disabled when speakers have not been fetched yet or the row is past the last
        // fetched speaker, such as an empty row.
        if (speakers == null || selectedPlayerIndex >= speakers.Length)
        {
            mutePlayer.GetComponent<Button>().interactable = false;
            mutePlayer.GetComponentInChildren<Text>().text = "Mute";
            return;
        }
        else
        {
            mutePlayer.GetComponent<Button>().interactable = true;
            // The local player's label follows the recorder's Transmit flag; a remote player's
            // label follows whether this client has turned that speaker's volume to 0.
            if (speakers[selectedPlayerIndex].GetComponent<PhotonView>().isMine)
            {
                if (myRec.Transmit)
                {
                    mutePlayer.GetComponentInChildren<Text>().text = "Mute";
                }
                else
                {
                    mutePlayer.GetComponentInChildren<Text>().text = "Unmute";
                }
            }
            else
            {
                if (speakers[selectedPlayerIndex].GetComponent<AudioSource>().volume <= 0)
                {
                    mutePlayer.GetComponentInChildren<Text>().text = "Unmute";
                }
                else
                {
                    mutePlayer.GetComponentInChildren<Text>().text = "Mute";
                }
            }
        }

        // Moves UI focus to the Mute button; any exception thrown by the EventSystem here is
        // swallowed.
        try
        {
            if (mutePlayer && !EventSystem.current.alreadySelecting)
            {
                EventSystem.current.SetSelectedGameObject(mutePlayer);
            }
        }
        catch
        {
        }
    }

    #endregion

    #region Photon Loading/Connecting

    /// <summary>
    /// Runs once the lobby is joined: it hides the connecting overlay, focuses Auto Join, records
    /// it as the last selection and logs the connected region.
    /// </summary>
    void OnJoinedLobby()
    {
        //Joined a lobby, so let's auto sync
        PhotonNetwork.automaticallySyncScene = true;
        connectingFader.SetActive(false);

        EventSystem.current.SetSelectedGameObject(autoJoin);
        gameManager.lastSelect = autoJoin;

        PostEventLog("<color=yellow>Connected to the network on " + PhotonNetwork.networkingPeer.CloudRegion + ".</color>");
    }

    void OnLeftLobby()
    {
    }

    /// <summary>
    /// Clears the browser selection and resets "lchr" to -1 before SetGameView. SetGameView
    /// restores "lchr" only when it is not -1, so a fresh join uses the default-character pref or a
    /// free character. The voice prefab is then instantiated over the network with transmit on.
    /// </summary>
    void OnJoinedRoom()
    {
        PostEventLog("<color=green>Successfully joined game: " + PhotonNetwork.room.name + ".</color>");
        loadScreen.SetActive(false);
		loadTextObj.SetActive(false);

        serverNameHover = string.Empty;
        serverNameHoverIndex = -1;
        serverNameSelected = string.Empty;
        serverNameSelectedIndex = -1;

        serverToJoinNameActual.text = "<color=yellow>已选择服务器：</color> 无";

        SetPlayerProperty<int>("lchr", -1);

        SetGameView();
        visibleToggleActual.isOn = !PhotonNetwork.room.visible;

        Debug.Log("Instantiating Photon Voice");
        GameObject rec = PhotonNetwork.Instantiate("PhotonVoicePrefab", Vector3.zero, Quaternion.identity, 0);
        myRec = rec.GetComponent<PhotonVoiceRecorder>();
        Debug.Log("<color=red>Setting transmit</color>");
        myRec.Transmit = true;
        myRec.toTransmit = true;

    }

    /// <summary>
    /// A failed create drops the load screen and returns to the browser view.
    /// </summary>
    void OnPhotonCreateRoomFailed()
    {
        PostEventLog("<color=red>创建游戏失败。</color>");
        loadScreen.SetActive(false);
		loadTextObj.SetActive(false);
        SetSearchView();
    }

    /// <summary>
    /// A failed join is handled the same way as a failed create.
    /// </summary>
    void OnPhotonJoinRoomFailed()
    {
        PostEventLog("<color=red>加入游戏失败。</color>");
        loadScreen.SetActive(false);
		loadTextObj.SetActive(false);
        SetSearchView();
    }

    /// <summary>
    /// Clears the player-table selection. If leaving also dropped the connection, it reconnects
    /// with the same game version string so the browser can load again.
    /// </summary>
    void OnLeftRoom()
    {
        Debug.Log("NetworkManager : OnLeftRoom() - You Left the room");

        selectedPlayerIndex = -1;

        if (!PhotonNetwork.connected)
        {
            Debug.Log("NetworkManager : OnLeftRoom() - Attempting to connect to Photon Network");
            Debug.Log("NetworkManager :: OnLeftRoom() - Connecting to photon using game version: 5.10PCTNN");
            PhotonNetwork.ConnectToBestCloudServer("5.10PCTNN");
            PhotonNetwork.automaticallySyncScene = true;
        }
    }

    /// <summary>
    /// An expected disconnect (flag set) only deletes the three stored error prefs and clears the
    /// flag. Any other disconnect, unless in offline mode, shows the disconnect notice and loads
    /// the main menu.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        if (reconnectOnDisconnect)
        {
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
                Debug.Log("Player connection may have dropped. Returning to main menu.");
                gameManager.DisplayErrorNotice(0, "与游戏断开连接", "You have been disconnected from the network server.");
                gameManager.LoadLevel("MainMenu");
            }
        }
    }

    /// <summary>
    /// Builds the browser table on its own only when no list has been loaded yet, as on first
    /// connection or after returning from a room. Later updates change only the player and room
    /// counts until UpdateRoomsListBrowserWindow runs again.
    /// </summary>
    void OnReceivedRoomListUpdate()
    {
        Debug.Log("<color=orange>Received room list!</color>");

        //There wasn't a room list, so set the currently selected server to nothing. This happens upon initial connection or a return to main menu from a room.
        bool noRoomsList = roomsList == null || roomsList.Length == 0;
        if (noRoomsList)
        {
            serverNameSelected = string.Empty;
            serverNameSelectedIndex = -1;
            serverToJoinNameActual.text = "<color=yellow>已选择服务器：</color> 无";
            UpdateRoomsListBrowserWindow();
        }


        serverPlayersNumberText.text = "<color=yellow>" + PhotonNetwork.countOfPlayers.ToString() + "名玩家</color>与 <color=yellow> " + PhotonNetwork.countOfPlayersInRooms + "名玩家</color>当前在 <color=yellow>" + PhotonNetwork.countOfRooms.ToString() + 
            "游戏</color>中\n\n<color=orange>注意：</color> 你只能加入当前地区的游戏。\n在<color=orange>选项菜单</color>中可更改地区。";

    }

    /// <summary>
    /// Rebuilds the browser table from the current room list on every call, columns included. Rooms
    /// are kept only if they carry "scn" and "dif" and pass the map, difficulty and player filters.
    /// A dropdown value past its option list counts as the wildcard "任意".
    /// </summary>
    public void UpdateRoomsListBrowserWindow()
    {
        roomsList = PhotonNetwork.GetRoomList();
        Debug.Log("Room List Length: " + roomsList.Length);

        serverNameSelected = string.Empty;
        serverToJoinNameActual.text = "<color=yellow>已选择服务器：</color> 无";

        ListView2.ResetTable();
        ListView2.AddTextColumn("<color=silver>服务器名</color>", null, 450f, 430f);
        ListView2.AddTextColumn("<color=silver>场景</color>", null, 150f, 150f);
        ListView2.AddTextColumn("<color=silver>难度</color>", null, 100f, 150f);
        ListView2.AddTextColumn("<color=silver>玩家</color>", null, 200f, 200f);

        ListView2.Initialize(onServerTableSelected, null, false, null);

        if (roomsList == null || roomsList.Length < 1)
        {
            gamesNotFoundText.SetActive(true);
        }
        else
        {
            string filterMap = "任意";
            if (filterMapDropdown.value < filterMapDropdown.options.Count)
            {
                filterMap = filterMapDropdown.options[filterMapDropdown.value].text;
            }
            string filterDifficulty = "任意";
            if (filterDifficultyDropdown.value < filterDifficultyDropdown.options.Count)
            {
                filterDifficulty = filterDifficultyDropdown.options[filterDifficultyDropdown.value].text;
            }
            string filterPlayers = "任意";
            if (filterPlayerDropdown.value < filterPlayerDropdown.options.Count)
            {
                filterPlayers = filterPlayerDropdown.options[filterPlayerDropdown.value].text;
            }

            Debug.Log("NetworkManager :: UpdateRoomsListBrowserWindow - Refreshing Room List. Filters are: " + filterMap + " " + filterDifficulty + " " + filterPlayers);

            gamesNotFoundText.SetActive(false);
            for (int i = 0; i < roomsList.Length; ++i)
            {
				// Caps the table at 50 rows. The cap counts rows added, not rooms examined, so
				// rooms filtered out do not use it up.
				if (ListView2.data.Count >= 50)
				{
					break;
				}


                int roomScn = 0;
                int roomDif = 0;

                // Rooms without "scn" or "dif" are skipped. StartServer lists both in
                // customRoomPropertiesForLobby, so rooms created here show them in the lobby list.
                if (roomsList[i].customProperties.ContainsKey("scn"))
                {
                    roomScn = (int)roomsList[i].customProperties["scn"];
                }
                else
                {
                    continue;
                }

                if (roomsList[i].customProperties.ContainsKey("dif"))
                {
                    roomDif = (int)roomsList[i].customProperties["dif"];
                }
                else
                {
                    continue;
                }

                // The map and difficulty filters compare display names from GameManager with the
                // dropdown text, not the numeric ids.
                if (filterMap != "任意" && gameManager.ScenarioName(roomScn) != filterMap)
                {
                    continue;
                }
                if (filterDifficulty != "任意" && gameManager.DifficultyName(roomDif) != filterDifficulty)
                {
                    continue;
                }
                // The player filter is a minimum. "2" keeps rooms with two or more players, so a
                // room at 3/4 passes and one at 1/4 is dropped.
                if (filterPlayers != "任意")
                {
                    if (filterPlayers == "1")
                    {
                        if (roomsList[i].playerCount < 1)
                        {
                            continue;
                        }
                    }
                    else if (filterPlayers == "2")
                    {
                        if (roomsList[i].playerCount < 2)
                        {
                            continue;
                        }
                    }
                    else if (filterPlayers == "3")
                    {
                        if (roomsList[i].playerCount < 3)
                        {
                            continue;
                        }
                    }
                    else if (filterPlayers == "4")
                    {
                        if (roomsList[i].playerCount < 4)
                        {
                            continue;
                        }
                    }
                }

                // The uid is the row's position. Element 0 holds the raw room name without color
                // tags because AutoJoinRoom and onServerTableSelected pass it to JoinRoom as the
                // room name.
                Datum newDatum = Datum.Body(ListView2.data.Count.ToString());
                newDatum.elements.Add(roomsList[i].name);
                newDatum.elements.Add("<color=white>" + gameManager.ScenarioName(roomScn) + "</color>");
                newDatum.elements.Add("<color=white>" + gameManager.DifficultyName(roomDif) + "</color>");
                newDatum.elements.Add("<color=white>" + roomsList[i].playerCount + "/" + roomsList[i].maxPlayers + "</color>");

                ListView2.data.Add(newDatum);
            }
        }

		ListView2.StartRenderEngine();
    }

    /// <summary>
    /// Click handler for the browser table. It gives the table focus if needed, stores the raw room
    /// name for JoinServerButton and shows it in the selection label.
    /// </summary>
    private void onServerTableSelected(Datum datum)
    {
        print("You Clicked: " + datum.uid + " value is: " + datum.elements[0].value);

        if (!ListView2.GetComponent<TableNavigate>().hasFocus)
        {
            ListView2.GetComponent<TableNavigate>().OnSelect(null);
        }

        Debug.Log("服务器" + datum.elements[0].value);

        serverNameSelected = datum.elements[0].value;
        serverToJoinNameActual.text = "<color=yellow>已选择服务器：</color>" + serverNameSelected;

        // For names longer than 36 characters, the whole label, including its colored prefix, is
        // cut to at most 75 characters and "..." is added.
        if (serverNameSelected.Length > 36)
        {
            serverToJoinNameActual.text = serverToJoinNameActual.text.Substring(0, Mathf.Min(75, serverToJoinNameActual.text.Length)) + "...";
        }
        gameManager.PlayClickSound();
    }

    #endregion

    #region Photon Connecting Status/Player Handlers

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
    }

    void OnConnectionFail()
    {
    }

    /// <summary>
    /// A join refreshes the player table and posts a notice with the new player's name.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("Player connected to game!");
        RefreshPlayerList(false);

        PostEventLog("<color=yellow>Player " + player.name + " has joined!</color>");
    }

    /// <summary>
    /// Rebuilds the local voice object: the current one is muted and destroyed over the network,
    /// then a new prefab is instantiated. The new transmit state comes from the "mtr" player
    /// property, which MutePlayer sets to 1 for muted, so a self-mute survives the rebuild.
    /// </summary>
    [PunRPC]
    public void RestartRecorder()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Restarting recorders!");
        }

        FetchSpeakerInformation();

        bool oldIsTransmitting = true;

        if (myRec != null)
        {
            oldIsTransmitting = myRec.Transmit;
            if (Debug.isDebugBuild)
            {
                Debug.Log("<color=green>Deleting my photon voice instance</color>");
            }
            myRec.Transmit = false;
            PhotonNetwork.Destroy(myRec.gameObject);
        }

        oldIsTransmitting = gameManager.GetPlayerProperty<int>("mtr") != 1;

        if (Debug.isDebugBuild)
        {
            Debug.Log("Instantiating Photon Voice");
        }

        GameObject rec = PhotonNetwork.Instantiate("PhotonVoicePrefab", Vector3.zero, Quaternion.identity, 0);

        myRec = rec.GetComponent<PhotonVoiceRecorder>();
        if (Debug.isDebugBuild)
        {
            Debug.Log("Made my new voice object. Setting Trasmit to the previous value of: " + oldIsTransmitting);
        }
        myRec.Transmit = oldIsTransmitting;
        myRec.toTransmit = oldIsTransmitting;
    }

    /// <summary>
    /// Resetting the timer makes the next Update re-check characters without the player who left.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        duplicateCharacterTimer = 0f;
        RefreshPlayerList(false);
        PostEventLog("<color=yellow>Player " + player.name + " has left.</color>");
    }

    #endregion

    #region Scene loaded/unloaded

    /// <summary>
    /// Removes both scene subscriptions, so after the first scene unload this instance gets no more
    /// scene callbacks.
    /// </summary>
    private void sceneUnloaded(Scene scene)
    {
        SceneManager.sceneLoaded -= this.sceneLoaded;
        SceneManager.sceneUnloaded -= this.sceneUnloaded;
    }
    
    /// <summary>
    /// Loading any scene with build index 24 to 42 destroys this manager's object. Build index 3,
    /// loaded while online and in a room, resumes the message queue; the host resets "rst" and
    /// every client zeroes its "sfire", "svalid" and "kills".
    /// </summary>
    private void sceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
		int levelIndex = scene.buildIndex;
        Debug.Log("<color=orange>NetworkManager : OnLevelWasLoaded() - Level loaded: </color>" + levelIndex.ToString());
        if (levelIndex == 24 || levelIndex == 25 || levelIndex == 26 || levelIndex == 27 || levelIndex == 28 || levelIndex == 29 || levelIndex == 30 || levelIndex == 31 || levelIndex == 32 || levelIndex == 33 || levelIndex == 34 || levelIndex == 35 || levelIndex == 36 || levelIndex == 37 || levelIndex == 38 || levelIndex == 39 || levelIndex == 40 || levelIndex == 41 || levelIndex == 42)
        {
            Debug.Log("<color=yellow>NetworkManager : OnLevelWasLoaded() - Destroying NetworkManager game object.</color>");
            Destroy(this.gameObject);
        }
        else if (levelIndex == 3 && !PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            Debug.Log("<color=orange>NetworkManager : OnLeftRoom()</color> - Restarting messaging queue, resetting game room properties.");
            PhotonNetwork.isMessageQueueRunning = true;
            if (PhotonNetwork.isMasterClient)
            {
                SetRoomProperty<int>("rst", 0);
            }

            SetPlayerProperty<int>("sfire", 0);
            SetPlayerProperty<int>("svalid", 0);
            SetPlayerProperty<int>("kills", 0);
        }
    }

	/// <summary>
	/// Received by every client once the host has seen all players back in the lobby. It sets
	/// "lobby" to 0, unblocks Update, and schedules a recorder rebuild 1.5 seconds later.
	/// </summary>
	[PunRPC]
	public void LobbyLoaded()
	{
        if (Debug.isDebugBuild)
        {
            Debug.Log("<color=green>Inside LobbyLoaded</color>");
        }
        resetAllRecordersTimer = 1.50f;
        SetPlayerProperty<int>("lobby", 0);
        lobbyLoadedDone = true;
	}
    

    #endregion

    #region Photon Room Configuration/Lag Changes

    /// <summary>
    /// Receives only the room keys that changed. Scenario and difficulty updates redraw their
    /// labels. A scenario also picks the load-screen art with the same mapping as
    /// InitiateScenarioChange: 10 gives the forest image, and any value outside 0 to 18 gives the
    /// office image.
    /// </summary>
    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable props)
    {
        if (props.ContainsKey("scn"))
        {
            UpdateScenarioGUI((int)props["scn"]);

            switch ((int) props["scn"])
            {
                case 0:
                case 1:
                case 5:
                case 7:
                    loadScreenImage.sprite = officeImage;
                    break;
                case 2:
                case 6:
                case 10:
                    loadScreenImage.sprite = forestImage;
                    break;
                case 3:
                case 11:
                case 12:
                    loadScreenImage.sprite = asylumImage;
                    break;
                case 4:
                case 8:
                case 9:
                    loadScreenImage.sprite = labImage;
                    break;
                case 13:
                case 14:
                case 15:
                    loadScreenImage.sprite = cityImage;
                    break;
                case 16:
                case 17:
                case 18:
                    loadScreenImage.sprite = prisonImage;
                    break;
                default:
                    loadScreenImage.sprite = officeImage;
                    break;
            }
        }

        if (props.ContainsKey("dif"))
        {
            UpdateDifficultyGUI((int)props["dif"]);
        }

        // The toggle shows the room as hidden when "prv" is 1; the null check covers calls before
        // Start has cached it.
        if (props.ContainsKey("prv") && visibleToggleActual != null)
        {
            int prv = (int)props["prv"];
            Debug.Log("NetworkManager : OnPhotonCustomRoomPropertiesChanged() - Room private toggle set to: " + prv);
            visibleToggleActual.isOn = prv == 1;
        }

        // Loading starts when either "Level" or "TileLevel" arrives while the other is already
        // readable. InitiateStartGame sends both in one hash, which takes the first branch, with
        // the scene name read from the changed keys.
        bool loadLevel = false;
        string level = string.Empty;
        
        if ((props.ContainsKey("Level") && GetRoomProperty<string>("TileLevel") != null))
        {
            loadLevel = true;
            level = (string)props["Level"];
        }


        if(props.ContainsKey("TileLevel") && loadLevel == false)
        {
            if ((level = GetRoomProperty<string>("Level")) != null)
            {
                loadLevel = true;
            }

        }

        // The load screen is shown and a one-second countdown is armed; Update then calls
        // StartGame. Any other property change just refreshes the player table.
        if (loadLevel && level != string.Empty)
        {
            if (loadText == null || loadScreen == null || loadTextObj == null)
            {
                return;
            }
            loadText.text = "Starting...";
            loadScreen.SetActive(true);
            spinner.SetActive(true);
            loadTextObj.SetActive(true);

            levelToLoad = level;
            loadTimer = 1.0f;

            Debug.Log("NetworkManager : OnPhotonCustomRoomPropertiesChanged() - Scene and Tile level received. Starting game...");
        }
        else
        {
            RefreshPlayerList(false);
        }
    }

    /// <summary>
    /// Any player property change, such as a new "chr", refreshes the table and forces a duplicate
    /// check on the next Update.
    /// </summary>
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        duplicateCharacterTimer = 0f;
        RefreshPlayerList(false);
    }

    /// <summary>
    /// A failed random join only drops the load screen; the view does not change.
    /// </summary>
    void OnPhotonRandomJoinFailed()
    {
        PostEventLog("<color=red>Unable to find a game to join.</color>");
        loadScreen.SetActive(false);
		loadTextObj.SetActive(false);
    }

    void OnConnectedToPhoton()
    {
    }

    #endregion

    #region Network Button Calling Methods

    /// <summary>
    /// Creates a four-player open room; a private room is created with isVisible false. Scenario
    /// and difficulty start at 0 and are exposed to the lobby so the browser can show and filter
    /// them. A typed name over 45 characters is cut to its first 44, so a 50-character name becomes
    /// 44.
    /// </summary>
    public void StartServer(bool priv = false)
    {
        if (!PhotonNetwork.connected || !PhotonNetwork.insideLobby)
        {
            PostEventLog("<color=red>Wait to connect to the service before making a server.</color>");
            return;
        }

        if (PhotonNetwork.room != null)
        {
            PostEventLog("<color=red>You cannot start a new server until you leave this one.</color>");
            return;
        }

        RoomOptions roomOptions = new RoomOptions() { maxPlayers = 4, isOpen = true };

        if (priv)
        {
            roomOptions.isVisible = false;
        }
        else
        {
            roomOptions.isVisible = true;
        }

        ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "scn", 0 }, { "dif", 0 } };
        roomOptions.customRoomPropertiesForLobby = new string[] { "scn", "dif" };
        roomOptions.customRoomProperties = customRoomProperties;

        if (serverName != string.Empty)
        {
            if (serverName.Length > 45)
            {
                serverName = serverName.Substring(0, 44);
            }

            if (PhotonNetwork.CreateRoom(serverName, roomOptions, TypedLobby.Default))
            {
                Debug.Log("Created game!");
                loadText.text = "Creating game '" + serverName + "'...";
                loadScreen.SetActive(true);
                spinner.SetActive(true);
                loadTextObj.SetActive(true);
            }
            else
            {
                PostEventLog("<color=red>Failed to start a new server.</color>");
            }
        }
        else
        {
            // With no typed name, the room is named with the prefix plus a new GUID.
            if (PhotonNetwork.CreateRoom(roomName + System.Guid.NewGuid().ToString("N"), roomOptions, TypedLobby.Default))
            {
                loadText.text = "Creating game...";
                loadScreen.SetActive(true);
                spinner.SetActive(true);
                loadTextObj.SetActive(true);
            }
            else
            {
                PostEventLog("<color=red>Failed to start a new server.</color>");
            }
        }
    }

    /// <summary>
    /// Joins the room chosen in the browser. Existing voice objects are destroyed first, so the
    /// room joined next gets the fresh recorder that OnJoinedRoom creates.
    /// </summary>
    public void JoinServerButton()
    {
        if (!PhotonNetwork.connected || !PhotonNetwork.insideLobby)
        {
            PostEventLog("<color=red>Wait to connect to the service before trying to join a game.</color>");
            return;
        }

        if (PhotonNetwork.room != null)
        {
            PostEventLog("<color=red>You cannot join a new game until you've left your current game.</color>");
            return;
        }

        if (serverNameSelected == string.Empty)
        {
            PostEventLog("<color=red>You must select a valid room in the browser before trying to join.</color>");
            return;
        }

        loadText.text = "Attempting to join game...";
        loadScreen.SetActive(true);
        spinner.SetActive(true);
        loadTextObj.SetActive(true);

        ObliterateSpeakersAndRecorders();

        PhotonNetwork.JoinRoom(serverNameSelected);
    }

    /// <summary>
    /// Joins by the typed name that JoinServerNameEntered stored. Names containing color tags are
    /// rejected, matched case-insensitively. The load screen is shown only when JoinRoom accepts
    /// the request.
    /// </summary>
    public void JoinServer()
    {
        if (!PhotonNetwork.connected || !PhotonNetwork.insideLobby)
        {
            PostEventLog("<color=red>Wait to connect to the service before making a server.</color>");
            return;
        }

        if (PhotonNetwork.room != null)
        {
            PostEventLog("<color=red>You cannot join a new server until you leave this one.</color>");
            return;
        }

        if (joinServerName == null || joinServerName == string.Empty)
        {
            PostEventLog("<color=red>Enter a valid server name to join.</color>");
            return;
        }

        if (joinServerName.ToLower().IndexOf("<color") != -1 || joinServerName.ToLower().IndexOf("</color") != -1)
        {
            PostEventLog("<color=red>Error:</color> Rich text is unsupported in server names!");
            return;
        }

        ObliterateSpeakersAndRecorders();

        if (PhotonNetwork.JoinRoom(joinServerName))
        {
            loadText.text = "Attempting to join game...";
            loadScreen.SetActive(true);
            spinner.SetActive(true);
            loadTextObj.SetActive(true);
        }
    }

    /// <summary>
    /// Joins a random row of the filtered browser table. Random.Range with int bounds excludes the
    /// maximum, so with 5 rows it returns 0 to 4.
    /// </summary>
    public void AutoJoinRoom()
    {
        if (!PhotonNetwork.connected || !PhotonNetwork.insideLobby)
        {
            PostEventLog("<color=red>Wait until you connect before trying to join a game.</color>");
            return;
        }

        if (PhotonNetwork.inRoom)
        {
            PostEventLog("<color=red>Leave this game before trying to join another.</color>");
            return;
        }

        if (ListView2.data.Count <= 0)
        {
            PostEventLog("<color=red>There are no rooms in the filtered view.</color>");
            return;
        }

        PostEventLog("Attempting to find a game...");
        loadText.text = "Finding a game...";
        loadScreen.SetActive(true);
        spinner.SetActive(true);
        loadTextObj.SetActive(true);

        int random = UnityEngine.Random.Range(0, ListView2.data.Count);
        string id = ListView2.data[random].elements[0].value;

        ObliterateSpeakersAndRecorders();

        PhotonNetwork.JoinRoom(id);
    }

    /// <summary>
    /// Joins by id without the checks or voice cleanup of the other join methods.
    /// </summary>
    private void RoomButtonClick(string id)
    {
        loadText.text = "Attempting to join game...";
        loadScreen.SetActive(true);
        spinner.SetActive(true);
        loadTextObj.SetActive(true);

        PhotonNetwork.JoinRoom(id);
    }
    
    /// <summary>
    /// Setting loadTimer to 0 stops Update from counting down to StartGame. Voice objects go first,
    /// then the room is left. The player table is refreshed while the in-room view is still active,
    /// then the browser view and the connecting overlay appear until the lobby is rejoined.
    /// </summary>
    [PunRPC]
    public void LeaveRoom()
    {
        if (PhotonNetwork.room == null)
        {
            PostEventLog("<color=red>You are not in a game so you cannot leave.</color>");
            return;
        }
		loadTimer = 0;
        PostEventLog("<color=yellow>You have left the game.</color>");
        ObliterateSpeakersAndRecorders();

        PhotonNetwork.LeaveRoom();
        RefreshPlayerList(true);
        SetSearchView();
        connectingFader.SetActive(true);

        if (connectingCancel)
        {
            EventSystem.current.SetSelectedGameObject(connectingCancel);
        }
    }

    /// <summary>
    /// Destroys the local voice object over the network after turning transmit off, and destroys
    /// copies owned by others locally only. It then disconnects the voice client.
    /// </summary>
    public void ObliterateSpeakersAndRecorders()
    {
        Debug.Log("<color=purple>OBLITERATING!!!</color>");

        PhotonVoiceSpeaker[] speakers = FindObjectsOfType<PhotonVoiceSpeaker>();

        if (speakers != null)
        {
            for (int i = 0; i < speakers.Length; ++i)
            {
                if (speakers[i].photonView.isMine)
                {
                    Debug.Log("<color=yellow>Leaving room and destroying my speaker/recorder</color>");
                    speakers[i].GetComponent<PhotonVoiceRecorder>().Transmit = false;
                    PhotonNetwork.Destroy(speakers[i].gameObject);
                }
                else
                {
                    if (speakers[i] != null && speakers[i].gameObject != null)
                    {
                        Destroy(speakers[i].gameObject);
                    }
                }
            }
        }

        PhotonVoiceNetwork.Disconnect();
    }

    /// <summary>
    /// Sizes speakers to the current player list and fills each slot with a speaker whose
    /// PhotonView owner has that player's ID; players without one keep null. It also re-points
    /// myRec at the recorder on the local player's own speaker.
    /// </summary>
    public void FetchSpeakerInformation()
    {
        speakers = new PhotonVoiceSpeaker[PhotonNetwork.playerList.Length];
        PhotonVoiceSpeaker[] tempSpeakers = FindObjectsOfType<PhotonVoiceSpeaker>();

        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            int photonID = PhotonNetwork.playerList[i].ID;
            for (int j = 0; j < tempSpeakers.Length; ++j)
            {
                if (tempSpeakers[j] == null || tempSpeakers[j].photonView == null || tempSpeakers[j].photonView.owner == null || tempSpeakers[j].photonView.owner.ID != photonID)
                {
                    continue;
                }

                if (PhotonNetwork.playerList[i].isLocal && tempSpeakers[j].GetComponent<PhotonView>().isMine)
                {
                    myRec = tempSpeakers[j].GetComponent<PhotonVoiceRecorder>();
                    speakers[i] = tempSpeakers[j];
                }
                else
                {
                    speakers[i] = tempSpeakers[j];
                }
            }
        }
    }

    /// <summary>
    /// For the local row it toggles the microphone and stores "mtr" (1 = muted), which
    /// RestartRecorder reads back. For a remote row it toggles that speaker's volume between 0 and
    /// the "voiceAudio.txt" pref (default 1) and records "spk" plus the owner's ID as 1 or 0 on the
    /// local player.
    /// </summary>
    public void MutePlayer()
    {
        if (selectedPlayerIndex >= 0 && selectedPlayerIndex < PhotonNetwork.playerList.Length)
        {
            if (PhotonNetwork.playerList[selectedPlayerIndex].isLocal)
            {
                myRec.Transmit = !myRec.Transmit;
                if (myRec.Transmit)
                {
                    gameManager.SetPlayerProperty<int>("mtr", 0);
                    mutePlayer.GetComponentInChildren<Text>().text = "Mute";
                }
                else
                {
                    gameManager.SetPlayerProperty<int>("mtr", 1);
                    mutePlayer.GetComponentInChildren<Text>().text = "Unmute";
                }
                Debug.Log("My own muted microphone state changed to: " + myRec.Transmit);
            }
            else if (speakers[selectedPlayerIndex].GetComponent<AudioSource>().volume != 0f)
            {
                speakers[selectedPlayerIndex].GetComponent<AudioSource>().volume = 0;
                gameManager.SetPlayerProperty<int>("spk" + speakers[selectedPlayerIndex].GetComponent<PhotonView>().owner.ID, 1);
                mutePlayer.GetComponentInChildren<Text>().text = "Unmute";
                Debug.Log("Player " + selectedPlayerIndex + " is muted");
            }
            else
            {
                float defaultSpeakerVolume = 1;
                if(PlayerPrefs.HasKey("voiceAudio.txt"))
                {
                    defaultSpeakerVolume = PlayerPrefs.GetFloat("voiceAudio.txt");
                }

                speakers[selectedPlayerIndex].GetComponent<AudioSource>().volume = defaultSpeakerVolume;
                gameManager.SetPlayerProperty<int>("spk" + speakers[selectedPlayerIndex].GetComponent<PhotonView>().owner.ID, 0);
                mutePlayer.GetComponentInChildren<Text>().text = "Mute";
                Debug.Log("Player " + selectedPlayerIndex + " is unmuted");
            }
        }
    }

    /// <summary>
    /// Sent by KickPlayer to a single target. Calls are ignored unless the sender is the current
    /// master client. Clearing reconnectOnDisconnect makes the disconnect that follows take the
    /// main-menu path in OnDisconnectedFromPhoton.
    /// </summary>
    [PunRPC]
    public void KickMe(PhotonMessageInfo info)
    {
        // Only the room's host may kick.
        if (!info.sender.isMasterClient)
        {
            return;
        }

        reconnectOnDisconnect = false;
        gameManager.DisplayErrorNotice(0, "Kicked from Game", "You have been kicked from the game by the server administrator.");

        ObliterateSpeakersAndRecorders();

        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Chat entry. Text must be non-empty, at most 200 characters and free of color tags. It is
    /// shown locally with a green name and sent to the other clients with a yellow name, and the
    /// field is cleared whether or not the message was sent.
    /// </summary>
    public void MessageEntered(string text)
    {
        if (PhotonNetwork.room == null)
        {
            return;
        }

        if (text == null || text == string.Empty)
        {
            return;
        }

        bool addMessage = true;

        if (text.Length > 200)
        {
            PostEventLog("<color=red>Error:</color> Message entered is too long. Max is 200 characters!");
            addMessage = false;
        }

        if (text.ToLower().IndexOf("<color") != -1 || text.ToLower().IndexOf("</color") != -1)
        {
            PostEventLog("<color=red>Error:</color> Rich text is unsupported in messages!");
        }
        else if (addMessage)
        {
            PostEventLog("<color=white>" + text + "</color> <color=green>:(" + PhotonNetwork.player.name + ")</color>");
            photonView.RPC("PostEventLog", PhotonTargets.Others, "<color=white>" + text + "</color> <color=yellow>:(" + PhotonNetwork.player.name + ")</color>");
        }

        if (chatInput != null)
        {
            InputField chatField = chatInput.GetComponent<InputField>();
            chatField.text = string.Empty;
        }
    }

    /// <summary>
    /// Stores the typed room name for StartServer. A name with color tags is rejected, and a name
    /// containing "*" is replaced with "Outbreak Server" both in the stored value and in the field.
    /// </summary>
    public void ServerNameEntered(string name)
    {
        if (name == null || name == string.Empty)
        {
            return;
        }

        if (name.ToLower().IndexOf("<color") != -1 || name.ToLower().IndexOf("</color") != -1)
        {
            PostEventLog("<color=red>Error:</color> Rich text is unsupported in server names!");
            return;
        }

        if (name.Contains("*"))
        {
            serverName = "Outbreak Server";
            if (serverNameField != null)
            {
                serverNameField.GetComponent<InputField>().text = serverName;
            }
            PostEventLog("<color=yellow>You cannot use foul language in a server name.</color>");
        }
        else
        {
            serverName = name;
        }
    }

    /// <summary>
    /// Copies the join field's text into joinServerName, which JoinServer validates.
    /// </summary>
    public void JoinServerNameEntered()
    {
        if (serverJoinNameField != null)
        {
            joinServerName = serverJoinNameField.GetComponent<InputField>().text;
        }
    }

    /// <summary>
    /// Marks the disconnect as expected so OnDisconnectedFromPhoton does not show an error or load
    /// the main menu on its own.
    /// </summary>
    public void DisconnectFromPhoton()
    {
        reconnectOnDisconnect = true;
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Runs only while the in-room view is showing, which is when the start button is active.
    /// Host-only controls are enabled for the master client. All four rows are then blanked and
    /// refilled from playerList, so a player who left vanishes from the table.
    /// </summary>
    private void RefreshPlayerList(bool reset = false)
    {
        if (!scenarioChoice || !difficultyChoice || !startGame || !startGame.activeSelf)
        {
            return;
        }

        if (PhotonNetwork.isMasterClient)
        {
            visibleToggleActual.interactable = true;
            scenarioChoice.GetComponent<Button>().interactable = true;
            difficultyChoice.GetComponent<Button>().interactable = true;
            startGame.GetComponent<Button>().interactable = true;
        }
        else
        {
            visibleToggleActual.interactable = false;
            scenarioChoice.GetComponent<Button>().interactable = false;
            difficultyChoice.GetComponent<Button>().interactable = false;
            startGame.GetComponent<Button>().interactable = false;
        }

        PhotonPlayer[] players = PhotonNetwork.playerList;

        playerListview2.headerRow.datum.elements[0].value = string.Empty;
        playerListview2.headerRow.datum.elements[1].value = string.Empty;
        playerListview2.headerRow.datum.elements[2].value = "<color=silver>Player</color>";
        playerListview2.headerRow.datum.elements[3].value = "<color=silver>Character</color>";

        playerListview2.rows[0].datum.elements[0].value = "2";
        playerListview2.rows[0].datum.elements[1].value = "2";
        playerListview2.rows[0].datum.elements[2].value = string.Empty;
        playerListview2.rows[0].datum.elements[3].value = string.Empty;

        playerListview2.rows[1].datum.elements[0].value = "2";
        playerListview2.rows[1].datum.elements[1].value = "2";
        playerListview2.rows[1].datum.elements[2].value = string.Empty;
        playerListview2.rows[1].datum.elements[3].value = string.Empty;

        playerListview2.rows[2].datum.elements[0].value = "2";
        playerListview2.rows[2].datum.elements[1].value = "2";
        playerListview2.rows[2].datum.elements[2].value = string.Empty;
        playerListview2.rows[2].datum.elements[3].value = string.Empty;

        playerListview2.rows[3].datum.elements[0].value = "2";
        playerListview2.rows[3].datum.elements[1].value = "2";
        playerListview2.rows[3].datum.elements[2].value = string.Empty;
        playerListview2.rows[3].datum.elements[3].value = string.Empty;

        // Row i shows players[i]: host icon, a speaking icon if the local recorder is sending
        // audio, the name (yellow for the local player) and the character name from "chr".
        for (int i = 0; i < players.Length; ++i)
        {
            int character = GetPlayerProperty(i, "chr");
            string hostChar = string.Empty;
            if (players[i].isMasterClient)
            {
                playerListview2.rows[i].datum.elements[0].value = "1";
                hostChar = "*";
            }
            
            if (players[i].isLocal && myRec != null && myRec.IsTransmitting)
            {
                playerListview2.rows[i].datum.elements[1].value = "3";
            }
			
			string playerColor = "<color=white>";
            if (players[i].isLocal)
            {
                playerColor = "<color=yellow>";
            }
			
			string characterColor = "<color=green>";
			
			playerListview2.rows[i].datum.elements[2].value = playerColor + players[i].name + "</color>";
			playerListview2.rows[i].datum.elements[3].value = characterColor + gameManager.CharacterName(character) + "</color>";
        }
    }

    #endregion

    #region Select/Open/Close Options

    /// <summary>
    /// Host-only. It needs at least two players and unique characters; debug builds only warn and
    /// continue. It resolves the scene and tile level for "scn", closes and hides the room, and
    /// publishes "Level", "TileLevel" and one "&lt;ID&gt;SP" entry per player in a single property
    /// update.
    /// </summary>
    public void InitiateStartGame()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            PostEventLog("<color=yellow>Only the host can start the game.</color>");
            return;
        }
        if (PhotonNetwork.playerList.Length < 2)
        {
            PostEventLog("<color=yellow>Two or more players are required to start.</color>");
            if (!Debug.isDebugBuild)
            {
                return;
            }
        }

        if (DuplicateCharacters())
        {
            PostEventLog("<color=yellow>All players must select a unique character!</color>");
            if (!Debug.isDebugBuild)
            {
                return;
            }
        }

        int scnIndex = GetRoomProperty<int>("scn");
        string sceneToLoad = string.Empty;
        string tileLevelToLoad = string.Empty;
        
        gameManager.GetLevelAndTileLevel(scnIndex, out sceneToLoad, out tileLevelToLoad);

        if(sceneToLoad == string.Empty || tileLevelToLoad == string.Empty)
        {
            PostEventLog("<color=red>Cannot load the selected map.</color>");
            return;
        }

        string[] levelsToLoad = new string[2] { sceneToLoad, tileLevelToLoad };

        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;

        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        properties["Level"] = sceneToLoad;
        properties["TileLevel"] = tileLevelToLoad;

        // Each player gets their position in playerList. For example, IDs 1, 4 and 7 give "1SP" =
        // 0, "4SP" = 1 and "7SP" = 2.
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            properties[(PhotonNetwork.playerList[i].ID).ToString() + "SP"] = i;
        }

        SetRoomPropertyHash(properties);

        Debug.Log("NetworkManager : InitializeStartGame() - Set client room properties. Beginning game...");
    }

    /// <summary>
    /// Returns the first of characters 0 to 3 not held by another player, or 0 when all four are
    /// taken.
    /// </summary>
    private int GetFreeCharacter()
    {
        for (int i = 0; i < 4; ++i)
        {
            if (IsCharacterFree(i))
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Ignores the local player's own "chr", so the current pick never counts against itself.
    /// </summary>
    private bool IsCharacterFree(int chr)
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            if (PhotonNetwork.playerList[i].isLocal)
            {
                continue;
            }
            if (chr == GetPlayerProperty(i, "chr"))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Collects each player's "chr" into four slots, with -1 for empty slots or a missing property.
    /// For example, picks 2, 0, 2 give [2, 0, 2, -1], which holds a duplicate.
    /// </summary>
    private bool DuplicateCharacters()
    {
        int[] playerChoices = new int[4] { -1, -1, -1, -1 };

        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            playerChoices[i] = GetPlayerProperty(i, "chr");
        }

        return !CheckUniqueness(playerChoices);
    }

    /// <summary>
    /// Returns false at the first repeated value; -1 entries are skipped, so any number of empty
    /// slots is allowed.
    /// </summary>
    private bool CheckUniqueness(int[] values)
    {
        HashSet<int> seen = new HashSet<int>();

        foreach (int value in values)
        {
            if (value == -1)
                continue; // Skip default values

            if (seen.Contains(value))
            {
                return false; // Duplicate found
            }

            seen.Add(value);
        }

        return true; // All values are unique
    }

    /// <summary>
    /// Host-only. true hides the room and stores "prv" 1; false shows it and stores 0. Other
    /// clients pick up the change in OnPhotonCustomRoomPropertiesChanged.
    /// </summary>
    public void InitiatePrivateChange(bool change)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        PhotonNetwork.room.visible = !change;

        int prv = change ? 1 : 0;

        if (PhotonNetwork.inRoom)
        {
            SetRoomProperty<int>("prv", prv);
        }
    }

    /// <summary>
    /// Applies a character pick. It updates the labels, writes "chr" and the "lchr" kept across
    /// games, forces a duplicate check, and redraws the XP panel and player table for that
    /// character.
    /// </summary>
    public void InitiatePlayerChange(int change)
    {
        
        if (characterName != null)
        {
            characterName.text = "<color=yellow>Character:</color> " + gameManager.CharacterName(change);
        }

        if (characterDescription != null)
        {
            characterDescription.text = gameManager.CharacterDescription(change, true);
        }

        SetPlayerProperty<int>("chr", change);
        SetPlayerProperty<int>("lchr", change);
        duplicateCharacterTimer = 0f;

        UpdateInventoryIcons();
        ChangeXPCharacter(change);
        RefreshPlayerList();
    }

    /// <summary>
    /// Opens the XP panel on the last character shown and focuses its first character button.
    /// </summary>
    public void OpeNXPMenu()
    {
        xpChoices.SetActive(true);
        ChangeXPCharacter(selectedXPCharacter);
        if (lydiaXP)
        {
            EventSystem.current.SetSelectedGameObject(lydiaXP);
        }
    }

    /// <summary>
    /// Saves the XP stats on closing, so perk changes made in the panel persist.
    /// </summary>
    public void CloseXPMenu()
    {
        xpChoices.SetActive(false);
        gameManager.xpSystem.SavePlayerStats();
        if (cosmeticChoice)
        {
            EventSystem.current.SetSelectedGameObject(cosmeticChoice);
        }
    }

    /// <summary>
    /// Sets the load-screen art by scenario: for example 0, 1, 5 and 7 use the office image, 16 to
    /// 18 the prison image, and unknown values the office image. The host in a room also writes
    /// "scn" and "lscn", and every caller gets the local labels redrawn.
    /// </summary>
    public void InitiateScenarioChange(int change)
    {
        int newChange = change;

        switch (newChange)
        {
            case 0:
            case 1:
            case 5:
            case 7:
                loadScreenImage.sprite = officeImage;
                break;
            case 2:
            case 6:
            case 10:
                loadScreenImage.sprite = forestImage;
                break;
            case 3:
            case 11:
            case 12:
                loadScreenImage.sprite = asylumImage;
                break;
            case 4:
            case 8:
            case 9:
                loadScreenImage.sprite = labImage;
                break;
            case 13:
            case 14:
            case 15:
                loadScreenImage.sprite = cityImage;
                break;
            case 16:
            case 17:
            case 18:
                loadScreenImage.sprite = prisonImage;
                break;
            default:
                loadScreenImage.sprite = officeImage;
                break;
        }
        
        if (PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
        {
            SetRoomProperty<int>("scn", newChange);
            SetRoomProperty<int>("lscn", newChange);
            Debug.Log("<color=yellow>Setting lscn");
        }
        
        UpdateScenarioGUI(newChange);
    }

    /// <summary>
    /// Only redraws labels; it writes no room property.
    /// </summary>
    public void UpdateScenarioGUI(int scn)
    {
        if (scenarioName != null)
        {
            scenarioName.text = "<color=yellow>场景：</color>" + gameManager.ScenarioName(scn);
        }

        if (scenarioDescription != null)
        {
            scenarioDescription.text = gameManager.ScenarioDescription(scn);
        }
    }

    /// <summary>
    /// Redraws the labels and, for the host in a room, writes "dif" and "ldif", which Start reads
    /// back after a game.
    /// </summary>
    public void InitiateDifficultyChange(int change)
    {
        UpdateDifficultyGUI(change);
        if (PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
        {
            SetRoomProperty<int>("dif", change);
            SetRoomProperty<int>("ldif", change);
            Debug.Log("<color=yellow>Setting ldif");
        }
    }

    /// <summary>
    /// Only redraws labels; it writes no room property.
    /// </summary>
    public void UpdateDifficultyGUI(int dif)
    {
        if (difficultyName != null)
        {
            difficultyName.text = "<color=yellow>难度：</color>" + gameManager.DifficultyName(dif);

        }

        if (difficultyDescription != null)
        {
            difficultyDescription.text = gameManager.DifficultyDescription(dif);
        }
    }

    /// <summary>
    /// Switches the shared screen to the in-room layout. Browser widgets are hidden, room widgets
    /// shown, kick and mute reset to disabled, and the choice panels closed. The start button must
    /// be active before RefreshPlayerList runs, since that method returns while it is inactive.
    /// </summary>
    private void SetGameView()
    {
        serverNameSelected = string.Empty;
        serverNameSelectedIndex = -1;
        serverToJoinNameActual.text = "<color=yellow>Server Selected: None</color>";

        serverToJoinName.SetActive(false);
        gamesNotFoundText.SetActive(false);

        createBackground.SetActive(false);
        joinBackground.SetActive(false);
        serverBrowserText.SetActive(false);

        if (serverNameField != null)
        {
            serverNameField.SetActive(false);
        }
        if (serverJoinNameField != null)
        {
            serverJoinNameField.SetActive(false);
        }

        autoJoin.SetActive(false);
        refreshBrowser.SetActive(false);
        backToMain.SetActive(false);
        createServer.SetActive(false);
        createPrivateServer.SetActive(false);
        joinServerButton.SetActive(false);

        if (joinServer != null)
        {
            joinServer.SetActive(false);
        }

        ListView2.gameObject.SetActive(false);
        filterBackground.SetActive(false);
        serverPlayersNumberText.gameObject.SetActive(false);

        leaveGame.SetActive(true);
        startGame.SetActive(true);

        if (eventLog != null)
        {
            eventLog.SetActive(true);
        }

        if (chatInput != null)
        {
            chatInput.SetActive(true);
        }

        gameOptions.SetActive(true);
        playerOptions.SetActive(true);
        characterBackground.SetActive(true);
        scenarioBackground.SetActive(true);
        difficultyBackground.SetActive(true);
        visibleToggle.SetActive(true);
        kickPlayer.SetActive(true);
        kickPlayer.GetComponent<Button>().interactable = false;
        mutePlayer.SetActive(true);
        mutePlayer.GetComponent<Button>().interactable = false;
        playerListview2.gameObject.SetActive(true);

        scenarioChoices.SetActive(false);
        difficultyChoices.SetActive(false);
        characterChoices.SetActive(false);

        scenarioChoice.SetActive(true);
        difficultyChoice.SetActive(true);
        characterChoice.SetActive(true);
        roomOptionsBackground.SetActive(true);

        RefreshPlayerList();

        // Character choice order: the "lchr" kept from the last game, then the
        // "defaultCharacter.txt" pref if no other player holds it, then the first free character.
        if (GetPlayerProperty<int>("lchr") != -1)
        {
            InitiatePlayerChange(GetPlayerProperty<int>("lchr"));
        }
        else
        {
            if (PlayerPrefs.HasKey("defaultCharacter.txt"))
            {
                if (IsCharacterFree(PlayerPrefs.GetInt("defaultCharacter.txt")))
                {
                    InitiatePlayerChange(PlayerPrefs.GetInt("defaultCharacter.txt"));
                }
                else
                {
                    InitiatePlayerChange(GetFreeCharacter());
                }
            }
            else
            {
                InitiatePlayerChange(GetFreeCharacter());
            }
        }

        if (GameObject.Find("离开游戏"))
        {
            EventSystem.current.SetSelectedGameObject(GameObject.Find("离开游戏"));
        }
    }

    /// <summary>
    /// Switches to the browser layout. Leftover voice objects are destroyed locally first, since
    /// leaving can finish before the networked destroy reaches them. In the lobby, focus goes to
    /// Auto Join; outside a lobby and a room, the connecting overlay appears. The browser table is
    /// rebuilt last.
    /// </summary>
    private void SetSearchView()
    {
        //There might be lingering speakers becaues we leave before deleting, so lets fix that!
        PhotonVoiceSpeaker[] speakers = FindObjectsOfType<PhotonVoiceSpeaker>();
        if (speakers != null)
        {
            for (int i = 0; i < speakers.Length; ++i)
            {
                Debug.Log("Found speakers. Killing them!");
                speakers[i].enabled = false;
                speakers[i].GetComponent<PhotonVoiceRecorder>().Transmit = false;
                speakers[i].GetComponent<PhotonVoiceRecorder>().enabled = false;
                Destroy(speakers[i].gameObject);
            }
        }

        serverNameSelected = string.Empty;
        serverNameSelectedIndex = -1;
        serverToJoinNameActual.text = "<color=yellow>已选择服务器：</color> 无";

        serverToJoinName.SetActive(true);
        gamesNotFoundText.SetActive(true);

        createBackground.SetActive(true);
        joinBackground.SetActive(true);
        serverBrowserText.SetActive(true);

        if (serverNameField != null)
        {
            serverNameField.SetActive(true);
        }
        if (serverJoinNameField != null)
        {
            serverJoinNameField.SetActive(true);
        }

        autoJoin.SetActive(true);
        refreshBrowser.SetActive(true);
        backToMain.SetActive(true);
        createServer.SetActive(true);
        createPrivateServer.SetActive(true);
        joinServerButton.SetActive(true);

        if (joinServer != null)
        {
            joinServer.SetActive(true);
        }

        ListView2.gameObject.SetActive(true);
        filterBackground.SetActive(true);
        serverPlayersNumberText.gameObject.SetActive(true);

        leaveGame.SetActive(false);
        startGame.SetActive(false);

        if (eventLog != null)
        {
            eventLog.SetActive(true);
        }

        if (chatInput != null)
        {
            chatInput.SetActive(false);
        }

        gameOptions.SetActive(false);
        playerOptions.SetActive(false);
        characterBackground.SetActive(false);
        scenarioBackground.SetActive(false);
        difficultyBackground.SetActive(false);
        visibleToggle.SetActive(false);
        kickPlayer.SetActive(false);
        mutePlayer.SetActive(false);
        playerListview2.gameObject.SetActive(false);

        scenarioChoices.SetActive(false);
        difficultyChoices.SetActive(false);
        characterChoices.SetActive(false);

        scenarioChoice.SetActive(false);
        difficultyChoice.SetActive(false);
        characterChoice.SetActive(false);
        roomOptionsBackground.SetActive(false);

        duplicateCharWarning.text = string.Empty;

        if (PhotonNetwork.insideLobby)
        {
            if (autoJoin)
            {
                EventSystem.current.SetSelectedGameObject(autoJoin);
            }
        }
        else if (!PhotonNetwork.inRoom)
        {
            connectingFader.SetActive(true);
            if (connectingCancel)
            {
                EventSystem.current.SetSelectedGameObject(connectingCancel);
            }
        }

        UpdateRoomsListBrowserWindow();
    }

    /// <summary>
    /// Host-only. It sends KickMe to the selected remote player only, then clears the selection and
    /// resets the kick and mute buttons.
    /// </summary>
    public void KickPlayer()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        if (selectedPlayerIndex >= 0 && selectedPlayerIndex < PhotonNetwork.playerList.Length && !PhotonNetwork.playerList[selectedPlayerIndex].isLocal)
        {
            photonView.RPC("KickMe", PhotonNetwork.playerList[selectedPlayerIndex]);
            selectedPlayerIndex = -1;
            hoverPlayerIndex = -1;
            EventSystem.current.SetSelectedGameObject(leaveGame);
            kickPlayer.GetComponent<Button>().interactable = false;
            mutePlayer.GetComponent<Button>().interactable = false;
            mutePlayer.GetComponentInChildren<Text>().text = "Mute";
        }
    }

    /// <summary>
    /// Opens the scenario panel with focus on the button for the current "scn". 0, a missing key
    /// and any value not listed focus the tutorial button.
    /// </summary>
    public void OpenScenarioMenu()
    {
        scenarioChoices.SetActive(true);

        if (GetRoomProperty<int>("scn") == 1)
        {
            if (outbreak) { EventSystem.current.SetSelectedGameObject(outbreak); }
        }
        else if (GetRoomProperty<int>("scn") == 2)
        {
            if (chasmal) { EventSystem.current.SetSelectedGameObject(chasmal); }
        }
        else if (GetRoomProperty<int>("scn") == 3)
        {
            if (miasma) { EventSystem.current.SetSelectedGameObject(miasma); }
        }
        else if (GetRoomProperty<int>("scn") == 4)
        {
            if (enkindle) { EventSystem.current.SetSelectedGameObject(enkindle); }
        }
        else if (GetRoomProperty<int>("scn") == 5)
        {
            if (lab) { EventSystem.current.SetSelectedGameObject(lab); }
        }
        else if (GetRoomProperty<int>("scn") == 6)
        {
            if (lyceum) { EventSystem.current.SetSelectedGameObject(lyceum); }
        }
        else if (GetRoomProperty<int>("scn") == 7)
        {
            if (sunken) { EventSystem.current.SetSelectedGameObject(sunken); }
        }
        else if (GetRoomProperty<int>("scn") == 8)
        {
            if (torrid) { EventSystem.current.SetSelectedGameObject(torrid); }
        }
        else if (GetRoomProperty<int>("scn") == 9)
        {
            if (inferno) { EventSystem.current.SetSelectedGameObject(inferno); }
        }
        else if (GetRoomProperty<int>("scn") == 10)
        {
            if (depths) { EventSystem.current.SetSelectedGameObject(depths); }
        }
        else if (GetRoomProperty<int>("scn") == 11)
        {
            if (garage) { EventSystem.current.SetSelectedGameObject(garage); }
        }
        else if (GetRoomProperty<int>("scn") == 12)
        {
            if (triage) { EventSystem.current.SetSelectedGameObject(triage); }
        }
        else if (GetRoomProperty<int>("scn") == 13)
        {
            if (captive) { EventSystem.current.SetSelectedGameObject(captive); }
        }
        else if (GetRoomProperty<int>("scn") == 15)
        {
            if (clear) { EventSystem.current.SetSelectedGameObject(clear); }
        }
        else if (GetRoomProperty<int>("scn") == 14)
        {
            if (care) { EventSystem.current.SetSelectedGameObject(care); }
        }
        else if (GetRoomProperty<int>("scn") == 16)
        {
            if (prison1) { EventSystem.current.SetSelectedGameObject(prison1); }
        }
        else if (GetRoomProperty<int>("scn") == 17)
        {
            if (prison2) { EventSystem.current.SetSelectedGameObject(prison2); }
        }
        else if (GetRoomProperty<int>("scn") == 18)
        {
            if (prison3) { EventSystem.current.SetSelectedGameObject(prison3); }
        }
        else
        {
            if (tutorial) { EventSystem.current.SetSelectedGameObject(tutorial); }
        }
    }

    public void CloseScenarioMenu()
    {
        Debug.Log("Closing Scenario Menu");
        scenarioChoices.SetActive(false);
        if (scenarioChoice)
        {
            EventSystem.current.SetSelectedGameObject(scenarioChoice);
        }
    }

    /// <summary>
    /// Focus follows "dif": 1 to 3 pick their buttons, and 0 or a missing key picks the first.
    /// </summary>
    public void OpenDifficultyMenu()
    {
        difficultyChoices.SetActive(true);

        if (GetRoomProperty<int>("dif") == 1)
        {
            if (hard) { EventSystem.current.SetSelectedGameObject(hard); }
        }
        else if (GetRoomProperty<int>("dif") == 2)
        {
            if (biohazard) { EventSystem.current.SetSelectedGameObject(biohazard); }
        }
        else if (GetRoomProperty<int>("dif") == 3)
        {
            if (nightmare) { EventSystem.current.SetSelectedGameObject(nightmare); }
        }
        else
        {
            if (normal) { EventSystem.current.SetSelectedGameObject(normal); }
        }
    }

    public void CloseDifficultyMenu()
    {
        Debug.Log("Closing Difficulty Menu");
        difficultyChoices.SetActive(false);
        if (difficultyChoice)
        {
            EventSystem.current.SetSelectedGameObject(difficultyChoice);
        }
    }

    /// <summary>
    /// Focus follows the local "chr": 1 to 6 pick their buttons, and 0, a missing key or any other
    /// value picks the first.
    /// </summary>
    public void OpenCharacterMenu()
    {
        characterChoices.SetActive(true);
        if (GetPlayerProperty<int>("chr") == 1)
        {
            if (alendra) { EventSystem.current.SetSelectedGameObject(alendra); }
        }
        else if (GetPlayerProperty<int>("chr") == 2)
        {
            if (ethan) { EventSystem.current.SetSelectedGameObject(ethan); }
        }
        else if (GetPlayerProperty<int>("chr") == 3)
        {
            if (quies) { EventSystem.current.SetSelectedGameObject(quies); }
        }
        else if (GetPlayerProperty<int>("chr") == 4)
        {
            if (stan) { EventSystem.current.SetSelectedGameObject(stan); }
        }
        else if (GetPlayerProperty<int>("chr") == 5)
        {
            if (kass) { EventSystem.current.SetSelectedGameObject(kass); }
        }
        else if (GetPlayerProperty<int>("chr") == 6)
        {
            if (nora) { EventSystem.current.SetSelectedGameObject(nora); }
        }
        else
        {
            if (mason) { EventSystem.current.SetSelectedGameObject(mason); }
        }
    }

    /// <summary>
    /// Returns the index of the first option whose text matches exactly, or 0 when none does, such
    /// as a saved DLC option that is not installed.
    /// </summary>
    public int FindIndexInDD(Dropdown d, string name)
    {
        for(int i = 0; i < d.options.Count; ++i)
        {
            if(name == d.options[i].text)
            {
                return i;
            }
        }
        return 0;
    }


    /// <summary>
    /// change indexes the dropdown's options. The pref and the "fl" player property store the
    /// option's text, not its index, so added or reordered DLC options do not shift saved choices.
    /// </summary>
    public void InitiateFlashlightChange(int change)
    {
        Debug.Log("NetworkManager : InitiateFlashlightChange() - Changed to: " + change);
        PlayerPrefs.SetString("fl.txt", flashlightDropdown.GetComponent<Dropdown>().options[change].text);
        SetPlayerProperty<string>("fl", flashlightDropdown.GetComponent<Dropdown>().options[change].text);

        switch (flashlightDropdown.GetComponent<Dropdown>().options[change].text)
        {
            case "Default":
                flashlightSelected.text = "A reliable standard at your side in the apocalypse...";
                break;
            case "Red":
                flashlightSelected.text = "The color of blood...";
                break;
            case "Blue":
                flashlightSelected.text = "The color of hope...";
                break;
            case "Green":
                flashlightSelected.text = "The color of nature...";
                break;
            case "Yellow":
                flashlightSelected.text = "The color of the sun...";
                break;
            case "Rainbow":
                flashlightSelected.text = "(DLC) A radiant blend covering the entire spectrum...";
                break;
            case "Vital Signs":
                flashlightSelected.text = "(DLC) Your vital signs glow in the light...";
                break;
            case "Danger Close":
                flashlightSelected.text = "(DLC) Blood red when doom approaches...";
                break;
            case "Treasure Hunter":
                flashlightSelected.text = "(DLC) The golden glow yields great treasure...";
                break;
            default:
                flashlightSelected.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Same text-based storage as the flashlight, under the pref "sk.txt" and the player property
    /// "sk".
    /// </summary>
    public void InitiateSkinChange(int change)
    {
        Debug.Log("SinglePlayer : InitiateSkinChange() - Changed to: " + change);
        PlayerPrefs.SetString("sk.txt", skinDropdown.GetComponent<Dropdown>().options[change].text);
        SetPlayerProperty<string>("sk", skinDropdown.GetComponent<Dropdown>().options[change].text);

        switch (skinDropdown.GetComponent<Dropdown>().options[change].text)
        {
            case "Default":
                skinSelected.text = "You're perfect just the way you are.";
                break;
            case "Rainbow":
                skinSelected.text = "(DLC) Glow radiantly across the spectrum...";
                break;
            case "Fire":
                skinSelected.text = "(DLC) Burn long, burn bright...";
                break;
            case "Lightning":
                skinSelected.text = "(DLC) Shock and awe...";
                break;
            case "Gold":
                skinSelected.text = "(DLC) Pure class...";
                break;
            case "Ice":
                skinSelected.text = "Frozen in time...";
                break;
            case "Bounce":
                skinSelected.text = "Jiggle your way to safety...";
                break;
            case "Invis":
                skinSelected.text = "Wait... where did you go?";
                break;
            case "Hologram":
                skinSelected.text = "High tech horror...";
                break;
            default:
                skinSelected.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Same text-based storage, under the pref "lp.txt" and the player property "lp".
    /// </summary>
    public void InitiateLaserChange(int change)
    {
        Debug.Log("NetworkManager : InitiateLaserChange() - Changed to: " + change);
        PlayerPrefs.SetString("lp.txt", laserDropdown.GetComponent<Dropdown>().options[change].text);
        SetPlayerProperty<string>("lp", laserDropdown.GetComponent<Dropdown>().options[change].text);

        switch (laserDropdown.GetComponent<Dropdown>().options[change].text)
        {
            case "Default":
                laserSelected.text = "A reliable standard at your side in the apocalypse...";
                break;
            case "Red":
                laserSelected.text = "The color of blood...";
                break;
            case "Blue":
                laserSelected.text = "The color of hope...";
                break;
            case "Green":
                laserSelected.text = "The color of nature...";
                break;
            case "Yellow":
                laserSelected.text = "The color of the sun...";
                break;
            case "Rainbow":
                laserSelected.text = "(DLC) A radiant blend covering the entire spectrum...";
                break;
            case "Vital Signs":
                laserSelected.text = "(DLC) Your vital signs glow in the light...";
                break;
            case "Danger Close":
                laserSelected.text = "(DLC) Blood red when doom approaches...";
                break;
            case "Treasure Hunter":
                laserSelected.text = "(DLC) The golden glow yields great treasure...";
                break;
            default:
                laserSelected.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Sets each dropdown from the player property if one exists, else from the saved pref, else to
    /// option 0. It then focuses the flashlight dropdown.
    /// </summary>
    public void OpenCosmeticMenu()
    {
        cosmeticChoices.SetActive(true);

        if (GetPlayerProperty<string>("sk") != null)
        {
            skinDropdown.GetComponent<Dropdown>().value = FindIndexInDD(skinDropdown.GetComponent<Dropdown>(), GetPlayerProperty<string>("sk"));
        }
        else if (PlayerPrefs.HasKey("sk.txt"))
        {
            skinDropdown.GetComponent<Dropdown>().value = FindIndexInDD(skinDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("sk.txt"));
        }
        else
        {
            skinDropdown.GetComponent<Dropdown>().value = 0;
        }

        if (GetPlayerProperty<string>("fl") != null)
        {
            flashlightDropdown.GetComponent<Dropdown>().value = FindIndexInDD(flashlightDropdown.GetComponent<Dropdown>(), GetPlayerProperty<string>("fl"));
        }
        else if (PlayerPrefs.HasKey("fl.txt"))
        {
            flashlightDropdown.GetComponent<Dropdown>().value = FindIndexInDD(flashlightDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("fl.txt"));
        }
        else
        {
            flashlightDropdown.GetComponent<Dropdown>().value = 0;
        }

        if (GetPlayerProperty<string>("lp") != null)
        {
            laserDropdown.GetComponent<Dropdown>().value = FindIndexInDD(laserDropdown.GetComponent<Dropdown>(), GetPlayerProperty<string>("lp"));
        }
        else if (PlayerPrefs.HasKey("lp.txt"))
        {
            laserDropdown.GetComponent<Dropdown>().value = FindIndexInDD(laserDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("lp.txt"));
        }
        else
        {
            laserDropdown.GetComponent<Dropdown>().value = 0;
        }

        if (flashlightDropdown)
        {
            EventSystem.current.SetSelectedGameObject(flashlightDropdown);
        }
    }

    public void CloseCosmeticMenu()
    {
        Debug.Log("Closing cosmetic Menu");
        cosmeticChoices.SetActive(false);
        if (cosmeticChoice)
        {
            EventSystem.current.SetSelectedGameObject(cosmeticChoice);
        }
    }

    public void CloseCharacterMenu()
    {
        Debug.Log("Closing Character Menu");
        characterChoices.SetActive(false);
        if (characterChoice)
        {
            EventSystem.current.SetSelectedGameObject(characterChoice);
        }
    }

    /// <summary>
    /// "None" is always accepted. Any other weapon is stored in "ew" only if the Steam inventory
    /// reports the player owns it. The chooser closes either way.
    /// </summary>
    public void SetEquipWeapon(string name)
    {
        if(name == "None" || gameManager.GetSteamInventory().DoesPlayerHaveItem(gameManager.NameToSteamID(name)))
        {
            SetPlayerProperty<string>("ew", name);
            UpdateInventoryIcons();
        }
        CloseInventorySelectWeapon();
    }

    /// <summary>
    /// Same ownership check as weapons, stored in "ea".
    /// </summary>
    public void SetEquipAmmo(string name)
    {
        if (name == "None" || gameManager.GetSteamInventory().DoesPlayerHaveItem(gameManager.NameToSteamID(name)))
        {
            SetPlayerProperty<string>("ea", name);
            UpdateInventoryIcons();
        }
        CloseInventorySelectAmmo();
    }

    /// <summary>
    /// Same ownership check as weapons, stored in "eh".
    /// </summary>
    public void SetEquipHealing(string name)
    {
        if (name == "None" || gameManager.GetSteamInventory().DoesPlayerHaveItem(gameManager.NameToSteamID(name)))
        {
            SetPlayerProperty<string>("eh", name);
            UpdateInventoryIcons();
        }
        CloseInventorySelectHealing();
    }

    /// <summary>
    /// Opening a chooser shows the shared backdrop plus one category panel and focuses its "None"
    /// entry.
    /// </summary>
    public void OpenWeaponChoice()
    {
        consumableChoices.SetActive(true);
        consumableWeapon.SetActive(true);
        if (noneWeapon)
        {
            EventSystem.current.SetSelectedGameObject(noneWeapon);
        }
    }

    public void OpenAmmoChoice()
    {
        consumableChoices.SetActive(true);
        consumableAmmo.SetActive(true);
        if (noneAmmo)
        {
            EventSystem.current.SetSelectedGameObject(noneAmmo);
        }
    }

    public void OpenHealingChoice()
    {
        consumableChoices.SetActive(true);
        consumableHealing.SetActive(true);

        if (noneHealing)
        {
            EventSystem.current.SetSelectedGameObject(noneHealing);
        }
    }

    /// <summary>
    /// Closing any chooser hides every consumable panel and returns focus to the button that opened
    /// this category.
    /// </summary>
    public void CloseInventorySelectWeapon()
    {
        CloseInventoryChoices();
        if (weaponChoice)
        {
            EventSystem.current.SetSelectedGameObject(weaponChoice);
        }
    }

    public void CloseInventorySelectAmmo()
    {
        CloseInventoryChoices();
        if (ammoChoice)
        {
            EventSystem.current.SetSelectedGameObject(ammoChoice);
        }
    }

    public void CloseInventorySelectHealing()
    {
        CloseInventoryChoices();
        if (healingChoice)
        {
            EventSystem.current.SetSelectedGameObject(healingChoice);
        }
    }

    public void CloseInventoryChoices()
    {
        consumableChoices.SetActive(false);
        consumableWeapon.SetActive(false);
        consumableAmmo.SetActive(false);
        consumableHealing.SetActive(false);
    }

    /// <summary>
    /// Counts owned item instances per definition id from the Steam inventory and writes "x" plus
    /// the count into the matching label. Three instances of definition 200 make the handgun
    /// bullets label read "x3". Unknown ids are skipped, and labels for items not found keep their
    /// previous text.
    /// </summary>
    public void UpdateFromInventory()
    {
        Debug.Log("Inside UpdateFromInventory");
        List<int> foundIDs = new List<int>();
        Dictionary<int, int> foundNumbers = new Dictionary<int, int>();

        for (int i = 0; i < gameManager.GetSteamInventory().GetInventory().Count; ++i)
        {
            int itemDefinition = gameManager.GetSteamInventory().GetInventory()[i].item.m_iDefinition.m_SteamItemDef;

            if (!foundIDs.Contains(itemDefinition))
            {
                foundIDs.Add(itemDefinition);
            }

            if (!foundNumbers.ContainsKey(itemDefinition))
            {
                foundNumbers.Add(itemDefinition, 1);
            }
            else
            {
                ++foundNumbers[itemDefinition];
            }
        }

        foreach (int id in foundIDs)
        {
            string setText = "<color=yellow>x" + foundNumbers[id].ToString() + "</color>";

            Text invTextToSet = null;
            switch (id)
            {
                case 100:
                    invTextToSet = handgun;
                    break;
                case 101:
                    invTextToSet = handgunB;
                    break;
                case 102:
                    invTextToSet = handgunC;
                    break;
                case 103:
                    invTextToSet = handgunD;
                    break;
                case 104:
                    invTextToSet = magnum;
                    break;
                case 105:
                    invTextToSet = shotgunB;
                    break;
                case 106:
                    invTextToSet = shotgunA;
                    break;
                case 107:
                    invTextToSet = assaultRifleA;
                    break;
                case 108:
                    invTextToSet = assaultRifleB;
                    break;
                case 109:
                    invTextToSet = knife;
                    break;
                case 110:
                    invTextToSet = axe;
                    break;
                case 111:
                    invTextToSet = pick;
                    break;
                case 112:
                    invTextToSet = grenadeLauncherA;
                    break;
                case 113:
                    invTextToSet = grenadeLauncherB;
                    break;
                case 200:
                    invTextToSet = handgunBullets;
                    break;
                case 201:
                    invTextToSet = shotgunShells;
                    break;
                case 202:
                    invTextToSet = assaultRifleRounds;
                    break;
                case 203:
                    invTextToSet = magnumRounds;
                    break;
                case 204:
                    invTextToSet = grenadeRounds;
                    break;
                case 300:
                    invTextToSet = firstAidSpray;
                    break;
                case 301:
                    invTextToSet = greenSalve;
                    break;
                case 302:
                    invTextToSet = redSalve;
                    break;
                case 303:
                    invTextToSet = blueSalve;
                    break;
                case 304:
                    invTextToSet = purpleSalve;
                    break;
                case 305:
                    invTextToSet = goldSalve;
                    break;
                default:
                    break;
            }

            if (invTextToSet != null)
            {
                SetInvText(invTextToSet, setText);
            }
        }

        UpdateInventoryIcons();
    }

    public void SetInvText(Text slot, string text)
    {
        slot.text = text;
    }

    public void UpdateInventoryIcons()
    {

    }

    #endregion

    /// <summary>
    /// A new host triggers a voice recorder rebuild 1.5 seconds later through Update.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer newMaster)
    {
        
        Debug.Log("<color=purple>Inside OnMasterClientSwitched</color>");

        resetAllRecordersTimer = 1.50f;
    }

    #region RPC Called Commands

    /// <summary>
    /// Shows the scenario and difficulty on the load text, then pauses the Photon message queue so
    /// incoming messages are held while the scene loads. Update resumes the queue, and so does
    /// sceneLoaded for build index 3.
    /// </summary>
    [PunRPC]
    private void StartGame(string gameInfo)
    {
        loadText.text = "Loading <color=orange>" + gameManager.ScenarioName(GetRoomProperty<int>("scn")) + "</color>\non <color=orange>" + gameManager.DifficultyName(GetRoomProperty<int>("dif")) + "</color>";

        PhotonNetwork.isMessageQueueRunning = false;

        Debug.Log("NetworkManager : StartGame() - Disabling message queue. Loading scene: " + gameInfo);
        gameManager.LoadLevel(gameInfo);
    }

    /// <summary>
    /// Prepends a message to the event log. Once the log exceeds 2048 characters, it is cut at the
    /// first "&lt;color" at or after position 1024, or at 1024 characters when none is found, so
    /// the oldest entries at the bottom are dropped. The scrollbar then returns to the top.
    /// </summary>
    [PunRPC]
    void PostEventLog(string message)
    {
        if (GameObject.Find("Event List Text") != null)
        {
            Text eventListText = GameObject.Find("Event List Text").GetComponent<Text>();

            if (eventListText.text.Length > 2048)
            {
                int firstColorOccurance = eventListText.text.IndexOf("<color", 1024);
                if (firstColorOccurance != -1 && firstColorOccurance != 0)
                {
                    eventListText.text = eventListText.text.Substring(0, firstColorOccurance);
                }
                else
                {
                    eventListText.text = eventListText.text.Substring(0, 1024);
                }
            }

            eventListText.text = message + "\n" + eventListText.text;
        }

        if (scrollbarVertical == null && GameObject.Find("Scrollbar Vertical") != null)
        {
            scrollbarVertical = GameObject.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
        }

        if (scrollbarVertical != null)
        {
            scrollbarVertical.value = 1;
        }
    }
    #endregion

    #region Custom Photon Helper Methods

    /// <summary>
    /// Sends every key in one call, so other clients see them together in one
    /// OnPhotonCustomRoomPropertiesChanged.
    /// </summary>
    public void SetRoomPropertyHash(ExitGames.Client.Photon.Hashtable hash)
    {
        Debug.Log("<color=red>Setting room property</color>");
        PhotonNetwork.room.SetCustomProperties(hash);
    }

    /// <summary>
    /// Wraps one key and value in a hashtable for the current room; calling it outside a room fails
    /// on the null room.
    /// </summary>
    public void SetRoomProperty<T>(string key, T value)
    {
        Debug.Log("<color=red>Setting room property</color>");
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable()
        {
            {key, value}
        };
        PhotonNetwork.room.SetCustomProperties(properties);
    }

    /// <summary>
    /// Returns default(T) for a missing key, so 0 for int and null for string. Callers therefore
    /// treat 0 as "not set". A stored value of another type fails the unboxing cast.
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
    /// Always writes to the local player's own properties.
    /// </summary>
    public void SetPlayerProperty<T>(string key, T value)
    {
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable()
        {
            {key, value}
        };
        PhotonNetwork.player.SetCustomProperties(properties);
    }

    /// <summary>
    /// Reads an int property of the player at that playerList position, returning -1 when the key
    /// is missing. The stored value must be an int for the cast.
    /// </summary>
    public int GetPlayerProperty(int pNum, string key)
    {

        if (!PhotonNetwork.playerList[pNum].customProperties.ContainsKey(key))
        {
            return -1;
        }
        return (int)PhotonNetwork.playerList[pNum].customProperties[key];
    }

    /// <summary>
    /// Reads the local player's property, returning default(T) when missing, so null for strings
    /// and 0 for int.
    /// </summary>
    public T GetPlayerProperty<T>(string key)
    {
        if (!PhotonNetwork.player.customProperties.ContainsKey(key))
        {
            return default(T);
        }
        return (T)PhotonNetwork.player.customProperties[key];
    }
    #endregion

}
