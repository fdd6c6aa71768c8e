/*
 * Runs the single-player setup menu. Awake finds every scene object by name, fills the cosmetic
 * dropdowns (adding Steam DLC entries only when that DLC is installed), restores saved choices
 * from PlayerPrefs and applies defaults through the Initiate* methods. Each choice is stored as a
 * Photon custom property on the local player ("scn", "dif", "chr", "sk", "fl", "lp", "ew", "ea",
 * "eh", "Level", "TileLevel"). Menu focus, the inventory preview and StartGame all read these back
 * through GetPlayerProperty. Submenus are GameObjects switched on and off: each Open method moves
 * EventSystem selection to the current choice, each Close method returns it to the button that
 * opened the menu, and Update turns Escape/Cancel into closing the topmost open panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using ExitGames.Client.Photon;
using Steamworks;

/// <summary>
/// Apart from selectedXPCharacter, it keeps no selection state in fields. Every choice lives in
/// Photon player properties and PlayerPrefs, and the fields only cache scene UI references.
/// </summary>
public class SinglePlayer : MonoBehaviour {

    //Load Screen
    GameManager gameManager;
    /// <summary>
    /// Although public, Awake overwrites this with the object named "Load Screen" and hides it, so
    /// any inspector value is replaced. The same holds for loadScreenImage, loadTextObj, loadText
    /// and xboxWarningText.
    /// </summary>
    public GameObject loadScreen;
    public Image loadScreenImage;
    /// <summary>
    /// The six load-screen sprites are never looked up in Awake, so they must be assigned in the
    /// inspector. InitiateScenarioChange and StartGame choose among them by scenario index.
    /// </summary>
    public Sprite officeImage;
    public Sprite forestImage;
    public Sprite asylumImage;
    public Sprite labImage;
    public Sprite cityImage;
    public Sprite prisonImage;
    public GameObject loadTextObj;
    public Text loadText;
    public Text xboxWarningText;

    //Main Objects
    private GameObject backToMain;
    private GameObject scenarioBackground;
    private Text scenarioName;
    private Text scenarioDescription;
    private GameObject difficultyBackground;
    private Text difficultyName;
    private Text difficultyDescription;
    private GameObject characterBackground;
    private Text characterName;
    private Text characterDescription;
    /// <summary>
    /// These toggles are optional per scene; when a toggle object is missing, its field stays null
    /// and Awake skips restoring it.
    /// </summary>
    private Toggle pauseToggle;
    private Toggle aiToggle;

    //Inventory Objects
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

    /// <summary>
    /// Text labels taken from the children of each consumable item button. Nothing here reads them
    /// back, and SetInvText can write to any one of them.
    /// </summary>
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
    private Text grenadeRounds;

    private Text grenadeLauncherA;
    private Text grenadeLauncherB;

    private Text greenSalve;
    private Text redSalve;
    private Text blueSalve;
    private Text purpleSalve;
    private Text goldSalve;
    private Text firstAidSpray;

    /// <summary>
    /// The four inventory preview slots, filled left to right by UpdateInventoryIcons. They stay
    /// null in scenes without an "Item1Image" object, and UpdateInventoryIcons then does nothing.
    /// </summary>
    private Image item1;
    private Image item2;
    private Image item3;
    private Image item4;

    //Cosmetic Objects
    private Text flashlightSelected;
    private Text laserSelected;
    private Text skinSelected;


    //Scenario Choices
    private GameObject scenarioChoice;
    private GameObject difficultyChoice;
    private GameObject characterChoice;

    //UI Containers
    private GameObject scenarioChoices;
    private GameObject difficultyChoices;
    private GameObject characterChoices;
    private GameObject cosmeticChoice;
    private GameObject cosmeticChoices;
    private GameObject flashlightDropdown;
    private GameObject laserDropdown;
    private GameObject skinDropdown;

    //Scenario Buttons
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

    //Difficulty Buttons
    private GameObject normal;
    private GameObject hard;
    private GameObject biohazard;
    private GameObject nightmare;

    //Character Buttons
    private GameObject mason;
    private GameObject alendra;
    private GameObject ethan;
    private GameObject quies;
    private GameObject stan;
    private GameObject kass;
    private GameObject nora;

    //Nightmare Styles
    private GameObject captive;
    private GameObject clear;
    private GameObject care;

    //Prison Styles
    private GameObject prison1;
    private GameObject prison2;
    private GameObject prison3;

    //XP Choices
    private GameObject xpChoices;
    private GameObject lydiaXP;
    /// <summary>
    /// Index 0 to 5 of the character shown in the XP panel; it starts at 0. It changes only in
    /// ChangeXPCharacter, which adding or removing a perk and OpeNXPMenu reuse to redraw the panel.
    /// </summary>
    public int selectedXPCharacter = 0;

    /// <summary>
    /// Sized 15 to match the PK1 to PK15 buttons bound in Awake. ChangeXPCharacter writes
    /// xpPKImages by position in the character's perk list.
    /// </summary>
    private Button[] xpPKButtons = new Button[15];
    private Image[] xpPKImages = new Image[15];
    private Button xpLydiaButton;
    private Button xpKaneButton;
    private Button xpIvyButton;
    private Button xpHarryButton;
    private Button xpHankButton;
    private Button xpElenaButton;

    /// <summary>
    /// Equipped perk slots 0 to 4. Their count matches the five -1 defaults and the
    /// one-slot-per-five-levels rule in ChangeXPCharacter.
    /// </summary>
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

    /// <summary>
    /// Every lookup uses GameObject.Find, which only returns active objects. The panels therefore
    /// have to be active in the scene when Awake runs, and each is hidden only after its children
    /// have been cached. The default Initiate* calls come last because they touch the cached
    /// references.
    /// </summary>
    void Awake() {
        gameManager = FindObjectOfType<GameManager>();

        backToMain = GameObject.Find("Back to Main");

        loadScreen = GameObject.Find("Load Screen");
        loadScreenImage = loadScreen.GetComponent<Image>();
        loadTextObj = GameObject.Find("Load Text");
        loadText = GameObject.Find("Load Text").GetComponent<Text>();
        xboxWarningText = GameObject.Find("Xbox Text").GetComponent<Text>();
        // Hidden at once; only StartGame shows it again, and while it is active Update ignores
        // Escape.
        loadScreen.SetActive(false);
        loadTextObj.SetActive(false);
        if (xboxWarningText != null){
            xboxWarningText.gameObject.SetActive(false);
        }

        scenarioBackground = GameObject.Find("Scenario Background");
        scenarioName = GameObject.Find("Scenario Name").GetComponent<Text>();
        // Rich text is switched on because the name and description strings embed color tags.
        scenarioName.supportRichText = true;
        scenarioDescription = GameObject.Find("Scenario Description").GetComponent<Text>();
        scenarioDescription.supportRichText = true;
        difficultyBackground = GameObject.Find("Difficulty Background");
        difficultyName = GameObject.Find("Difficulty Name").GetComponent<Text>();
        difficultyName.supportRichText = true;
        difficultyDescription = GameObject.Find("Difficulty Description").GetComponent<Text>();
        difficultyDescription.supportRichText = true;

        // The default scenario depends on the scene: Nightmares starts on 13, any other scene on
        // 0. This runs before characterName is assigned. In Nightmares the chained
        // InitiateCharacterChange(3) therefore only stores "chr" and returns early, and the full
        // character refresh happens at the end of Awake.
        if (SceneManager.GetActiveScene().name == "Nightmares") {
            InitiateScenarioChange(13);
        } else {
            InitiateScenarioChange(0);
        }
        characterBackground = GameObject.Find("Character Background");

        // The character texts are optional. When they are absent, characterName stays null and
        // InitiateCharacterChange skips all of its UI work.
        GameObject characterNameObj = GameObject.Find("Character Name");
        if (characterNameObj != null) {
            characterName = characterNameObj.GetComponent<Text>();
            characterName.supportRichText = true;
            characterDescription = GameObject.Find("Character Description").GetComponent<Text>();
            characterDescription.supportRichText = true;
        }

        scenarioChoice = GameObject.Find("Scenario Choice");
        difficultyChoice = GameObject.Find("Difficulty Choice");
        characterChoice = GameObject.Find("Character Choice");
        cosmeticChoice = GameObject.Find("Customize Choice");

        if (GameObject.Find("Pause Toggle") != null) {
            pauseToggle = GameObject.Find("Pause Toggle").GetComponent<Toggle>();
            // Pause defaults to on. A missing key or a stored 1 ticks the toggle, and any other
            // stored value clears it. For example, a first run with nothing saved shows it on.
            // InitiatePauseChange writes the value back.
            if (!PlayerPrefs.HasKey("allowPause.txt") || (PlayerPrefs.HasKey("allowPause.txt")) && (PlayerPrefs.GetInt("allowPause.txt") == 1)){
                pauseToggle.isOn = true;
            } else {
                 pauseToggle.isOn = false;
            }
        }

        if (GameObject.Find("Friendly AI Toggle") != null) {
            aiToggle = GameObject.Find("Friendly AI Toggle").GetComponent<Toggle>();
            // Same rule as the pause toggle, under "ai.txt": on unless a value other than 1 has
            // been saved.
            if (!PlayerPrefs.HasKey("ai.txt") || (PlayerPrefs.HasKey("ai.txt")) && (PlayerPrefs.GetInt("ai.txt") == 1)){
                aiToggle.isOn = true;
            } else {
                 aiToggle.isOn = false;
            }
        }

        tutorial = GameObject.Find("Tutorial");
        outbreak = GameObject.Find("Outbreak");
        chasmal = GameObject.Find("Chasmal");
        captive = GameObject.Find("Captive");
        clear = GameObject.Find("Clear");
        care = GameObject.Find("Care");
        prison1 = GameObject.Find("Prison1");
        prison2 = GameObject.Find("Prison2");
        prison3 = GameObject.Find("Prison3");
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
        // These four difficulty buttons and the Nora button are found by their non-Latin scene
        // names, which must match exactly.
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

        // Hidden only now, after the buttons beneath them have been found, because GameObject.Find
        // cannot see inside inactive objects.
        scenarioChoices.SetActive(false);
        difficultyChoices.SetActive(false);
        characterChoices.SetActive(false);
        cosmeticChoices.SetActive(false);

        xpChoices = GameObject.Find("XP Choices");
        // The first XP character button is also kept as lydiaXP so that OpeNXPMenu can give it
        // focus.
        lydiaXP = GameObject.Find("MasonXP");
        xpLydiaButton = GameObject.Find("MasonXP").GetComponent<Button>();
        // Each button passes a fixed index from 0 to 5. The same index reaches
        // GameManager.CharacterName and every xpSystem lookup in ChangeXPCharacter.
        xpLydiaButton.onClick.AddListener(delegate() { ChangeXPCharacter(0); });
        xpKaneButton = GameObject.Find("AlendraXP").GetComponent<Button>();
        xpKaneButton.onClick.AddListener(delegate () { ChangeXPCharacter(1); });
        xpIvyButton = GameObject.Find("EthanXP").GetComponent<Button>();
        xpIvyButton.onClick.AddListener(delegate () { ChangeXPCharacter(2); });
        xpHarryButton = GameObject.Find("QuiesXP").GetComponent<Button>();
        xpHarryButton.onClick.AddListener(delegate () { ChangeXPCharacter(3); });
        xpHankButton = GameObject.Find("StanXP").GetComponent<Button>();
        xpHankButton.onClick.AddListener(delegate () { ChangeXPCharacter(4); });
        xpElenaButton = GameObject.Find("KassXP").GetComponent<Button>();
        xpElenaButton.onClick.AddListener(delegate () { ChangeXPCharacter(5); });

        // Each equipped slot gets a removal listener and an OB3DPerkHighlight carrying its slot
        // index, with equipped set to true. The perk grid below gets the same component without
        // setting equipped.
        OB3DPerkHighlight perkControl = null;
        xpEquipOne = GameObject.Find("XP Equipped One").GetComponent<Button>();
        xpEquipOne.onClick.AddListener(delegate () { RemoveXPPerk(0); });
        xpEquipOneImage = xpEquipOne.transform.Find("Image").GetComponent<Image>();
        perkControl = xpEquipOne.gameObject.AddComponent<OB3DPerkHighlight>();
        perkControl.index = 0;
        perkControl.equipped = true;

        xpEquipTwo = GameObject.Find("XP Equipped Two").GetComponent<Button>();
        xpEquipTwo.onClick.AddListener(delegate () { RemoveXPPerk(1); });
        xpEquipTwoImage = xpEquipTwo.transform.Find("Image").GetComponent<Image>();
        perkControl = xpEquipTwo.gameObject.AddComponent<OB3DPerkHighlight>();
        perkControl.index = 1;
        perkControl.equipped = true;

        xpEquipThree = GameObject.Find("XP Equipped Three").GetComponent<Button>();
        xpEquipThree.onClick.AddListener(delegate () { RemoveXPPerk(2); });
        xpEquipThreeImage = xpEquipThree.transform.Find("Image").GetComponent<Image>();
        perkControl = xpEquipThree.gameObject.AddComponent<OB3DPerkHighlight>();
        perkControl.index = 2;
        perkControl.equipped = true;

        xpEquipFour = GameObject.Find("XP Equipped Four").GetComponent<Button>();
        xpEquipFour.onClick.AddListener(delegate () { RemoveXPPerk(3); });
        xpEquipFourImage = xpEquipFour.transform.Find("Image").GetComponent<Image>();
        perkControl = xpEquipFour.gameObject.AddComponent<OB3DPerkHighlight>();
        perkControl.index = 3;
        perkControl.equipped = true;

        xpEquipFive = GameObject.Find("XP Equipped Five").GetComponent<Button>();
        xpEquipFive.onClick.AddListener(delegate () { RemoveXPPerk(4); });
        xpEquipFiveImage = xpEquipFive.transform.Find("Image").GetComponent<Image>();
        perkControl = xpEquipFive.gameObject.AddComponent<OB3DPerkHighlight>();
        perkControl.index = 4;
        perkControl.equipped = true;

        // Binds PK1 to PK15 to array slots 0 to 14. The copy j is needed because a C# for-loop
        // variable is one variable shared by all iterations. A lambda capturing i would see 16
        // once the loop ends, and every button would call AddXPPerk(15). Each j is a fresh
        // variable holding that iteration's index.
        for (int i=1;i<16;i++){
            var j = i - 1;
            xpPKButtons[i - 1] = GameObject.Find("PK" + i.ToString()).GetComponent<Button>();
            xpPKButtons[i - 1].onClick.AddListener(delegate () { AddXPPerk(j); });
            xpPKImages[i - 1] = xpPKButtons[i - 1].transform.Find("Image").GetComponent<Image>();
            perkControl = xpPKButtons[i - 1].gameObject.AddComponent<OB3DPerkHighlight>();
            perkControl.index = j;
        }
        xpAttributesHeader = GameObject.Find("XP Attributes Header").GetComponent<Text>();
        xpAttributesDescription = GameObject.Find("XP Attributes Description").GetComponent<Text>();
        xpPKDescriptionHeader = GameObject.Find("XP PK Description Header").GetComponent<Text>();
        xpPKDescriptionActual = GameObject.Find("XP PK Description Actual").GetComponent<Text>();
        xpPerksDescriptionTwo = GameObject.Find("XP Perks Description Two").GetComponent<Text>();
        // Hidden after its children are cached, for the same GameObject.Find reason as the other
        // panels.
        xpChoices.SetActive(false);

        consumableChoices = GameObject.Find("Consumable Choices");
        consumableWeapon = GameObject.Find("Consumable Weapon");
        consumableAmmo = GameObject.Find("Consumable Ammo");
        consumableHealing = GameObject.Find("Consumable Healing");
        weaponChoice = GameObject.Find("WeaponChoice");
        ammoChoice = GameObject.Find("AmmoChoice");
        healingChoice = GameObject.Find("HealingChoice");
        noneWeapon = GameObject.Find("None Weapon");
        noneAmmo = GameObject.Find("None Ammo");
        noneHealing = GameObject.Find("None Healing");
        exitWeapon = GameObject.Find("Exit Weapon");
        exitAmmo = GameObject.Find("Exit Ammo");
        exitHealing = GameObject.Find("Exit Healing");

        // Each item button's label is its first Text child, found with GetComponentInChildren.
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
        grenadeLauncherA = GameObject.Find("Grenade Launcher A").GetComponentInChildren<Text>();
        grenadeLauncherB = GameObject.Find("Grenade Launcher B").GetComponentInChildren<Text>();
        grenadeRounds = GameObject.Find("Grenade Rounds").GetComponentInChildren<Text>();
        assaultRifleRounds = GameObject.Find("Assault Rifle Rounds").GetComponentInChildren<Text>();
        magnumRounds = GameObject.Find("Magnum Rounds").GetComponentInChildren<Text>();

        greenSalve = GameObject.Find("Green Salve").GetComponentInChildren<Text>();
        redSalve = GameObject.Find("Red Salve").GetComponentInChildren<Text>();
        blueSalve = GameObject.Find("Blue Salve").GetComponentInChildren<Text>();
        purpleSalve = GameObject.Find("Purple Salve").GetComponentInChildren<Text>();
        goldSalve = GameObject.Find("Gold Salve").GetComponentInChildren<Text>();
        firstAidSpray = GameObject.Find("First Aid Spray").GetComponentInChildren<Text>();

        // The preview images are optional per scene. When Item1Image exists, the other three are
        // looked up with it.
        if (GameObject.Find("Item1Image") != null){
            item1 = GameObject.Find("Item1Image").GetComponent<Image>();
            item2 = GameObject.Find("Item2Image").GetComponent<Image>();
            item3 = GameObject.Find("Item3Image").GetComponent<Image>();
            item4 = GameObject.Find("Item4Image").GetComponent<Image>();
        }

        // The pickers start hidden; only the Open*Choice methods show them.
        consumableChoices.SetActive(false);
        consumableWeapon.SetActive(false);
        consumableAmmo.SetActive(false);
        consumableHealing.SetActive(false);

        // Skin options are five base entries, plus DLC entries appended in a fixed order only when
        // Steam is initialised and reports that DLC installed. An entry's index can therefore
        // differ between machines, so choices are saved as option text and matched back by
        // FindIndexInDD.
        List<Dropdown.OptionData> newSkinOptions = new List<Dropdown.OptionData>();
        newSkinOptions.Add(new Dropdown.OptionData("Default"));
        newSkinOptions.Add(new Dropdown.OptionData("Ice"));
        newSkinOptions.Add(new Dropdown.OptionData("Bounce"));
        newSkinOptions.Add(new Dropdown.OptionData("Invis"));
        newSkinOptions.Add(new Dropdown.OptionData("Hologram"));

        // Without Steam initialised, no DLC option is added to any of the three lists.
        if (SteamManager.Initialized) {
            if (SteamApps.BIsDlcInstalled(new AppId_t(593500u))) {
                newSkinOptions.Add(new Dropdown.OptionData("Rainbow"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(593501u))) {
                newSkinOptions.Add(new Dropdown.OptionData("Fire"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(593502u))) {
                newSkinOptions.Add(new Dropdown.OptionData("Lightning"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(593503u))) {
                newSkinOptions.Add(new Dropdown.OptionData("Gold"));
            }
        }
        // AddOptions appends to any options the dropdown already has in the scene, so indices
        // count those options as well.
        skinDropdown.GetComponent<Dropdown>().AddOptions(newSkinOptions);

        // The flashlight list has five base entries, including "Default", plus four DLC entries,
        // each gated on its own installed check.
        List<Dropdown.OptionData> newFlashlightOptions = new List<Dropdown.OptionData>();
        newFlashlightOptions.Add(new Dropdown.OptionData("Default"));
        newFlashlightOptions.Add(new Dropdown.OptionData("Red"));
        newFlashlightOptions.Add(new Dropdown.OptionData("Blue"));
        newFlashlightOptions.Add(new Dropdown.OptionData("Green"));
        newFlashlightOptions.Add(new Dropdown.OptionData("Yellow"));
        if (SteamManager.Initialized) {
            if (SteamApps.BIsDlcInstalled(new AppId_t(589610u))) {
                newFlashlightOptions.Add(new Dropdown.OptionData("Rainbow"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590160u))) {
                newFlashlightOptions.Add(new Dropdown.OptionData("Vital Signs"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590161u))) {
                newFlashlightOptions.Add(new Dropdown.OptionData("Danger Close"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590162u))) {
                newFlashlightOptions.Add(new Dropdown.OptionData("Treasure Hunter"));
            }
        }
        flashlightDropdown.GetComponent<Dropdown>().AddOptions(newFlashlightOptions);

        // The laser list has no "Default" entry, so index 0 is "Red". That is also what a missing
        // or unmatched saved laser resolves to. It uses the same four DLC checks as the flashlight
        // list.
        List<Dropdown.OptionData> newLaserOptions = new List<Dropdown.OptionData>();
        newLaserOptions.Add(new Dropdown.OptionData("Red"));
        newLaserOptions.Add(new Dropdown.OptionData("Blue"));
        newLaserOptions.Add(new Dropdown.OptionData("Green"));
        newLaserOptions.Add(new Dropdown.OptionData("Yellow"));
        if (SteamManager.Initialized) {
            if (SteamApps.BIsDlcInstalled(new AppId_t(589610u))) {
                newLaserOptions.Add(new Dropdown.OptionData("Rainbow"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590160u))) {
                newLaserOptions.Add(new Dropdown.OptionData("Vital Signs"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590161u))) {
                newLaserOptions.Add(new Dropdown.OptionData("Danger Close"));
            }
            if (SteamApps.BIsDlcInstalled(new AppId_t(590162u))) {
                newLaserOptions.Add(new Dropdown.OptionData("Treasure Hunter"));
            }
        }
        laserDropdown.GetComponent<Dropdown>().AddOptions(newLaserOptions);

        // A saved skin name is mapped back to its current index. If that name is absent now, for
        // example a DLC skin whose DLC is no longer installed, FindIndexInDD returns 0 and
        // InitiateSkinChange stores that first option back into PlayerPrefs.
        if (PlayerPrefs.HasKey("sk.txt")) {
            InitiateSkinChange(FindIndexInDD(skinDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("sk.txt")));
        } else {
            InitiateSkinChange(0);
        }

        if (PlayerPrefs.HasKey("fl.txt")) {
            InitiateFlashlightChange(FindIndexInDD(flashlightDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("fl.txt")));
        } else {
            InitiateFlashlightChange(0);
        }

        if (PlayerPrefs.HasKey("lp.txt")) {
            InitiateLaserChange(FindIndexInDD(laserDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("lp.txt")));
        } else {
            InitiateLaserChange(0);
        }
        
        // The character is set after everything else is cached, because InitiateCharacterChange
        // refreshes the inventory preview and the XP panel. Nightmares forces character 3;
        // otherwise the saved default is used, or 0 when none is saved.
        if (SceneManager.GetActiveScene().name == "Nightmares") {
            InitiateCharacterChange(3);
        } else if (PlayerPrefs.HasKey("defaultCharacter.txt")) {
            InitiateCharacterChange(PlayerPrefs.GetInt("defaultCharacter.txt"));
        } else {
            InitiateCharacterChange(0);
        }

        // The difficulty is never restored from PlayerPrefs; entering the menu always resets "dif"
        // to 0.
        InitiateDifficultyChange(0);
    }

    void Update() {
        // Escape/Cancel closes one layer per press, checked in a fixed order. An open dropdown
        // takes the press first. Then come the scenario, difficulty, character, cosmetic and XP
        // panels, then the three consumable pickers, then the load screen, which blocks leaving.
        // Only when nothing is open does the press return to MainMenu.
        if (gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel")) {
            if (gameManager.AreDropdownsOpen()) {
                return;
            }
            if (scenarioChoices.GetActive()) {
                CloseScenarioMenu();
            } else if (difficultyChoices.GetActive()) {
                CloseDifficultyMenu();
            } else if (characterChoices.GetActive()) {
                CloseCharacterMenu();
            } else if (cosmeticChoices.GetActive()) {
                CloseCosmeticMenu();
            } else if (xpChoices.GetActive()) {
                CloseXPMenu();
            }

            //Inventory controls
            else if (consumableWeapon.GetActive()) {
                CloseInventorySelectWeapon();
            }
            else if (consumableAmmo.GetActive()) {
                CloseInventorySelectAmmo();
            }
            else if (consumableHealing.GetActive()) {
                CloseInventorySelectHealing();
            } else if (loadScreen.GetActive()) {
                //Do nothing
            }
            else {
                // Leaving is also gated on EventSystem navigation events being enabled; with them
                // off, the press is ignored.
                if (EventSystem.current.sendNavigationEvents == true) {
                    gameManager.PlayClickSound();
                    gameManager.LoadLevel("MainMenu");
                }

            }
        }
    }

    /// <summary>
    /// Rebuilds the whole XP panel for one character from xpSystem: traits, level text, equipped
    /// slots and the perk grid. Every perk change and every menu open calls this again, so it
    /// always redraws fully rather than patching the current display.
    /// </summary>
    public void ChangeXPCharacter(int character) {
        // 0 = Mason
        // 1 = Alendra
        // 2 = Ethan
        // 3 = Quies
        // 4 = Stan
        // 5 = Kass

        int previousCharacter = selectedXPCharacter;
        selectedXPCharacter = character;
        // Traits are recalculated for the character's current level before ExportTraitsInfo reads
        // them further down.
        gameManager.xpSystem.playerTraits.CalculateTraits(selectedXPCharacter, gameManager.xpSystem.GetLevel(selectedXPCharacter), false);
        // A null perk list becomes empty. The perk grid loop is then skipped and the grid images
        // keep their earlier sprites.
        int[] localPlayerPerklist = gameManager.xpSystem.GetPerkList(character) ?? new int[0];
        int playerLevel = 0;
        int playerXP = gameManager.xpSystem.GetXP(selectedXPCharacter);
        int currentLevelXP;
        int nextLevelXP = 0;
        // The out parameters supply the level thresholds, and the remaining-XP line shows
        // nextLevelXP minus current XP. For example, a next threshold of 1200 with 950 held shows
        // 250.
        playerLevel = gameManager.xpSystem.GetLevel(selectedXPCharacter, out currentLevelXP, out nextLevelXP);

        xpAttributesHeader.text = gameManager.CharacterName(character);
        xpAttributesDescription.text = "<color=yellow>等级：</color>" + playerLevel + "\n" + "<color=yellow>经验：</color>" + playerXP + "\n";
        // From level 25 on, the remaining-XP line is left out.
        if (playerLevel < 25) {
            xpAttributesDescription.text += "<color=yellow>升级所需经验：</color>" + (nextLevelXP - playerXP) + "\n";
        }
        xpAttributesDescription.text += "\n" + gameManager.CharacterDescription(character, false) + "\n" + gameManager.xpSystem.playerTraits.ExportTraitsInfo(selectedXPCharacter, gameManager.xpSystem.GetLevel(selectedXPCharacter));

        // The perk description is cleared only when switching character. A redraw after adding or
        // removing a perk keeps the text the player was reading.
        if (previousCharacter != selectedXPCharacter) {
            xpPKDescriptionActual.text = string.Empty;
            xpPKDescriptionHeader.text = string.Empty;
        }

        var levelUnavailableColor = new Color(0.10f, 0.10f, 0.10f, 1.0f);
        // A null equipped list is treated as five empty slots, each holding -1.
        int[] equippedPerks = gameManager.xpSystem.playerStats.GetEquippedPerks(character) ?? new int[] { -1, -1, -1, -1, -1 };
        // One equip slot opens per 5 levels; integer division already floors. At level 12 this
        // gives 2, so slots one and two are white and slots three to five get the dark unavailable
        // colour. Level 25 opens all five.
        int unlockedEquipSlots = Mathf.FloorToInt(gameManager.xpSystem.GetLevel(selectedXPCharacter) / 5);

        // -1 marks an empty slot and shows the transparent sprite. Any other value is used
        // directly as an index into perkSprites.
        if (equippedPerks[0] == -1) {
            xpEquipOneImage.sprite = gameManager.transparentSprite;
        }
        else {
            xpEquipOneImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[0]];
        }
        // Only the slot's background is tinted, so a locked slot still shows the icon of a perk
        // equipped in it.
        if (unlockedEquipSlots < 1) {
            xpEquipOne.GetComponent<Image>().color = levelUnavailableColor;
        } else {
            xpEquipOne.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        if (equippedPerks[1] == -1) {
            xpEquipTwoImage.sprite = gameManager.transparentSprite;
        }
        else {
            xpEquipTwoImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[1]];
        }
        if (unlockedEquipSlots < 2) {
            xpEquipTwo.GetComponent<Image>().color = levelUnavailableColor;
        }else {
            xpEquipTwo.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        if (equippedPerks[2] == -1) {
            xpEquipThreeImage.sprite = gameManager.transparentSprite;
        }
        else {
            xpEquipThreeImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[2]];
        }
        if (unlockedEquipSlots < 3) {
            xpEquipThree.GetComponent<Image>().color = levelUnavailableColor;
        } else {
            xpEquipThree.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        if (equippedPerks[3] == -1) {
            xpEquipFourImage.sprite = gameManager.transparentSprite;
        }
        else {
            xpEquipFourImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[3]];
        }
        if (unlockedEquipSlots < 4) {
            xpEquipFour.GetComponent<Image>().color = levelUnavailableColor;
        } else {
            xpEquipFour.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        if (equippedPerks[4] == -1) {
            xpEquipFiveImage.sprite = gameManager.transparentSprite;
        } else {
            xpEquipFiveImage.sprite = gameManager.xpSystem.perkSprites[equippedPerks[4]];
        }
        if (unlockedEquipSlots < 5) {
            xpEquipFive.GetComponent<Image>().color = levelUnavailableColor;
        } else {
            xpEquipFive.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        int mainPlayerLevel = gameManager.xpSystem.GetLevel(selectedXPCharacter);
        int localPlayerAvailableSkillPoints = gameManager.xpSystem.GetAvailableSkillPoints(selectedXPCharacter);
        // Perk icons follow the perk list order. A perk is greyed when its required level is above
        // the character's level or its cost is above the remaining skill points. For example, a
        // cost-2 perk with 1 point left is greyed even when the level is high enough.
        for (int i = 0; i < localPlayerPerklist.Length; i++) {
            int perkID = localPlayerPerklist[i];
            xpPKImages[i].sprite = gameManager.xpSystem.perkSprites[perkID];
            if (gameManager.xpSystem.perk[perkID].level > mainPlayerLevel || gameManager.xpSystem.perk[perkID].cost > localPlayerAvailableSkillPoints) {
                xpPKImages[i].color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
            }
            else {
                xpPKImages[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }
        // Skill points are read again here, so the count reflects any add or remove that led to
        // this redraw.
        xpPerksDescriptionTwo.text = "<color=orange>选择能力</color>" + "\n" + "剩余技能点： <color=orange>" + gameManager.xpSystem.GetAvailableSkillPoints(selectedXPCharacter).ToString() + "</color> ";
        Debug.Log("XP Character Configured for " + character);
    }


    /// <summary>
    /// id is an equipped-slot position from 0 to 4, set by the slot buttons in Awake, and the perk
    /// ID stored in that slot is what RemovePerkFromEquip receives. It returns with no change when
    /// the character has no perk list; otherwise it redraws the panel.
    /// </summary>
    public void RemoveXPPerk(int id) {
        Debug.Log("Removing Perk: " + id);
        if (gameManager.xpSystem.GetPerkList(selectedXPCharacter) == null) return;
        gameManager.xpSystem.playerStats.RemovePerkFromEquip(selectedXPCharacter, gameManager.xpSystem.playerStats.GetEquippedPerks(selectedXPCharacter)[id]);
        ChangeXPCharacter(selectedXPCharacter);
    }

    /// <summary>
    /// id is a grid position from 0 to 14, turned into a perk ID through the character's perk list.
    /// AddPerkToOpenSlot receives the character's level, that perk's required level, the available
    /// skill points and the perk's cost. The panel is redrawn whatever the outcome.
    /// </summary>
    public void AddXPPerk(int id) {
        Debug.Log("Trying to Add Perk " + id);
        if (gameManager.xpSystem.GetPerkList(selectedXPCharacter) == null) return;
        gameManager.xpSystem.playerStats.AddPerkToOpenSlot(selectedXPCharacter, gameManager.xpSystem.GetPerkList(selectedXPCharacter)[id], gameManager.xpSystem.GetLevel(selectedXPCharacter), gameManager.xpSystem.perk[gameManager.xpSystem.GetPerkList(selectedXPCharacter)[id]].level, gameManager.xpSystem.GetAvailableSkillPoints(selectedXPCharacter), gameManager.xpSystem.perk[gameManager.xpSystem.GetPerkList(selectedXPCharacter)[id]].cost);

        //Update the sprites on equipped side
        ChangeXPCharacter(selectedXPCharacter);
    }

    /// <summary>
    /// Maps the stored "scn" index to a scene name; indices 0 to 18 each have one, for example 9
    /// gives "Inferno". The same index picks the load-screen art, the load text names the scenario
    /// and difficulty, and the scene name goes to GameManager.LoadLevel.
    /// </summary>
    public void StartGame() {
        int selectedScenario = GetPlayerProperty<int>("scn");
        string levelToLoad = string.Empty;
        string tileLevel = string.Empty;
        if (selectedScenario == 0) {
            levelToLoad = "Tutorial";
            tileLevel = "tutorial";
        }
        else if (selectedScenario == 1) {
            levelToLoad = "Outbreak";
            tileLevel = "outbreak";
        }
        else if (selectedScenario == 2) {
            levelToLoad = "Chasmal";
            tileLevel = "chasmal";
        }
        else if (selectedScenario == 3) {
            levelToLoad = "Miasma";
            tileLevel = "miasma";
        }
        else if (selectedScenario == 4) {
            levelToLoad = "Enkindle";
            tileLevel = "enkindle";
        }
        else if (selectedScenario == 5) {
            levelToLoad = "Lab";
            tileLevel = "enkindle";
        }
        else if (selectedScenario == 6) {
            levelToLoad = "Lyceum";
            tileLevel = "miasma";
        }
        else if (selectedScenario == 7) {
            levelToLoad = "Sunken";
            tileLevel = "chasmal";
        }
        else if (selectedScenario == 8) {
            levelToLoad = "Torrid";
            tileLevel = "chasmal";
        }
        else if (selectedScenario == 9) {
            levelToLoad = "Inferno";
            tileLevel = "chasmal";
        }
        else if (selectedScenario == 10) {
            levelToLoad = "Depths";
            tileLevel = "miasma";
        }
        else if (selectedScenario == 11) {
            levelToLoad = "Garage";
            tileLevel = "outbreak";
        } else if (selectedScenario == 12) {
            levelToLoad = "Triage";
            tileLevel = "outbreak";
        } else if (selectedScenario == 13) {
            levelToLoad = "Captive";
            tileLevel = "chasmal";
        } else if (selectedScenario == 14) {
            levelToLoad = "Care";
            tileLevel = "miasma";
        } else if (selectedScenario == 15) {
            levelToLoad = "Clear";
            tileLevel = "outbreak";
        } else if (selectedScenario == 16) {
            levelToLoad = "Prison1";
            tileLevel = "outbreak";
        } else if (selectedScenario == 17) {
            levelToLoad = "Prison2";
            tileLevel = "outbreak";
        }
        else if (selectedScenario == 18) {
            levelToLoad = "Prison3";
            tileLevel = "outbreak";
        }

        // Built from the stored "scn" and "dif" properties, so it reflects the last
        // InitiateScenarioChange and InitiateDifficultyChange calls.
        loadText.text = "Loading <color=orange>" + gameManager.ScenarioName(GetPlayerProperty<int>("scn")) + "</color>\non <color=orange>" + gameManager.DifficultyName(GetPlayerProperty<int>("dif")) + "</color>";
        // Same grouping as the switch in InitiateScenarioChange, plus a default: any index outside
        // 0 to 18 gets the office image. For example, 9 falls in the lab group.
        switch (GetPlayerProperty<int>("scn")) {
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
        
        // The load screen is shown before LoadLevel, so Update stops reacting to Escape while
        // loading.
        loadScreen.SetActive(true);
        loadTextObj.SetActive(true);

        gameManager.LoadLevel(levelToLoad);
    }

    /// <summary>
    /// Stores "chr" first, so the choice holds even in scenes without the character texts, where
    /// the method stops early. When the texts are present, it also updates the description and the
    /// inventory preview.
    /// </summary>
    public void InitiateCharacterChange(int change) {
        Debug.Log("SinglePlayer : InitiateCharacterChange() - Changed character to: " + change);
        SetPlayerProperty("chr", change);
        if (characterName == null){
            return;
        }

        characterName.text = "<color=yellow>Character:</color> " + gameManager.CharacterName(change);
        characterDescription.text = gameManager.CharacterDescription(change, true);
        // UpdateInventoryIcons reads "chr", so it has to come after the SetPlayerProperty call
        // above.
        UpdateInventoryIcons();
        // Picking a character also moves the XP panel to the same index.
        ChangeXPCharacter(change);
    }

    /// <summary>
    /// Updates the scenario texts and the load-screen image, stores "scn", then asks GameManager
    /// for the level and tile-level names and stores them as "Level" and "TileLevel". For an index
    /// outside 0 to 18, the image is left unchanged.
    /// </summary>
    public void InitiateScenarioChange(int change)
    {
        Debug.Log("SinglePlayer : InitiateScenarioChange() - Changed scenario to: " + change);
        scenarioName.text = "<color=yellow>场景：</color>" + gameManager.ScenarioName(change);
        scenarioDescription.text = gameManager.ScenarioDescription(change);
        var scenarioId = change;
        switch (change) {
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
        }
        SetPlayerProperty("scn", scenarioId);
        // In the Nightmares scene, scenarios 13, 14 and 15 each force a character: 13 gives 3, 14
        // gives 2 and 15 gives 0. Other scenarios leave the character alone.
        if (SceneManager.GetActiveScene().name == "Nightmares") {
            if (scenarioId == 13) {
                InitiateCharacterChange(3);
            }
            else if (scenarioId == 14) {
                InitiateCharacterChange(2);
            }
            else if (scenarioId == 15) {
                InitiateCharacterChange(0);
            }
        }

        string selectedLevel = string.Empty;
        string selectedTileLevel = string.Empty;
        gameManager.GetLevelAndTileLevel(scenarioId, out selectedLevel, out selectedTileLevel);
        SetPlayerProperty("Level", selectedLevel);
        SetPlayerProperty("TileLevel", selectedTileLevel);
    }

    /// <summary>
    /// Stores "dif" and refreshes the difficulty texts. StartGame and OpenDifficultyMenu read this
    /// value back.
    /// </summary>
    public void InitiateDifficultyChange(int change) {
        Debug.Log("SinglePlayer : InitiateDifficultyChange() - Changed difficulty to: " + change);
        SetPlayerProperty("dif", change);
        difficultyName.text = "<color=yellow>难度：</color>" + gameManager.DifficultyName(change);
        difficultyDescription.text = gameManager.DifficultyDescription(change);
    }

    /// <summary>
    /// Shows the scenario list and focuses the button for the stored "scn", so controller
    /// navigation starts on the current choice. Each object test is false for a missing button,
    /// which leaves the selection where it was. 0 or any unmatched index goes to the tutorial
    /// button.
    /// </summary>
    public void OpenScenarioMenu() {
        scenarioChoices.SetActive(true);
        if (GetPlayerProperty<int>("scn") == 1) {
            if (outbreak) {
                EventSystem.current.SetSelectedGameObject(outbreak);
            }
        } else if (GetPlayerProperty<int>("scn") == 2) {
            if (chasmal) {
                EventSystem.current.SetSelectedGameObject(chasmal);
            }
        } else if (GetPlayerProperty<int>("scn") == 3) {
            if (miasma) {
                EventSystem.current.SetSelectedGameObject(miasma);
            }
        } else if (GetPlayerProperty<int>("scn") == 4) {
            if (enkindle) {
                EventSystem.current.SetSelectedGameObject(enkindle);
            }
        } else if (GetPlayerProperty<int>("scn") == 5) {
            if (lab) {
                EventSystem.current.SetSelectedGameObject(lab);
            }
        } else if (GetPlayerProperty<int>("scn") == 6) {
            if (lyceum) {
                EventSystem.current.SetSelectedGameObject(lyceum);
            }
        } else if (GetPlayerProperty<int>("scn") == 7) {
            if (sunken) {
                EventSystem.current.SetSelectedGameObject(sunken);
            }
        } else if (GetPlayerProperty<int>("scn") == 8) {
            if (torrid) {
                EventSystem.current.SetSelectedGameObject(torrid);
            }
        } else if (GetPlayerProperty<int>("scn") == 9) {
            if (inferno) {
                EventSystem.current.SetSelectedGameObject(inferno);
            }
        } else if (GetPlayerProperty<int>("scn") == 10) {
            if (depths) {
                EventSystem.current.SetSelectedGameObject(depths);
            }
        } else if (GetPlayerProperty<int>("scn") == 11) {
            if (garage) {
                EventSystem.current.SetSelectedGameObject(garage);
            }
        } else if (GetPlayerProperty<int>("scn") == 12) {
            if (triage) {
                EventSystem.current.SetSelectedGameObject(triage);
            }
        } else if (GetPlayerProperty<int>("scn") == 13) {
            if (captive) {
                EventSystem.current.SetSelectedGameObject(captive);
            }
        } else if (GetPlayerProperty<int>("scn") == 14) {
            if (care) {
                EventSystem.current.SetSelectedGameObject(care);
            }
        } else if (GetPlayerProperty<int>("scn") == 15) {
            if (clear) {
                EventSystem.current.SetSelectedGameObject(clear);
            }
        } else if (GetPlayerProperty<int>("scn") == 16) {
            if (prison1) {
                EventSystem.current.SetSelectedGameObject(prison1);
            }
        } else if (GetPlayerProperty<int>("scn") == 17) {
            if (prison2) {
                EventSystem.current.SetSelectedGameObject(prison2);
            }
        } else if (GetPlayerProperty<int>("scn") == 18) {
            if (prison3) {
                EventSystem.current.SetSelectedGameObject(prison3);
            }
        } else {
            if (tutorial) {
                EventSystem.current.SetSelectedGameObject(tutorial);
            }
        }
    }

    /// <summary>
    /// Hides the list and returns focus to the button that opened it. Escape in Update reaches this
    /// too.
    /// </summary>
    public void CloseScenarioMenu()
    {
        Debug.Log("Closing Scenario Menu");
        scenarioChoices.SetActive(false);
        if (scenarioChoice) {
            EventSystem.current.SetSelectedGameObject(scenarioChoice);
        }
    }

    /// <summary>
    /// Focuses the button for the stored "dif"; 0 or any unknown value goes to normal.
    /// </summary>
    public void OpenDifficultyMenu() {
        difficultyChoices.SetActive(true);
        if (GetPlayerProperty<int>("dif") == 1) {
            if (hard) {
                EventSystem.current.SetSelectedGameObject(hard);
            }
        } else if (GetPlayerProperty<int>("dif") == 2) {
            if (biohazard) {
                EventSystem.current.SetSelectedGameObject(biohazard);
            }
        } else if (GetPlayerProperty<int>("dif") == 3) {
            if (nightmare) {
                EventSystem.current.SetSelectedGameObject(nightmare);
            }
        } else {
            if (normal) {
                EventSystem.current.SetSelectedGameObject(normal);
            }
        }
    }

    public void CloseDifficultyMenu() {
        Debug.Log("Closing Difficulty Menu");
        difficultyChoices.SetActive(false);
        if (difficultyChoice) {
            EventSystem.current.SetSelectedGameObject(difficultyChoice);
        }
    }

    /// <summary>
    /// Focuses the button for the stored "chr". Index 6 goes to nora, and 0 or any unknown value
    /// goes to mason.
    /// </summary>
    public void OpenCharacterMenu() {
        characterChoices.SetActive(true);
        if (GetPlayerProperty<int>("chr") == 1) {
            if (alendra) {
                EventSystem.current.SetSelectedGameObject(alendra);
            }
        } else if (GetPlayerProperty<int>("chr") == 2) {
            if (ethan) {
                EventSystem.current.SetSelectedGameObject(ethan);
            }
        } else if (GetPlayerProperty<int>("chr") == 3) {
            if (quies) {
                EventSystem.current.SetSelectedGameObject(quies);
            }
        } else if (GetPlayerProperty<int>("chr") == 4) {
            if (stan) {
                EventSystem.current.SetSelectedGameObject(stan);
            }
        } else if (GetPlayerProperty<int>("chr") == 5) {
            if (kass) {
                EventSystem.current.SetSelectedGameObject(kass);
            }
        } else if (GetPlayerProperty<int>("chr") == 6) {
            if (nora) {
                EventSystem.current.SetSelectedGameObject(nora);
            }
        } else {
            if (mason) {
                EventSystem.current.SetSelectedGameObject(mason);
            }
        }
    }

    /// <summary>
    /// A linear search by option text that returns the first match. It returns 0 when nothing
    /// matches or the list is empty, so an unknown saved name falls back to the first option.
    /// </summary>
    public int FindIndexInDD(Dropdown d, string name) {
        for (int i = 0; i < d.options.Count; i++) {
            if (name == d.options[i].text) {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// change is a dropdown index. Its option text, not the index, is saved to "sk.txt" and to the
    /// "sk" property, so a stored choice survives DLC entries shifting positions. The description
    /// switch keys on the same text, and a text with no case clears the description.
    /// </summary>
    public void InitiateSkinChange(int change) {
        Debug.Log("SinglePlayer : InitiateSkinChange() - Changed to: " + change);
        PlayerPrefs.SetString("sk.txt", skinDropdown.GetComponent<Dropdown>().options[change].text);
        SetPlayerProperty("sk", skinDropdown.GetComponent<Dropdown>().options[change].text);
        switch (skinDropdown.GetComponent<Dropdown>().options[change].text) {
            case "Default":
                skinSelected.text = "You're perfect just the way you are.";
                break;
            case "Rainbow":
                skinSelected.text =  "(DLC) Glow radiantly across the spectrum...";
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
    /// Same pattern as the skin, using "fl.txt" and the "fl" property; the description switch keys
    /// on the option text.
    /// </summary>
    public void InitiateFlashlightChange(int change) {
        Debug.Log("SinglePlayer : InitiateFlashlightChange() - Changed to: " + change);
        PlayerPrefs.SetString("fl.txt", flashlightDropdown.GetComponent<Dropdown>().options[change].text);
        SetPlayerProperty("fl", flashlightDropdown.GetComponent<Dropdown>().options[change].text);
        switch (flashlightDropdown.GetComponent<Dropdown>().options[change].text) {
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
    /// Same pattern again, using "lp.txt" and "lp", with the same description texts as the
    /// flashlight list.
    /// </summary>
    public void InitiateLaserChange(int change) {
        Debug.Log("SinglePlayer : InitiateLaserChange() - Changed to: " + change);
        PlayerPrefs.SetString("lp.txt", laserDropdown.GetComponent<Dropdown>().options[change].text);
        SetPlayerProperty("lp", laserDropdown.GetComponent<Dropdown>().options[change].text);
        switch (laserDropdown.GetComponent<Dropdown>().options[change].text) {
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
    /// Syncs each dropdown to the current choice before the menu is used. The Photon property wins,
    /// then PlayerPrefs, then index 0. Both sources hold option text, which FindIndexInDD turns
    /// back into an index. Focus then goes to the flashlight dropdown.
    /// </summary>
    public void OpenCosmeticMenu() {
        cosmeticChoices.SetActive(true);
        if (GetPlayerProperty<string>("sk") != null) {
            skinDropdown.GetComponent<Dropdown>().value = (FindIndexInDD(skinDropdown.GetComponent<Dropdown>(), GetPlayerProperty<string>("sk")));
        } else if (PlayerPrefs.HasKey("sk.txt")) {
            skinDropdown.GetComponent<Dropdown>().value = (FindIndexInDD(skinDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("sk.txt")));
        } else {
            skinDropdown.GetComponent<Dropdown>().value = (0);
        }
        if (GetPlayerProperty<string>("fl") != null) {
            flashlightDropdown.GetComponent<Dropdown>().value = (FindIndexInDD(flashlightDropdown.GetComponent<Dropdown>(), GetPlayerProperty<string>("fl")));
        } else if (PlayerPrefs.HasKey("fl.txt")) {
            flashlightDropdown.GetComponent<Dropdown>().value = (FindIndexInDD(flashlightDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("fl.txt")));
        } else {
            flashlightDropdown.GetComponent<Dropdown>().value = (0);
        }
        if (GetPlayerProperty<string>("lp") != null) {
            laserDropdown.GetComponent<Dropdown>().value = (FindIndexInDD(laserDropdown.GetComponent<Dropdown>(), GetPlayerProperty<string>("lp")));
        }
        else if (PlayerPrefs.HasKey("lp.txt")) {
            laserDropdown.GetComponent<Dropdown>().value = (FindIndexInDD(laserDropdown.GetComponent<Dropdown>(), PlayerPrefs.GetString("lp.txt")));
        }
        else {
            laserDropdown.GetComponent<Dropdown>().value = (0);
        }
        if (flashlightDropdown) {
            EventSystem.current.SetSelectedGameObject(flashlightDropdown);
        }
    }

    /// <summary>
    /// Hides the cosmetic panel and returns focus to its opening button.
    /// </summary>
    public void CloseCosmeticMenu() {
        Debug.Log("Closing cosmetic Menu");
        cosmeticChoices.SetActive(false);
        if (cosmeticChoice) {
            EventSystem.current.SetSelectedGameObject(cosmeticChoice);
        }
    }

    /// <summary>
    /// Redraws the panel for the last XP character before focusing the first XP character button.
    /// </summary>
    public void OpeNXPMenu() {
        xpChoices.SetActive(true);
        ChangeXPCharacter(selectedXPCharacter);
        if (lydiaXP) {
            EventSystem.current.SetSelectedGameObject(lydiaXP);
        }
    }

    /// <summary>
    /// Closing is where xpSystem saves player stats, so perk changes made in the panel are written
    /// here, including when Escape closes it. Focus returns to the cosmetic button.
    /// </summary>
    public void CloseXPMenu() {
        xpChoices.SetActive(false);
        gameManager.xpSystem.SavePlayerStats();
        if (cosmeticChoice) {
            EventSystem.current.SetSelectedGameObject(cosmeticChoice);
        }
    }

    /// <summary>
    /// Hides the character list and returns focus to its opening button.
    /// </summary>
    public void CloseCharacterMenu() {
        Debug.Log("Closing Character Menu");
        characterChoices.SetActive(false);
        if (characterChoice) {
            EventSystem.current.SetSelectedGameObject(characterChoice);
        }
    }

    /// <summary>
    /// Always accepts "None"; any other item is accepted only when the Steam inventory reports the
    /// player owns it. An accepted choice is stored as "ew" and the preview is refreshed. The
    /// picker closes either way, so a refused item leaves the earlier value in place.
    /// </summary>
    public void SetEquipWeapon(string name) {
        if ((name == "None") || (gameManager.GetSteamInventory().DoesPlayerHaveItem(gameManager.NameToSteamID(name)))) {
            SetPlayerProperty("ew", name);
            UpdateInventoryIcons();
        }
        CloseInventorySelectWeapon();
    }

    /// <summary>
    /// Same rule as SetEquipWeapon, storing the choice as "ea" and then closing the ammo picker.
    /// </summary>
    public void SetEquipAmmo(string name) {
        if ((name == "None") || (gameManager.GetSteamInventory().DoesPlayerHaveItem(gameManager.NameToSteamID(name)))) {
            SetPlayerProperty("ea", name);
            UpdateInventoryIcons();
        }
        CloseInventorySelectAmmo();
    }

    /// <summary>
    /// Same rule as SetEquipWeapon, storing the choice as "eh" and then closing the healing picker.
    /// </summary>
    public void SetEquipHealing(string name) {
        if ((name == "None") || (gameManager.GetSteamInventory().DoesPlayerHaveItem(gameManager.NameToSteamID(name)))) {
            SetPlayerProperty("eh", name);
            UpdateInventoryIcons();
        }
        CloseInventorySelectHealing();
    }

    /// <summary>
    /// Shows the shared consumable container and the weapon panel, and focuses its None button.
    /// While the panel is active, Escape in Update closes it.
    /// </summary>
    public void OpenWeaponChoice() {
        consumableChoices.SetActive(true);
        consumableWeapon.SetActive(true);
        if (noneWeapon) {
            EventSystem.current.SetSelectedGameObject(noneWeapon);
        }
    }

    /// <summary>
    /// Shows the shared container and the ammo panel, focusing None Ammo.
    /// </summary>
    public void OpenAmmoChoice()
    {
        consumableChoices.SetActive(true);
        consumableAmmo.SetActive(true);
        if (noneAmmo) {
            EventSystem.current.SetSelectedGameObject(noneAmmo);
        }
    }

    /// <summary>
    /// Shows the shared container and the healing panel, focusing None Healing.
    /// </summary>
    public void OpenHealingChoice()
    {
        consumableChoices.SetActive(true);
        consumableHealing.SetActive(true);
        if (noneHealing) {
            EventSystem.current.SetSelectedGameObject(noneHealing);
        }
    }

    /// <summary>
    /// Hides every consumable panel, not only the weapon one, then returns focus to the weapon
    /// choice button.
    /// </summary>
    public void CloseInventorySelectWeapon()
    {
        CloseInventoryChoices();
        if (weaponChoice) {
            EventSystem.current.SetSelectedGameObject(weaponChoice);
        }
    }

    /// <summary>
    /// Hides every consumable panel, then returns focus to the ammo choice button.
    /// </summary>
    public void CloseInventorySelectAmmo() {
        CloseInventoryChoices();
        if (ammoChoice) {
            EventSystem.current.SetSelectedGameObject(ammoChoice);
        }
    }

    /// <summary>
    /// Hides every consumable panel, then returns focus to the healing choice button.
    /// </summary>
    public void CloseInventorySelectHealing() {
        CloseInventoryChoices();
        if (healingChoice) {
            EventSystem.current.SetSelectedGameObject(healingChoice);
        }
    }

    /// <summary>
    /// Shared by all three pickers; it leaves the container and each panel inactive.
    /// </summary>
    public void CloseInventoryChoices() {
        consumableChoices.SetActive(false);
        consumableWeapon.SetActive(false);
        consumableAmmo.SetActive(false);
        consumableHealing.SetActive(false);
    }

    public void UpdateFromInventory() {
    }

    public void SetInvText(Text slot, string text) {
        slot.text = text;
    }

    /// <summary>
    /// Stores 1 for on and 0 for off under "allowPause.txt", the key Awake reads to set the toggle.
    /// </summary>
    public void InitiatePauseChange(bool change) {
        int pauseBool = 0;
        if (change) {
            pauseBool = 1;
        }
        PlayerPrefs.SetInt("allowPause.txt", pauseBool);
    }

    /// <summary>
    /// Stores 1 or 0 under "ai.txt", the key Awake reads for the friendly AI toggle.
    /// </summary>
    public void InitiateAIChange(bool change) {
        int aiBool = 0;
        if (change)
        {
            aiBool = 1;
        }
        PlayerPrefs.SetInt("ai.txt", aiBool);
    }

    /// <summary>
    /// Rebuilds the four preview slots from player properties, filling from the left. The
    /// character's starting item comes first (chr 0 to 6), then the weapon, ammo and healing when
    /// set and not "None". One starting item plus three equipment entries is at most four, matching
    /// the array. For example, chr 4 with ammo and healing set and the weapon "None" gives pick,
    /// ammo, healing, empty.
    /// </summary>
    public void UpdateInventoryIcons() {
        // In scenes without the preview images, the whole refresh is skipped.
        if (item1 == null) { return; }

        Image[] items = {item1, item2, item3, item4};
        int itemImageIndex = 0;
        //First clear all items
        for (int i=0; i<items.Length; i++) {
            items[i].sprite = gameManager.transparentSprite;
        }

        //Next check which character is assigned.
        if (GetPlayerProperty<int>("chr") == 0){            //Mason
            items[itemImageIndex].sprite = gameManager.pistolSprite;
            itemImageIndex++;
        } else if (GetPlayerProperty<int>("chr") == 1) {    //Alendra
            items[itemImageIndex].sprite = gameManager.knifeSprite;
            itemImageIndex++;
        } else if (GetPlayerProperty<int>("chr") == 2) {    //Ethan
            items[itemImageIndex].sprite = gameManager.greenHerbSprite;
            itemImageIndex++;
        } else if (GetPlayerProperty<int>("chr") == 3) {    //Quies
            items[itemImageIndex].sprite = gameManager.knifeSprite;
            itemImageIndex++;
        } else if (GetPlayerProperty<int>("chr") == 4) {    //Stan
            items[itemImageIndex].sprite = gameManager.pickSprite;
            itemImageIndex++;
        } else if (GetPlayerProperty<int>("chr") == 5) {    //Kass
            items[itemImageIndex].sprite = gameManager.pistolBSprite;
            itemImageIndex++;
        } else if (GetPlayerProperty<int>("chr") == 6) {    //Nora
            items[itemImageIndex].sprite = gameManager.shotgunBSprite;
            itemImageIndex++;
        }

        //Set up inventory
        if (GetPlayerProperty<string>("ew") != null && GetPlayerProperty<string>("ew") != "None") {
            items[itemImageIndex].sprite = gameManager.NameToInvSprite(GetPlayerProperty<string>("ew"));
            itemImageIndex++;
        }
        if (GetPlayerProperty<string>("ea") != null && GetPlayerProperty<string>("ea") != "None") {
            items[itemImageIndex].sprite = gameManager.NameToInvSprite(GetPlayerProperty<string>("ea"));
            itemImageIndex++;
        }
        if (GetPlayerProperty<string>("eh") != null && GetPlayerProperty<string>("eh") != "None") {
            items[itemImageIndex].sprite = gameManager.NameToInvSprite(GetPlayerProperty<string>("eh"));
            itemImageIndex++;
        }
    }

    public Sprite GetInvSprite(string name) {
        return gameManager.transparentSprite;
    }

    /// <summary>
    /// Sets a property to a new value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key">String key for the property.</param>
    /// <param name="value">Value to assign.</param>
    public void SetPlayerProperty<T>(string key, T value) {
        Hashtable newProperties = new Hashtable() { { key, value } };
        PhotonNetwork.player.SetCustomProperties(newProperties, null, false);
    }

    /// <summary>
    /// Gets a property from your own player.
    /// </summary>
    /// <typeparam name="T">The type of the property value.</typeparam>
    /// <param name="key">String key of the property.</param>
    /// <returns>The property value Else default.</returns>
    public T GetPlayerProperty<T>(string key) {
        if (PhotonNetwork.player.customProperties.ContainsKey(key)) {
            return (T)PhotonNetwork.player.customProperties[key];
        }
        return default(T);
    }
}
