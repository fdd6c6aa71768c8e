/*
 * Builds the single-player setup scene in code and drives its menus as a player would. Each choice
 * is checked where it lands: the local Photon player's custom properties, PlayerPrefs and the UI
 * texts. SinglePlayerScene.Build creates the objects the menu finds by name and wires every
 * control to its SinglePlayer handler. SinglePlayerTest marks Steam initialized, clicks by
 * invoking onClick directly and rebuilds the scene, so a second Build reads saved PlayerPrefs back
 * like a later visit. SinglePlayerTests covers scenario, difficulty, character, cosmetics,
 * toggles, consumables and Escape, and XPTests covers the perk menu.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The "SinglePlayer" scene as it holds the objects SinglePlayer looks up, its buttons, dropdowns and toggles wired
// to the methods they call. The Steam object comes over from the title screen; it is made here when a test starts
// in this scene.
public static class SinglePlayerScene
{
	/// <summary>
	/// Each array position is the index its button passes to the matching Initiate...Change call:
	/// Torrid sits at 8, so clicking it sets scn to 8, and Stan at 4 sets chr to 4.
	/// </summary>
	static readonly string[] Scenarios = { "Tutorial", "Outbreak", "Chasmal", "Miasma", "Enkindle", "Lab", "Lyceum", "Sunken", "Torrid", "Inferno", "Depths", "Garage", "Triage", "Captive", "Care", "Clear", "Prison1", "Prison2", "Prison3" };
	static readonly string[] Difficulties = { "普通", "困难", "生化危机", "梦魇" };
	static readonly string[] Characters = { "Mason", "Alendra", "Ethan", "Quies", "Stan", "Kass", "诺拉" };
	static readonly string[] Items = { "Handgun B", "Handgun C", "Handgun D", "Magnum", "Shotgun A", "Shotgun B", "Assault Rifle A", "Assault Rifle B", "Knife", "Axe", "Pick", "Grenade Launcher A", "Grenade Launcher B", "Shotgun Shells", "Assault Rifle Rounds", "Magnum Rounds", "Grenade Rounds", "Green Salve", "Red Salve", "Blue Salve", "Purple Salve", "Gold Salve" };
	/// <summary>
	/// Text objects at the scene root that SinglePlayer writes its names, descriptions and
	/// selections into.
	/// </summary>
	static readonly string[] Texts = { "Scenario Name", "Scenario Description", "Difficulty Name", "Difficulty Description", "Character Name", "Character Description", "Load Text", "Xbox Text", "Flashlight Selected", "Laser Selected", "Skin Selected" };
	static readonly string[] XPTexts = { "XP Attributes Header", "XP Attributes Description", "XP PK Description Header", "XP PK Description Actual", "XP Perks Description Two" };

	static GameObject Obj(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}
	static Button Btn(string name, GameObject parent, UnityAction click = null)
	{
		var b = Obj(name, parent).AddComponent<Button>();
		if (click != null) b.onClick.AddListener(click);
		return b;
	}
	/// <summary>
	/// Perk and slot buttons carry an outer Image for their tint and a child named Image for the
	/// perk icon, and XPTests read the two separately.
	/// </summary>
	static void Icon(Button b) { b.gameObject.AddComponent<Image>(); Obj("Image", b.gameObject).AddComponent<Image>(); }

	public static void Build()
	{
		var scripts = new GameObject("GameScripts");
		var gm = scripts.AddComponent<GameManager>();
		gm.photonView = scripts.AddComponent<PhotonView>();
		gm.transparentSprite = new Sprite("none");
		gm.pistolSprite = new Sprite("pistol");
		gm.handgunSprite = new Sprite("handgun");
		gm.shotgunBSprite = new Sprite("shotgunB");
		// Thirty-one perk sprites named perk0 to perk30, so a test can tell which perk a slot
		// shows from the sprite name.
		scripts.AddComponent<OB3DXPSystem>().perkSprites = Enumerable.Range(0, 31).Select(i => new Sprite("perk" + i)).ToArray();
		scripts.AddComponent<Fader>();
		var sp = scripts.AddComponent<SinglePlayer>();
		sp.officeImage = new Sprite("office");
		sp.labImage = new Sprite("lab");
		new GameObject("EventSystem").AddComponent<EventSystem>();
		if (GameObject.Find("SteamStatsAndAchievements") == null)
		{
			var steam = new GameObject("SteamStatsAndAchievements");
			steam.AddComponent<SteamManager>();
			steam.AddComponent<SteamStatsAndAchievements>();
		}
		// Unlike the Steam stats object, the inventory service is created on every build.
		new GameObject("SteamInventoryService").AddComponent<SteamInventoryService>();

		Obj("Back to Main");
		Obj("Load Screen").AddComponent<Image>();
		foreach (string t in Texts) Obj(t).AddComponent<Text>();
		foreach (string b in new[] { "Scenario Background", "Difficulty Background", "Character Background" }) Obj(b);
		// Openers sit at the scene root, outside their choice panels, so they can still be found
		// and clicked after a panel has closed.
		Btn("Scenario Choice", null, sp.OpenScenarioMenu);
		Btn("Difficulty Choice", null, sp.OpenDifficultyMenu);
		Btn("Character Choice", null, sp.OpenCharacterMenu);
		Btn("Customize Choice", null, sp.OpenCosmeticMenu);
		Btn("Perks", null, sp.OpeNXPMenu);
		Btn("Start Game", null, sp.StartGame);
		// Both toggles start on; a saved allowPause of 0 turns pause off once the scene starts,
		// and with no ai pref saved AI stays on.
		var pause = Obj("Pause Toggle").AddComponent<Toggle>();
		pause.isOn = true;
		pause.onValueChanged.AddListener(sp.InitiatePauseChange);
		var ai = Obj("Friendly AI Toggle").AddComponent<Toggle>();
		ai.isOn = true;
		ai.onValueChanged.AddListener(sp.InitiateAIChange);

		var panel = Obj("Scenario Choices");
		// n is copied on each pass because a for loop shares one i, and without the copy every
		// lambda would pass the array length. Each choice applies its index and then closes its
		// panel, which is why the panel is gone after a click.
		for (int i = 0; i < Scenarios.Length; i++) { int n = i; Btn(Scenarios[i], panel, () => { sp.InitiateScenarioChange(n); sp.CloseScenarioMenu(); }); }
		panel = Obj("Difficulty Choices");
		for (int i = 0; i < Difficulties.Length; i++) { int n = i; Btn(Difficulties[i], panel, () => { sp.InitiateDifficultyChange(n); sp.CloseDifficultyMenu(); }); }
		panel = Obj("Character Choices");
		for (int i = 0; i < Characters.Length; i++) { int n = i; Btn(Characters[i], panel, () => { sp.InitiateCharacterChange(n); sp.CloseCharacterMenu(); }); }
		panel = Obj("Cosmetic Choices");
		// Setting a dropdown's value raises onValueChanged, and that is how the tests reach the
		// cosmetic handlers.
		Obj("FlashlightDropdown", panel).AddComponent<Dropdown>().onValueChanged.AddListener(sp.InitiateFlashlightChange);
		Obj("LaserDropdown", panel).AddComponent<Dropdown>().onValueChanged.AddListener(sp.InitiateLaserChange);
		Obj("SkinDropdown", panel).AddComponent<Dropdown>().onValueChanged.AddListener(sp.InitiateSkinChange);

		panel = Obj("XP Choices");
		// XP buttons exist only for the first six characters; the seventh has none.
		foreach (string c in Characters.Take(6)) Btn(c + "XP", panel);
		foreach (string n in new[] { "One", "Two", "Three", "Four", "Five" }) Icon(Btn("XP Equipped " + n, panel));
		for (int i = 1; i <= 15; i++) Icon(Btn("PK" + i, panel));
		foreach (string t in XPTexts) Obj(t, panel).AddComponent<Text>();

		panel = Obj("Consumable Choices");
		Btn("WeaponChoice", null, sp.OpenWeaponChoice);
		Btn("AmmoChoice", null, sp.OpenAmmoChoice);
		Btn("HealingChoice", null, sp.OpenHealingChoice);
		var weapon = Obj("Consumable Weapon", panel);
		Btn("None Weapon", weapon, () => sp.SetEquipWeapon("None"));
		Btn("Exit Weapon", weapon, sp.CloseInventorySelectWeapon);
		// The SetEquip handlers close their panel even when they refuse the item, as
		// ConsumablesAreRefusedUnlessOwnedOrNone shows.
		Btn("Handgun", weapon, () => sp.SetEquipWeapon("Handgun")).gameObject.AddComponent<Text>();
		var ammo = Obj("Consumable Ammo", panel);
		Btn("None Ammo", ammo, () => sp.SetEquipAmmo("None"));
		Btn("Exit Ammo", ammo, sp.CloseInventorySelectAmmo);
		Btn("Handgun Bullets", ammo, () => sp.SetEquipAmmo("Handgun Bullets")).gameObject.AddComponent<Text>();
		var healing = Obj("Consumable Healing", panel);
		Btn("None Healing", healing, () => sp.SetEquipHealing("None"));
		Btn("Exit Healing", healing, sp.CloseInventorySelectHealing);
		Btn("First Aid Spray", healing, () => sp.SetEquipHealing("First Aid Spray")).gameObject.AddComponent<Text>();
		// Item texts sit under the weapon panel, and the four ItemNImage objects show the loadout,
		// e.g. Item2Image takes the handgun sprite once Handgun is accepted.
		foreach (string item in Items) Obj(item, weapon).AddComponent<Text>();
		for (int i = 1; i <= 4; i++) Obj("Item" + i + "Image").AddComponent<Image>();
	}
}

public abstract class SinglePlayerTest : WorldTest
{
	/// <summary>
	/// Marks Steam initialized for each test, so the menu does not stop at the Steam check that
	/// StartTests expects Program.Main to hit.
	/// </summary>
	protected SinglePlayerTest() { SteamManager.SetInitializedForTest(true); }

	protected static void Click(string button) { GameObject.Find(button).GetComponent<Button>().onClick.Invoke(); }
	protected static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	/// <summary>
	/// A key the game never set reads as null, which ConsumablesAreRefusedUnlessOwnedOrNone relies
	/// on.
	/// </summary>
	protected static object Prop(string key) { return PhotonNetwork.player.customProperties[key]; }
	/// <summary>
	/// Looked up on every use, so after a rebuild it returns the new scene's manager.
	/// </summary>
	protected static GameManager Gm { get { return Object.FindObjectOfType<GameManager>(); } }
	protected static void Escape()
	{
		Host.SetAction("Escape", true);
		Host.Step();
		Host.SetAction("Escape", false);
		Host.Step();
	}
	protected static void Build()
	{
		// Building again replaces the scene within the same test, and tests read the scene only
		// after these two steps.
		Host.BuildScene("SinglePlayer", SinglePlayerScene.Build);
		Host.Step(2);
	}
}

public class SinglePlayerTests : SinglePlayerTest
{
	// The main menu's single-player button as the scene wires it (host wiring; nothing in the code calls OfflineMode).
	static void MainMenu()
	{
		var scripts = new GameObject("GameScripts");
		var gm = scripts.AddComponent<GameManager>();
		gm.photonView = scripts.AddComponent<PhotonView>();
		scripts.AddComponent<Fader>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("Single Player").AddComponent<Button>().onClick.AddListener(() => { gm.OfflineMode(true); gm.LoadLevel("SinglePlayer"); });
	}

	[Fact]
	public void TheSinglePlayerMenuSetsUpTheOfflineRoomAndStartsTheChosenLevel()
	{
		// Registering the builder lets the request from the main menu build SinglePlayer; Torrid
		// has no builder, so at the end it is only recorded in Host.UnbuiltScene.
		Host.RegisterScene("SinglePlayer", SinglePlayerScene.Build);
		Host.BuildScene("MainMenu", MainMenu);
		Host.Step();
		Click("Single Player");
		Host.StepSeconds(0.1f);
		Assert.Equal("SinglePlayer", SceneManager.GetActiveScene().name);
		Assert.True(PhotonNetwork.offlineMode);
		Assert.Equal("Offline", PhotonNetwork.room.name);
		Assert.Equal("<color=yellow>场景：</color>" + Gm.ScenarioName(0), Text("Scenario Name"));
		Assert.Equal("<color=yellow>难度：</color>" + Gm.DifficultyName(0), Text("Difficulty Name"));
		Assert.Equal("<color=yellow>Character:</color> " + Gm.CharacterName(0), Text("Character Name"));
		// Before any choice every index is 0 and Level holds the first scenario's name.
		Assert.Equal("Tutorial", Prop("Level"));

		Click("Scenario Choice");
		Click("Torrid");
		Click("Difficulty Choice");
		Click("生化危机");
		Click("Character Choice");
		Click("Stan");
		Assert.Null(GameObject.Find("Scenario Choices"));
		Assert.Equal(8, Prop("scn"));
		Assert.Equal(2, Prop("dif"));
		Assert.Equal(4, Prop("chr"));
		Assert.Equal("Torrid", Prop("Level"));
		// For Torrid, TileLevel holds chasmal while Level keeps the scenario name.
		Assert.Equal("chasmal", Prop("TileLevel"));
		Assert.Equal("<color=yellow>场景：</color>" + Gm.ScenarioName(8), Text("Scenario Name"));
		Assert.Equal(Gm.ScenarioDescription(8), Text("Scenario Description"));
		Assert.Equal(Gm.DifficultyDescription(2), Text("Difficulty Description"));
		Assert.Equal(Gm.CharacterDescription(4, true), Text("Character Description"));
		// Choosing a character also selects that character in the XP menu.
		Assert.Equal(4, Object.FindObjectOfType<SinglePlayer>().selectedXPCharacter);

		Click("Start Game");
		// Start Game first shows the load screen, with the lab image for Torrid and the scenario
		// and difficulty names, and requests the level within a second.
		Assert.Equal("lab", GameObject.Find("Load Screen").GetComponent<Image>().sprite.name);
		Assert.Equal("Loading <color=orange>" + Gm.ScenarioName(8) + "</color>\non <color=orange>" + Gm.DifficultyName(2) + "</color>", Text("Load Text"));
		Host.StepSeconds(1f);
		Assert.Equal("Torrid", Host.UnbuiltScene);
	}

	[Fact]
	public void TheNightmaresSceneForcesEachScenariosCharacter()
	{
		// The saved default character 5 is ignored here: the Nightmares scene starts on scenario
		// 13 with character 3, and picking Care switches to character 2.
		PlayerPrefs.SetInt("defaultCharacter.txt", 5);
		Host.BuildScene("Nightmares", SinglePlayerScene.Build);
		Host.Step();
		Assert.Equal(13, Prop("scn"));
		Assert.Equal(3, Prop("chr"));
		Click("Scenario Choice");
		Click("Care");
		Assert.Equal(2, Prop("chr"));
		Assert.Equal("Care", Prop("Level"));
	}

	[Fact]
	public void CosmeticsAreSavedByNameAndDlcEntriesNeedOwnership()
	{
		PlayerPrefs.SetString("sk.txt", "Rainbow");
		PlayerPrefs.SetString("lp.txt", "Green");
		Build();
		// A saved skin whose DLC is not owned is reset to Default, while the saved laser is kept
		// and its dropdown starts at index 2.
		Assert.Equal("Default", PlayerPrefs.GetString("sk.txt"));
		Assert.Equal("Green", Prop("lp"));
		Click("Customize Choice");
		var skin = GameObject.Find("SkinDropdown").GetComponent<Dropdown>();
		// Without the DLC the skin list has five entries; index 5 only exists after the grant
		// below.
		Assert.Equal(new[] { "Default", "Ice", "Bounce", "Invis", "Hologram" }, skin.options.Select(o => o.text));
		Assert.Equal(2, GameObject.Find("LaserDropdown").GetComponent<Dropdown>().value);
		GameObject.Find("FlashlightDropdown").GetComponent<Dropdown>().value = 2;
		// A flashlight change is saved by name to both PlayerPrefs and the player property, and
		// its description text follows.
		Assert.Equal("Blue", PlayerPrefs.GetString("fl.txt"));
		Assert.Equal("Blue", Prop("fl"));
		Assert.Equal("The color of hope...", Text("Flashlight Selected"));

		SteamApps.GrantDlcForTest(new AppId_t(593500u));
		Build();
		Click("Customize Choice");
		skin = GameObject.Find("SkinDropdown").GetComponent<Dropdown>();
		skin.value = 5;
		Assert.Equal("Rainbow", PlayerPrefs.GetString("sk.txt"));
		Assert.Equal("Rainbow", Prop("sk"));
		Assert.Equal("(DLC) Glow radiantly across the spectrum...", Text("Skin Selected"));
	}

	[Fact]
	public void PauseAndAiTogglesAreSavedAndRestored()
	{
		PlayerPrefs.SetInt("allowPause.txt", 0);
		Build();
		var pause = GameObject.Find("Pause Toggle").GetComponent<Toggle>();
		var ai = GameObject.Find("Friendly AI Toggle").GetComponent<Toggle>();
		Assert.False(pause.isOn);
		Assert.True(ai.isOn);
		pause.isOn = true;
		ai.isOn = false;
		// The Toggle setters fire onValueChanged, so the prefs are written as soon as isOn
		// changes, and the rebuild then shows AI off.
		Assert.Equal(1, PlayerPrefs.GetInt("allowPause.txt"));
		Assert.Equal(0, PlayerPrefs.GetInt("ai.txt"));
		Build();
		Assert.False(GameObject.Find("Friendly AI Toggle").GetComponent<Toggle>().isOn);
	}

	[Fact]
	public void ConsumablesAreRefusedUnlessOwnedOrNone()
	{
		SteamInventory.GrantItemForTest(new SteamItemDef_t(100));
		Build();
		Click("WeaponChoice");
		Click("Handgun");
		Assert.Null(GameObject.Find("Consumable Choices"));
		Assert.Equal("Handgun", Prop("ew"));
		// The handgun was granted above, so it is equipped, stored in ew and shown in the second
		// item image.
		Assert.Equal("handgun", GameObject.Find("Item2Image").GetComponent<Image>().sprite.name);
		Click("AmmoChoice");
		Click("Handgun Bullets");
		Assert.Null(GameObject.Find("Consumable Ammo"));
		// The bullets were not granted, so the panel closes but ea stays unset; None is accepted
		// without any grant.
		Assert.Null(Prop("ea"));
		Click("AmmoChoice");
		Click("None Ammo");
		Assert.Equal("None", Prop("ea"));
	}

	[Fact]
	public void EscapeClosesTheOpenPanelThenGoesToTheMainMenu()
	{
		Build();
		Click("Difficulty Choice");
		// Escape with a panel open closes only that panel; with none open it leaves for MainMenu
		// about a second later.
		Escape();
		Assert.Null(GameObject.Find("Difficulty Choices"));
		Assert.Equal("SinglePlayer", SceneManager.GetActiveScene().name);
		Click("HealingChoice");
		Escape();
		Assert.Null(GameObject.Find("Consumable Choices"));
		Escape();
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", Host.UnbuiltScene);
	}
}

public class XPTests : SinglePlayerTest
{
	// XP as the game adds it: through its own SteamStatsAndAchievements, once the stats have arrived from Steam.
	static void SetXP(Stat stat, int xp) { Object.FindObjectOfType<SteamStatsAndAchievements>().IncrementStat(stat, xp); }
	/// <summary>
	/// Icon reads the child Image's sprite; Tint reads the outer Image, or the child when inner is
	/// set.
	/// </summary>
	static string Icon(string button) { return GameObject.Find(button).transform.Find("Image").GetComponent<Image>().sprite.name; }
	static Color Tint(string button, bool inner = false) { var b = GameObject.Find(button).transform; return (inner ? b.Find("Image") : b).GetComponent<Image>().color; }

	[Fact]
	public void PerksEquippedInTheXPMenuAreSavedAndLoadedBack()
	{
		Build();
		// 4000 XP on the first character; the remaining points asserted later show that this gives
		// 6 perk points.
		SetXP(Stat.XP_LYDIA, 4000);
		Click("Perks");
		Click("PK1");
		Assert.Equal("perk0", Icon("XP Equipped One"));
		Escape();
		Assert.Null(GameObject.Find("XP Choices"));
		// Closing the menu saves the slots: the first holds perk index 0 and the empty slots hold
		// -1.
		Assert.Equal(0, PlayerPrefs.GetInt("l0"));
		Assert.Equal(-1, PlayerPrefs.GetInt("l1"));
		Assert.Equal(-1, PlayerPrefs.GetInt("s0"));

		Build();
		Click("Perks");
		Assert.Equal("perk0", Icon("XP Equipped One"));
		// After the rebuild the equipped perk is loaded back and 4 points remain.
		Assert.Equal("<color=orange>选择能力</color>\n剩余技能点： <color=orange>4</color> ", Text("XP Perks Description Two"));
	}

	[Fact]
	public void TheXPMenuShowsLevelXPToTheNextLevelTraitsAndPerks()
	{
		Build();
		SetXP(Stat.XP_LYDIA, 1200);
		SetXP(Stat.XP_KANE, 31500);
		Click("Perks");
		string d = Text("XP Attributes Description");
		Assert.Equal(Gm.CharacterName(0), Text("XP Attributes Header"));
		// 1200 XP is level 7 with 800 more needed, and the description goes on to a trait section
		// with a red -25% entry.
		Assert.StartsWith("<color=yellow>等级：</color>7\n<color=yellow>经验：</color>1200\n<color=yellow>升级所需经验：</color>800\n\n", d);
		Assert.Contains("<color=green>增益状态</color>", d);
		Assert.Contains("近战伤害: <color=red>-25%</color>", d);
		Assert.Equal("perk0", Icon("PK1"));
		// White marks what this level allows: PK1 and the first equipped slot are white, while PK2
		// and the second slot are not.
		Assert.Equal(Color.white, Tint("PK1", true));
		Assert.Equal("perk3", Icon("PK2"));
		Assert.NotEqual(Color.white, Tint("PK2", true));
		Assert.Equal(Color.white, Tint("XP Equipped One"));
		Assert.NotEqual(Color.white, Tint("XP Equipped Two"));

		// Alendra's row reads the XP_KANE stat: 31500 XP gives level 25 with no XP-to-next line, a
		// perk list starting at perk1, an open fifth slot and 16 points.
		Click("AlendraXP");
		Assert.StartsWith("<color=yellow>等级：</color>25\n<color=yellow>经验：</color>31500\n\n", Text("XP Attributes Description"));
		Assert.Equal("perk1", Icon("PK1"));
		Assert.Equal(Color.white, Tint("XP Equipped Five"));
		Assert.Contains("<color=orange>16</color>", Text("XP Perks Description Two"));
	}

	[Fact]
	public void PerksEquipOnlyWithinLevelPointsAndSlotsAndRemovingOneClosesTheGap()
	{
		Build();
		SetXP(Stat.XP_LYDIA, 4000);
		Click("Perks");
		// Only PK1 and PK2 are equipped, in click order; PK4, PK9 and PK3 are refused and slot
		// three stays empty.
		Click("PK1");
		Click("PK4");
		Click("PK9");
		Click("PK2");
		Click("PK3");
		Assert.Equal("perk0", Icon("XP Equipped One"));
		Assert.Equal("perk3", Icon("XP Equipped Two"));
		Assert.Equal("none", Icon("XP Equipped Three"));
		Assert.Contains("<color=orange>2</color>", Text("XP Perks Description Two"));

		// Removing the first perk moves perk3 up into slot one and returns its points, so 2
		// becomes 4: perk0 costs 2 of the 6 points.
		Click("XP Equipped One");
		Assert.Equal("perk3", Icon("XP Equipped One"));
		Assert.Equal("none", Icon("XP Equipped Two"));
		Assert.Contains("<color=orange>4</color>", Text("XP Perks Description Two"));
	}

	[Fact]
	public void NoraHasNoPerksNorTraitBonusAndNothingThrows()
	{
		// Character 6 has no XP button; the test checks its weapon image, that perk clicks and
		// selection change nothing, and that switching to it logs no exception.
		PlayerPrefs.SetInt("defaultCharacter.txt", 6);
		Build();
		Assert.Equal(6, Prop("chr"));
		Assert.Equal("shotgunB", GameObject.Find("Item1Image").GetComponent<Image>().sprite.name);
		Click("Perks");
		Host.Step();
		Click("PK1");
		Click("XP Equipped One");
		// Selecting PK1 leaves the perk description header empty for this character.
		EventSystem.current.SetSelectedGameObject(GameObject.Find("PK1"));
		string d = Text("XP Attributes Description");
		Assert.DoesNotContain("增益状态", d);
		Assert.DoesNotContain("负面状态", d);
		Assert.Equal("none", Icon("XP Equipped One"));
		Assert.Contains("<color=orange>0</color>", Text("XP Perks Description Two"));
		Assert.Equal("", Text("XP PK Description Header"));
		Escape();
		Click("Character Choice");
		Click("诺拉");
		Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
	}
}
