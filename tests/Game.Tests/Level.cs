/*
 * Builds a level's scene as a set of named objects, then drives the game from its single-player
 * menu or a hosted Photon room into that level. It also offers helpers that place content and that
 * press or read UI. Start and StartOnline register a scene builder with Host that runs Build and
 * then the caller's content, start the game's own loading path, and step at most 200 frames until
 * GameManager reports firstTimeSetupDone. Build registers the character and pickup prefabs before
 * it creates the GameScripts object, camera, spawns, canvas views and controllers. Objects are
 * found again by name, so the names here are what Level.Game and the tests look up.
 */
using System;
using DMM;
using Opsive.ThirdPersonController;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A level scene as the scene would hold it, and the game's own way into a started level.
//
//   GameManager game = Level.Start("Outbreak", difficulty: 1, character: 2, content: () => Level.AddItem(4, 1, Level.InFront));
//     Registers the level's builder (Build, then content), enters the game's offline room (GameManager.OfflineMode(true), as
//     the main menu's single-player button does), and in the SinglePlayer menu (SinglePlayerScene) chooses scenario,
//     difficulty and character and starts (SinglePlayer.StartGame: GameManager.LoadLevel, Fader, SceneManager); it steps
//     until GameManager.firstTimeSetupDone (or until the game leaves for a scene without a builder). Level.Player is
//     then the spawned local Player; Level.InFront is a point its Interact reaches (it faces +z from the first Spawn).
//     The game reaches a level only past the title's Steam check, so Start signs the Steam stand-in in (as a test does); the
//     menu holds the "SteamStatsAndAchievements" object that stays loaded into the level.
//   Host.RegisterScene(name, Level.Build) / Host.BuildScene(name, Level.Build): the level's objects only (add content after it).
//   Level.AddItem / AddNote / AddLock / AddDoor / AddInterest / AddEnemy: scene objects, inside a content action or later.
//   Level.Click(name): a click on the named button (its onClick); Level.Press(action): a Rewired action pressed for a frame;
//   Level.Text(name): the text of the named Text.
public static class Level
{
	// The level scenes in scenario order: scenario n is build index 24 + n (ProjectSettings/Scenes.txt).
	public static readonly string[] Scenes = { "Tutorial", "Outbreak", "Chasmal", "Miasma", "Enkindle", "Lab", "Lyceum", "Sunken", "Torrid",
		"Inferno", "Depths", "Garage", "Triage", "Captive", "Care", "Clear", "Prison1", "Prison2", "Prison3" };
	/// <summary>
	/// Character prefab names. Each is built by Character and registered in RegisterPrefabs.
	/// </summary>
	static readonly string[] Characters = { "Alendra3D", "Mason3D", "Quies3D", "Ethan3D", "Stan3D", "Kass3D" };
	// Spawn 0 is at the origin; the character stands there facing +z.
	public static readonly Vector3 InFront = new Vector3(0f, 1f, 0.3f);

	/// <summary>
	/// Looked up fresh on every use, so it follows whichever scene is loaded. It needs an object
	/// named GameScripts, otherwise GetComponent is called on null and throws.
	/// </summary>
	public static GameManager Game { get { return GameObject.Find("GameScripts").GetComponent<GameManager>(); } }
	/// <summary>
	/// Read through Game, so it has the same need for a GameScripts object.
	/// </summary>
	public static Player Player { get { return Game.curPlayer; } }

	public static GameManager Start(string scene = "Outbreak", int difficulty = 0, int character = 0, Action content = null)
	{
		SteamManager.SetInitializedForTest(true);
		// Content runs after Build inside the same builder, so it places its objects among the
		// level's own when the scene loads.
		Host.RegisterScene(scene, () => { Build(); if (content != null) content(); });
		Host.BuildScene("SinglePlayer", SinglePlayerScene.Build);
		// Game here is the menu scene's GameScripts. Offline mode is set before the first step.
		Game.OfflineMode(true);
		Host.Step();
		SinglePlayer menu = UnityEngine.Object.FindObjectOfType<SinglePlayer>();
		// The scenario number is the scene's index in Scenes; for example, Outbreak is 1. A name
		// that is not in Scenes gives -1.
		menu.InitiateScenarioChange(Array.IndexOf(Scenes, scene));
		menu.InitiateDifficultyChange(difficulty);
		menu.InitiateCharacterChange(character);
		menu.StartGame();
		// The loop stops after 200 frames, when Host reports a scene it has no builder for, or
		// when Started is true. One more frame follows the loop.
		for (int i = 0; i < 200 && Host.UnbuiltScene == null && !Started(scene); i++) Host.Step();
		Host.Step();
		GameObject scripts = GameObject.Find("GameScripts");
		// Null when the game ended up in a scene without GameScripts.
		return scripts != null ? scripts.GetComponent<GameManager>() : null;
	}

	// A hosted online round: the lobby's room (its master is the local player) sets the match and loads Outbreak.
	public static GameManager StartOnline(int character = 0, Action content = null, int spawn = 0)
	{
		// The online round's scene is Outbreak, and its builder runs Build and then the content,
		// as in Start.
		SteamManager.SetInitializedForTest(true);
		Host.RegisterScene("Outbreak", () => { Level.Build(); if (content != null) content(); });
		// The lobby scene holds only GameScripts with a PhotonView and Fader, an EventSystem, and
		// the Steam stats object.
		Host.BuildScene("GameSetup", () =>
		{
			var scripts = new GameObject("GameScripts");
			scripts.AddComponent<GameManager>().photonView = scripts.AddComponent<PhotonView>();
			scripts.AddComponent<Fader>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			new GameObject("SteamStatsAndAchievements").AddComponent<SteamStatsAndAchievements>();
		});
		// A voice prefab with its Photon voice parts, registered under its name so that a spawn of
		// PhotonVoicePrefab finds it.
		GameObject voice = Host.NewPrefab("PhotonVoicePrefab");
		voice.AddComponent<PhotonView>();
		voice.AddComponent<AudioSource>();
		voice.AddComponent<PhotonVoiceRecorder>();
		voice.AddComponent<PhotonVoiceSpeaker>();
		voice.AddComponent<SpeakerStateFromCache>();
		Host.RegisterPrefab("PhotonVoicePrefab", voice);
		// A step follows the connect and another follows the room creation, before any room
		// properties are written.
		PhotonNetwork.ConnectToBestCloudServer("1");
		Host.Step();
		PhotonNetwork.CreateRoom("Room");
		Host.Step();
		string level, tile;
		// Scenario 1 yields the level and tile level names that the room properties carry.
		Level.Game.GetLevelAndTileLevel(1, out level, out tile);
		// Fixes scenario 1 and difficulty 0. The spawn key joins the player's ID and "SP", e.g.
		// "1SP" for ID 1, and holds the requested spawn index.
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "scn", 1 }, { "Level", level }, { "TileLevel", tile }, { "dif", 0 },
			{ PhotonNetwork.player.ID + "SP", spawn }, { "bg", 1 } });
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "chr", character } });
		// Loads through GameManager, then steps until Outbreak is the active scene and setup is
		// done, at most 200 frames.
		Level.Game.LoadLevel("Outbreak");
		for (int i = 0; i < 200 && !(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Outbreak" && Level.Game.firstTimeSetupDone); i++) Host.Step();
		Host.Step();
		return Level.Game;
	}

	/// <summary>
	/// True only when the active scene has the given name and its GameScripts has finished
	/// first-time setup. A missing GameScripts counts as not started.
	/// </summary>
	static bool Started(string scene)
	{
		GameObject scripts = GameObject.Find("GameScripts");
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene && scripts != null && scripts.GetComponent<GameManager>().firstTimeSetupDone;
	}

	public static void Build()
	{
		// Prefabs are registered before any of the scene's objects are created.
		RegisterPrefabs();
		new GameObject("DMMap").AddComponent<DMMap>();
		var scripts = new GameObject("GameScripts");
		// The photonView field is set by hand to the PhotonView added beside it.
		scripts.AddComponent<GameManager>().photonView = scripts.AddComponent<PhotonView>();
		scripts.AddComponent<Fader>();
		scripts.AddComponent<OB3DXPSystem>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		// Camera Location, 8 up and 6 behind the origin, is the point the fixed camera is given.
		var location = new GameObject("Camera Location");
		location.transform.position = new Vector3(0f, 8f, -6f);
		var camera = new GameObject("OB3DFixedCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<OB3DFixedCamera>().locationObj = location;
		// Two Spawn-tagged points, at x = 0 and x = 4. The first is the origin that InFront is
		// measured from.
		for (int i = 0; i < 2; i++)
		{
			var spawn = new GameObject("Spawn " + i);
			spawn.tag = "Spawn";
			spawn.transform.position = new Vector3(4f * i, 0f, 0f);
		}

		// The views below are children of one Canvas, while each controller further down is a root
		// object of its own.
		Transform canvas = new GameObject("Canvas").transform;
		Hud(canvas);
		InventoryView(canvas);
		NoteView(canvas);
		LockView(canvas);
		LobbyView(canvas);
		OptionsView(canvas);
		Obj("ControlMapper", Obj("ControlsView", canvas).transform).AddComponent<Rewired.UI.ControlMapper.ControlMapper>();
		Button("Exit GameOver", Obj("GameOverView", canvas).transform);
		VictoryView(canvas);
		Obj("Event Log", canvas);
		Obj("Chat Input", canvas).AddComponent<InputField>();
		Text("Event List Text", canvas);
		Obj("Scrollbar Vertical", canvas).AddComponent<Scrollbar>();
		Obj("Map Fader", canvas).AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		// Inspection Text is a child of the InspectionController object, not of the canvas.
		Text("Inspection Text", Controller<InspectionController>("InspectionController").transform);

		// The inventory's audio source lives on a separate InventoryAudio object.
		Controller<InventoryController>("InventoryController").audioSource = Controller<AudioSource>("InventoryAudio");
		Controller<NoteController>("NoteController");
		Controller<LockController>("LockController").gameObject.AddComponent<AudioSource>();
		Controller<IngameOptionsController>("IngameOptionsController");
		Controller<OptionsController>("OptionsController");
		Controller<ControlsController>("ControlsController");
		Controller<GameOverController>("GameOverController");
		Controller<VictoryController>("VictoryController").gameObject.AddComponent<AudioSource>();
		ChatboxController chatbox = Controller<ChatboxController>("ChatboxController");
		// The chatbox gets its own PhotonView, assigned by hand like the GameManager's.
		chatbox.photonView = chatbox.gameObject.AddComponent<PhotonView>();
		Controller<MapController>("MapController");
	}

	static void Hud(Transform canvas)
	{
		Text("Map Location", canvas);
		// The three alert and location texts each get a UITextFader, which HudEffectTests drives
		// by name.
		foreach (string name in new[] { "PlayerMiddleAlertText", "PlayerMiddleAlertTextTiny", "PlayerLocationEnterText" })
			Text(name, canvas).gameObject.AddComponent<UITextFader>();
		Text("PlayerObjectiveText", canvas);
		Text("PlayerLocationText", canvas);
		Text("PlayerHordeText", canvas);
		Obj("ProgressBarLabelInside", Obj("BlockadeBar", canvas).transform).AddComponent<ProgressBar.ProgressBarBehaviour>();
		// PlayerToxicText carries the fade-out that the earned-XP message uses.
		Text("PlayerToxicText", canvas).gameObject.AddComponent<OB3DUpdateTextAndFadeOut>();
		Text("Finish Loading Text", canvas);
	}

	static void InventoryView(Transform canvas)
	{
		Transform view = Obj("InventoryView", canvas).transform;
		Transform choice = Obj("Choice Background", view).transform;
		Text("Choice Text", choice);
		Button("Yes Choice", choice);
		Button("No Choice", choice);
		Button("Exit", view);
		// Eight slots, each holding a button, crosshair, name, count and image named by slot
		// number, e.g. Slot3Button and Slot3Count.
		for (int i = 1; i <= 8; i++)
		{
			Transform slot = Obj("Slot" + i, view).AddComponent<Image>().transform;
			Button("Slot" + i + "Button", slot);
			Obj("Slot" + i + "Crosshair", slot).AddComponent<Image>();
			Text("Slot" + i + "Name", slot);
			Text("Slot" + i + "Count", slot);
			Obj("Slot" + i + "Image", slot).AddComponent<Image>();
		}
		foreach (string name in new[] { "Equip Weapon", "Use", "Discard", "Combine" }) Button(name, view);
		foreach (string name in new[] { "VitalSigns", "CharLogo", "CharLogoBig", "EquipImage", "Selected Image" }) Obj(name, view).AddComponent<Image>();
		foreach (string name in new[] { "HealthText", "EquipText", "PlayerNameText", "Selected Description" }) Text(name, view);
	}

	static void NoteView(Transform canvas)
	{
		Transform view = Obj("NoteView", canvas).transform;
		Text("Note Content", view);
		Text("Previous Page Text", Button("Previous Page", view).transform);
		Text("Next Page Text", Button("Next Page", view).transform);
		Button("Exit Note", view);
	}

	static void LockView(Transform canvas)
	{
		Transform view = Obj("LockView", canvas).transform;
		Button("Backspace", view);
		Button("Exit Lock", view);
		Text("Lock Header", view);
		// Digit buttons are named 1 Digit to 9 Digit.
		for (int i = 1; i <= 9; i++) Button(i + " Digit", view);
	}

	static void LobbyView(Transform canvas)
	{
		Transform view = Obj("LobbyView", canvas).transform;
		Button("Exit Lobby", view);
		Button("Cancel Lobby", view);
		Button("ReturnToMultiplayerLobby", view);
		Text("Game Information Text", view);
		// All four player rows reuse the same child names, so only the row object's name,
		// Player1Background to Player4Background, tells them apart.
		for (int p = 1; p <= 4; p++)
		{
			Transform row = Obj("Player" + p + "Background", view).transform;
			Text("PlayerNameText", row);
			Text("Text", Button("PKick", row).transform);
			Text("Text", Button("PMute", row).transform);
			Transform health = Obj("Player Health Background", row).transform;
			Obj("PVitalSigns", health).AddComponent<Image>();
			Obj("PVitalSignsDead", health).AddComponent<Image>();
			Text("PHealthText", health);
			// Each row has eight PSlot entries laid out like the inventory's slots.
			for (int i = 1; i <= 8; i++)
			{
				Transform slot = Obj("PSlot" + i, row).AddComponent<Image>().transform;
				Text("PSlot" + i + "Name", slot);
				Text("PSlot" + i + "Count", slot);
				Obj("PSlot" + i + "Image", slot).AddComponent<Image>();
			}
		}
	}

	static void OptionsView(Transform canvas)
	{
		Transform view = Obj("OptionsView", canvas).transform;
		foreach (string name in new[] { "Back to Main", "Back to Defaults", "ApplyVideoButton", "ApplyAudioButton", "ApplyUserButton", "Controls" }) Button(name, view);
		foreach (string name in new[] { "BrightnessSlider", "VoiceSlider", "VolumeSlider", "TurnSlider" }) Obj(name, view).AddComponent<Slider>();
		foreach (string name in new[] { "Vibration Toggle", "FullscreenToggle", "VSyncToggle", "AmbientAudioToggle" }) Obj(name, view).AddComponent<Toggle>();
		foreach (string name in new[] { "ControlsDropdown", "ResolutionDropdown", "QualityDropdown" }) Obj(name, view).AddComponent<Dropdown>();
	}

	static void VictoryView(Transform canvas)
	{
		Transform view = Obj("VictoryView", canvas).transform;
		Obj("Victory Image", view).AddComponent<Image>();
		Text("Scenario and Difficulty Display", view);
		foreach (string name in new[] { "A Button", "Y Button", "Left Bumper Button", "Right Bumper Button", "Back Button", "Victory Play Timer" }) Obj(name, view);
		foreach (string name in new[] { "Exit Victory", "Score Toggle", "Next Player", "Prev Player", "Continue Next" }) Button(name, view);
		// The victory score list is a Table from the LORMETRO widgets, like the lobby's room
		// table.
		Obj("Scores ListView2", view).AddComponent<LORMETRO.Widgets.Table.Table>();
		Obj("Main Victory FadeOut", canvas).AddComponent<Image>();
		Obj("Victory Options Gradient", canvas).AddComponent<Image>();
		Obj("Victory Controls Gradient", canvas).AddComponent<Image>();
	}

	// The characters PhotonNetwork.Instantiate spawns, and the pickups the game spawns by ItemToPrefab name.
	static void RegisterPrefabs()
	{
		foreach (string name in Characters) Host.RegisterPrefab(name, Character(name));
		// A GameManager on a separate Names prefab is used only to call ItemToPrefab for ids 1 to
		// 38.
		GameManager names = Host.NewPrefab("Names").AddComponent<GameManager>();
		for (int id = 1; id <= 38; id++)
		{
			string prefab = names.ItemToPrefab(id);
			// Ids that map to an empty name get no prefab. Every other id gets a pickup of count
			// 1, registered under its mapped name.
			if (prefab == string.Empty) continue;
			GameObject pickup = Host.NewPrefab(prefab);
			Pickup(pickup, id, 1);
			Host.RegisterPrefab(prefab, pickup);
		}
	}

	static GameObject Character(string name)
	{
		GameObject go = Host.NewPrefab(name);
		go.tag = "Player";
		// The body box is 1.8 high and centred at 0.9, so it runs from the feet at y 0 up to 1.8.
		go.layer = LayerMask.NameToLayer("Players");
		go.AddComponent<PhotonView>();
		var body = go.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 0.9f, 0f);
		body.size = new Vector3(0.5f, 1.8f, 0.5f);
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<CharacterHealth>();
		var inventory = go.AddComponent<Opsive.ThirdPersonController.Inventory>();
		// Eleven item types, Item 0 to Item 10, each with a gun whose fire point sits 1.3 up and
		// 0.5 forward.
		for (int i = 0; i <= 10; i++)
		{
			var type = new ItemType();
			type.name = "Item " + i;
			inventory.itemTypes.Add(type);
			GameObject gun = Obj("Gun " + i, go.transform);
			var weapon = gun.AddComponent<ShootableWeapon>();
			weapon.itemType = type;
			weapon.firePoint = Obj("Fire Point", gun.transform).transform;
			weapon.firePoint.localPosition = new Vector3(0f, 1.3f, 0.5f);
		}
		// Four trigger boxes, named for the point-blank and long-range shots.
		foreach (string shot in new[] { "PointBlankShot", "PointBlankShotUp", "PointBlankShotDown", "LongRangeShot" })
		{
			var box = Obj(shot, go.transform).AddComponent<BoxCollider>();
			box.isTrigger = true;
		}
		go.AddComponent<RigidbodyCharacterController>();
		go.AddComponent<Player>();
		return go;
	}

	// ---- content ----

	static GameObject Thing(string name, string tag, string layer, Vector3 position)
	{
		// The base for content objects: the given tag, layer and position, plus a PhotonView and a
		// 0.5 box collider.
		var go = new GameObject(name);
		go.tag = tag;
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = position;
		go.AddComponent<PhotonView>();
		go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		return go;
	}

	/// <summary>
	/// Turns an object into a pickup. PhotonView and BoxCollider are added only when missing, so it
	/// serves both Thing objects, which already have them, and bare prefabs from RegisterPrefabs.
	/// The int name is the item id given to InventoryItem.
	/// </summary>
	static Item Pickup(GameObject go, int name, int count)
	{
		go.tag = "Item";
		go.layer = LayerMask.NameToLayer("Objects");
		if (go.GetComponent<PhotonView>() == null) go.AddComponent<PhotonView>();
		if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		go.AddComponent<DMMapIcon>();
		var item = go.AddComponent<Item>();
		item.item = new InventoryItem(name, count);
		return item;
	}

	/// <summary>
	/// The placed pickup is named "Item " plus its id, e.g. Item 4.
	/// </summary>
	public static Item AddItem(int name, int count, Vector3 position, int difficulty = 99)
	{
		Item item = Pickup(Thing("Item " + name, "Item", "Objects", position), name, count);
		item.difficulty = difficulty;
		return item;
	}

	/// <summary>
	/// Each argument after the position becomes one page of the note.
	/// </summary>
	public static Note AddNote(Vector3 position, params string[] pages)
	{
		var note = Thing("Note", "Note", "Interactable", position).AddComponent<Note>();
		note.content = pages;
		return note;
	}

	public static Lock AddLock(string keycode, Vector3 position, int difficulty = 99)
	{
		var locked = Thing("Lock", "Lock", "Interactable", position).AddComponent<Lock>();
		locked.keycode = keycode;
		locked.difficulty = difficulty;
		return locked;
	}

	// A door (its DoorScript) with its lock (Door) in front of it, the lock needing the given item ids.
	public static Door AddDoor(Vector3 position, params int[] unlockReqs)
	{
		// The Door object keeps its world position when it is parented, so the frame and the lock
		// stand at the same point.
		var frame = new GameObject("Door Frame");
		frame.transform.position = position;
		frame.AddComponent<PhotonView>();
		frame.AddComponent<AudioSource>();
		frame.AddComponent<DoorScript>();
		GameObject go = Thing("Door", "Door", "Door", position);
		go.transform.SetParent(frame.transform, true);
		var door = go.AddComponent<Door>();
		door.unlockReqs = unlockReqs;
		door.interactText = "<SHOWREQS>";
		return door;
	}

	public static Interest AddInterest(string text, Vector3 position)
	{
		var interest = Thing("Interest", "Interest", "Interactable", position).AddComponent<Interest>();
		interest.interestText = text;
		return interest;
	}

	/// <summary>
	/// The zombie's photonView is assigned by hand to the PhotonView on the same object.
	/// </summary>
	public static Zombie AddEnemy(Vector3 position, int difficulty = 99)
	{
		var go = new GameObject("Zombie");
		go.tag = "Zombie";
		go.layer = LayerMask.NameToLayer("Enemies");
		go.transform.position = position;
		var view = go.AddComponent<PhotonView>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<Animator>();
		go.AddComponent<CharacterHealth>();
		go.AddComponent<BehaviorDesigner.Runtime.BehaviorTree>();
		var zombie = go.AddComponent<Zombie>();
		zombie.photonView = view;
		zombie.difficulty = difficulty;
		return zombie;
	}

	// ---- helpers ----

	// A click reaches the button only while it is shown, enabled and interactable.
	public static void Click(string button)
	{
		// A missing object or a missing Button makes the click do nothing.
		GameObject go = GameObject.Find(button);
		Button b = go != null ? go.GetComponent<Button>() : null;
		if (b != null && b.enabled && b.interactable) b.onClick.Invoke();
	}

	/// <summary>
	/// Throws when no active object has that name or when the object has no Text.
	/// </summary>
	public static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	// A Rewired action pressed for one frame, then released.
	public static void Press(string action)
	{
		Host.SetAction(action, true);
		Host.Step();
		Host.SetAction(action, false);
		Host.Step();
	}

	/// <summary>
	/// Each controller is a new root object named for it.
	/// </summary>
	static T Controller<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	/// <summary>
	/// Parents without keeping the world position, so the child sits at its parent's origin.
	/// </summary>
	static GameObject Obj(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	static Text Text(string name, Transform parent) { return Obj(name, parent).AddComponent<Text>(); }

	/// <summary>
	/// Each button gets an Image beside it.
	/// </summary>
	static Button Button(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}
}
