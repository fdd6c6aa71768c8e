/*
 * Builds the GameSetup lobby in code. It creates a GameScripts object with GameManager, the perk
 * system and a fader, plus an event system, background audio, a voice prefab registered with Host,
 * a NetworkManager with setting sprites, and a Canvas tree of named UI objects. Obj makes each
 * RectTransform object, Add attaches one component, and Btn adds a button with its image and
 * label. Choices, Consumables and Filter build groups of these, whose callbacks forward to
 * NetworkManager or GameManager.
 */
using System.Collections.Generic;
using System.Linq;
using LORMETRO.Widgets.Table;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The multiplayer lobby, "GameSetup", as the scene holds it: the objects NetworkManager looks up in Start, with
// its buttons, fields, toggle and dropdowns wired to the methods they call. Choice buttons are in index order.
public static class GameSetupScene
{
	/// <summary>
	/// Order matters: a choice button passes its index to InitiateScenarioChange, and the map
	/// filter labels indices 0 to 18 through gm.ScenarioName.
	/// </summary>
	public static readonly string[] Scenarios = { "Tutorial", "Outbreak", "Chasmal", "Miasma", "Enkindle", "Lab", "Lyceum", "Sunken", "Torrid", "Inferno", "Depths", "Garage", "Triage", "Captive", "Care", "Clear", "Prison1", "Prison2", "Prison3" };
	/// <summary>
	/// These indices also reach InitiateDifficultyChange and label the difficulty filter.
	/// </summary>
	public static readonly string[] Difficulties = { "普通", "困难", "生化危机", "梦魇" };
	/// <summary>
	/// Of the seven characters, only the first six get XP buttons.
	/// </summary>
	public static readonly string[] Characters = { "Mason", "Alendra", "Ethan", "Quies", "Stan", "Kass", "诺拉" };
	/// <summary>
	/// These names become the button object names in the consumable panels, and each button passes
	/// its own name to the equip call.
	/// </summary>
	static readonly string[] Weapons = { "Handgun", "Handgun B", "Handgun C", "Handgun D", "Magnum", "Shotgun A", "Shotgun B", "Assault Rifle A", "Assault Rifle B", "Knife", "Axe", "Pick", "Grenade Launcher A", "Grenade Launcher B" };
	static readonly string[] Ammo = { "Handgun Bullets", "Shotgun Shells", "Assault Rifle Rounds", "Magnum Rounds", "Grenade Rounds" };
	static readonly string[] Healing = { "Green Salve", "Red Salve", "Blue Salve", "Purple Salve", "Gold Salve", "First Aid Spray" };
	/// <summary>
	/// These are the suffixes of the five XP Equipped icon buttons.
	/// </summary>
	static readonly string[] Equipped = { "One", "Two", "Three", "Four", "Five" };

	/// <summary>
	/// Every object gets a RectTransform; a null parent leaves it at the scene root, and SetParent
	/// with false keeps the local layout rather than the world position.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static T Add<T>(string name, GameObject parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	// A button with its background image and a child label (or a child "Image" icon).
	static Button Btn(string name, GameObject parent, UnityAction click, bool icon = false)
	{
		var b = Add<Button>(name, parent);
		b.gameObject.AddComponent<Image>();
		// Icon buttons get a child Image named Image; the others get a Text named Text.
		if (icon) Add<Image>("Image", b.gameObject);
		else Add<Text>("Text", b.gameObject);
		// A null click leaves the button unwired, as the XP menu buttons are.
		if (click != null) b.onClick.AddListener(click);
		return b;
	}

	static void Choices(GameObject panel, string[] names, UnityAction<int> choose, UnityAction close)
	{
		for (int i = 0; i < names.Length; i++)
		{
			// Copying i gives each lambda its own index; capturing the loop variable would hand
			// every button names.Length.
			int n = i;
			// A choice applies the change, then closes its menu.
			Btn(names[i], panel, () => { choose(n); close(); });
		}
	}

	static void Consumables(GameObject panel, string[] names, string kind, UnityAction<string> equip, UnityAction exit)
	{
		// Besides one button per name, each panel gets a None button passing "None" and an Exit
		// button, for example "None Weapon" and "Exit Weapon".
		foreach (string n in names) Btn(n, panel, () => equip(n));
		Btn("None " + kind, panel, () => equip("None"));
		Btn("Exit " + kind, panel, exit);
	}

	static Dropdown Filter(string name, GameObject parent, IEnumerable<string> options, UnityAction<int> changed)
	{
		var d = Add<Dropdown>(name, parent);
		// The 任意 option sits at index 0, so option k+1 is options[k].
		d.AddOptions(new[] { "任意" }.Concat(options).Select(o => new Dropdown.OptionData(o)).ToList());
		d.onValueChanged.AddListener(changed);
		return d;
	}

	public static void Build()
	{
		var scripts = new GameObject("GameScripts");
		var gm = scripts.AddComponent<GameManager>();
		gm.photonView = scripts.AddComponent<PhotonView>();
		scripts.AddComponent<OB3DXPSystem>().perkSprites = new Sprite[31];
		scripts.AddComponent<Fader>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		var music = new GameObject("BackgroundAudio");
		music.tag = "Audio";
		music.AddComponent<AudioSource>();

		// The voice prefab carries a PhotonView, an audio source, a recorder and a speaker, and is
		// registered with Host under the name it was created with.
		var voice = Host.NewPrefab("PhotonVoicePrefab");
		voice.AddComponent<PhotonView>();
		voice.AddComponent<AudioSource>();
		voice.AddComponent<PhotonVoiceRecorder>();
		voice.AddComponent<PhotonVoiceSpeaker>();
		Host.RegisterPrefab("PhotonVoicePrefab", voice);

		var netObj = new GameObject("NetworkManager");
		var nm = netObj.AddComponent<NetworkManager>();
		nm.photonView = netObj.AddComponent<PhotonView>();
		nm.officeImage = new Sprite("office");
		nm.forestImage = new Sprite("forest");
		nm.asylumImage = new Sprite("asylum");
		nm.labImage = new Sprite("lab");
		nm.cityImage = new Sprite("city");
		nm.prisonImage = new Sprite("prison");

		var ui = Obj("Canvas", null);
		// Load Spinner is a child of Load Screen.
		Add<Image>("Load Spinner", Add<Image>("Load Screen", ui).gameObject);
		Add<Text>("Load Text", ui);

		var fader = Obj("ConnectingFader", ui);
		Add<Image>("Connecting Loading", fader);
		// Connecting Cancel and Back to Main share this: disconnect first, then load MainMenu.
		UnityAction toMainMenu = () => { nm.DisconnectFromPhoton(); gm.LoadLevel("MainMenu"); };
		Btn("Connecting Cancel", fader, toMainMenu);

		// The browser.
		Obj("Create Background", ui);
		Obj("Join Background", ui);
		Add<Text>("Server Browser Text", ui);
		Add<Text>("Games Not Found Text", ui);
		Add<Text>("Server To Join Name", ui);
		Add<Text>("Server Players Number Text", ui);
		// The button is kept so the room table's onOK can point at it.
		var autoJoin = Btn("Auto Join", ui, nm.AutoJoinRoom);
		Btn("Refresh Browser", ui, nm.UpdateRoomsListBrowserWindow);
		Btn("Back to Main", ui, toMainMenu);
		Btn("Create Server", ui, () => nm.StartServer(false));
		Btn("Create Private", ui, () => nm.StartServer(true));
		Btn("Join Server", ui, nm.JoinServerButton);
		Btn("Join By Server Name", ui, nm.JoinServer);
		// Server name edits reach ServerNameEntered with their text, while Join Server Name edits
		// drop it and only call JoinServerNameEntered.
		Add<InputField>("服务器名", ui).onEndEdit.AddListener(nm.ServerNameEntered);
		Add<InputField>("Join Server Name", ui).onEndEdit.AddListener(s => nm.JoinServerNameEntered());
		var browser = Obj("ListView2", ui);
		browser.AddComponent<Table>();
		var navigate = browser.AddComponent<TableNavigate>();
		navigate.changeSelectionColorOnUnFocus = true;
		navigate.onOK = autoJoin.gameObject;
		var filters = Obj("Filter Background", ui);
		// Filters ignore the picked index and just rebuild the room list, so all three share one
		// handler.
		UnityAction<int> refilter = v => nm.UpdateRoomsListBrowserWindow();
		Filter("FilterMapDropdown", filters, Enumerable.Range(0, Scenarios.Length).Select(gm.ScenarioName), refilter);
		Filter("FilterDifficultyDropdown", filters, Difficulties, refilter);
		// The player filter offers 任意, then 1 to 4.
		Filter("FilterPlayerDropdown", filters, new[] { "1", "2", "3", "4" }, refilter);
		Obj("Viewport", ui);

		// The room.
		Btn("开始游戏", ui, nm.InitiateStartGame);
		Btn("离开游戏", ui, nm.LeaveRoom);
		Btn("踢出玩家", ui, nm.KickPlayer);
		Btn("静音玩家", ui, nm.MutePlayer);
		Obj("PlayerListview2", ui).AddComponent<Table>();
		Obj("Options Background", ui);
		Obj("Player Options Background", ui);
		Obj("Room Options Background", ui);
		// Toggling visibility passes the new value to InitiatePrivateChange.
		Add<Toggle>("VisibleToggle", ui).onValueChanged.AddListener(nm.InitiatePrivateChange);
		Add<Text>("DuplicateCharWarning", ui);
		// Each part gets one panel, for example Scenario Background holding Scenario Name and
		// Scenario Description.
		foreach (string part in new[] { "Scenario", "Character", "Difficulty" })
		{
			var background = Obj(part + " Background", ui);
			Add<Text>(part + " Name", background);
			Add<Text>(part + " Description", background);
		}
		Btn("Scenario Choice", ui, nm.OpenScenarioMenu);
		Btn("Difficulty Choice", ui, nm.OpenDifficultyMenu);
		Btn("Character Choice", ui, nm.OpenCharacterMenu);
		Btn("Customize Choice", ui, nm.OpenCosmeticMenu);
		// Each panel holds one button per name, named after it, so the scene's choice buttons
		// follow the array order.
		Choices(Obj("Scenario Choices", ui), Scenarios, nm.InitiateScenarioChange, nm.CloseScenarioMenu);
		Choices(Obj("Difficulty Choices", ui), Difficulties, nm.InitiateDifficultyChange, nm.CloseDifficultyMenu);
		Choices(Obj("Character Choices", ui), Characters, nm.InitiatePlayerChange, nm.CloseCharacterMenu);

		var cosmetics = Obj("Cosmetic Choices", ui);
		// The cosmetic dropdowns start without options and pass the chosen index to their Initiate
		// call.
		Add<Dropdown>("FlashlightDropdown", cosmetics).onValueChanged.AddListener(nm.InitiateFlashlightChange);
		Add<Dropdown>("LaserDropdown", cosmetics).onValueChanged.AddListener(nm.InitiateLaserChange);
		Add<Dropdown>("SkinDropdown", cosmetics).onValueChanged.AddListener(nm.InitiateSkinChange);
		foreach (string part in new[] { "Flashlight", "Laser", "Skin" }) Add<Text>(part + " Selected", cosmetics);

		// The XP menu: NetworkManager wires its character, slot and perk buttons itself.
		var xp = Obj("XP Choices", ui);
		// This makes buttons such as MasonXP; Take(6) leaves out 诺拉.
		foreach (string c in Characters.Take(6)) Btn(c + "XP", xp, null);
		foreach (string e in Equipped) Btn("XP Equipped " + e, xp, null, true);
		// These are the icon buttons PK1 to PK15.
		for (int i = 1; i <= 15; i++) Btn("PK" + i, xp, null, true);
		foreach (string t in new[] { "XP Attributes Header", "XP Attributes Description", "XP PK Description Header", "XP PK Description Actual", "XP Perks Description Two" }) Add<Text>(t, xp);

		// The starting inventory.
		var inventory = Obj("Player Inventory", ui);
		// Item1Image to Item4Image show the starting inventory.
		for (int i = 1; i <= 4; i++) Add<Image>("Item" + i + "Image", inventory);
		Btn("WeaponChoice", ui, nm.OpenWeaponChoice);
		Btn("AmmoChoice", ui, nm.OpenAmmoChoice);
		Btn("HealingChoice", ui, nm.OpenHealingChoice);
		var consumables = Obj("Consumable Choices", ui);
		// These are three panels, each forwarding to its matching SetEquip and
		// CloseInventorySelect calls.
		Consumables(Obj("Consumable Weapon", consumables), Weapons, "Weapon", nm.SetEquipWeapon, nm.CloseInventorySelectWeapon);
		Consumables(Obj("ConsumableAmmo", consumables), Ammo, "Ammo", nm.SetEquipAmmo, nm.CloseInventorySelectAmmo);
		Consumables(Obj("ConsumableHealing", consumables), Healing, "Healing", nm.SetEquipHealing, nm.CloseInventorySelectHealing);

		// The event log and chat.
		var log = Obj("Event Log", ui);
		Add<Text>("Event List Text", log);
		Add<Scrollbar>("Scrollbar Vertical", log);
		// Chat text goes to MessageEntered when editing ends.
		Add<InputField>("Chat Input", ui).onEndEdit.AddListener(nm.MessageEntered);
	}
}
