/*
 * Drives the GameSetup scene through its buttons, input fields and event system, then checks the
 * event log, the room and player properties, and which objects are active. The static helpers look
 * objects up by name on every call, so each call sees the scene as it is at that moment. Active
 * counts only what GameObject.Find returns, which is active objects, while Hidden also reaches
 * inactive children under Canvas. Lobby builds the scene and steps until the lobby is joined. Room
 * builds on Lobby by creating a room, so room tests start with the local player as the only player
 * and the host.
 */
using System.Linq;
using LORMETRO.Widgets.Table;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The multiplayer lobby (NetworkManager in "GameSetup") on the local Photon client: no server, no other players.
public class LobbyTests : WorldTest
{
	public LobbyTests() { PhotonNetwork.player.name = "Tester"; }

	/// <summary>
	/// Returns null for an inactive object, so callers that need a hidden part use Hidden instead.
	/// </summary>
	static GameObject Find(string name) { return GameObject.Find(name); }
	static void Click(string button) { Find(button).GetComponent<Button>().onClick.Invoke(); }
	/// <summary>
	/// Assigning text raises only onValueChanged, so onEndEdit is fired by hand; handlers wired to
	/// end-of-edit run only through this second call.
	/// </summary>
	static void Enter(string field, string text)
	{
		var input = Find(field).GetComponent<InputField>();
		input.text = text;
		input.onEndEdit.Invoke(text);
	}
	static string TextOf(string name) { return Find(name).GetComponent<Text>().text; }
	/// <summary>
	/// New lines are put in front, so a StartsWith check reads the most recent message logged.
	/// </summary>
	static string EventLog { get { return TextOf("Event List Text"); } }
	static bool Active(string name) { return Find(name) != null; }
	static object RoomProperty(string key) { return PhotonNetwork.room.customProperties[key]; }
	static object PlayerProperty(string key) { return PhotonNetwork.player.customProperties[key]; }
	static Table Players { get { return Find("PlayerListview2").GetComponent<Table>(); } }
	/// <summary>
	/// transform.Find, unlike GameObject.Find, also reaches inactive children, so this can read
	/// widgets such as the load screen or the cosmetic panel while they are hidden; the path is
	/// relative to Canvas.
	/// </summary>
	static T Hidden<T>(string path) { return Find("Canvas").transform.Find(path).GetComponent<T>(); }
	/// <summary>
	/// Fails if any host log line begins with Exception, which catches errors the scene logged
	/// without throwing them into the test.
	/// </summary>
	static void NoExceptions() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception")); }

	static void Escape()
	{
		// Pressing and releasing with a step each leaves the action released, so a following
		// Escape call starts again from an unpressed state.
		Host.SetAction("Escape", true);
		Host.Step();
		Host.SetAction("Escape", false);
		Host.Step();
	}

	/// <summary>
	/// One step shows the connecting fader and the second completes the lobby join, as the first
	/// test checks step by step.
	/// </summary>
	static void Lobby()
	{
		Host.BuildScene("GameSetup", GameSetupScene.Build);
		Host.Step(2);
	}

	/// <summary>
	/// After the click the load screen shows, and two more steps bring the client into the new room
	/// as its only player.
	/// </summary>
	static void Room()
	{
		Lobby();
		Click("Create Server");
		Host.Step(2);
	}

	[Fact]
	public void ConnectingJoinsTheLobbyAndTheBrowserFindsNoGames()
	{
		Host.BuildScene("GameSetup", GameSetupScene.Build);
		Host.Step();
		// After a single step the client is still connecting: the fader is up and its Cancel
		// button holds the selection.
		Assert.True(Active("ConnectingFader"));
		Assert.Equal(Find("Connecting Cancel"), EventSystem.current.currentSelectedGameObject);

		// The second step finishes the join, removes the fader and moves the focus to Auto Join.
		Host.Step();
		Assert.True(PhotonNetwork.insideLobby);
		Assert.False(Active("ConnectingFader"));
		Assert.True(Active("Games Not Found Text"));
		Assert.Empty(Find("ListView2").GetComponent<Table>().data);
		Assert.Equal("<color=silver>服务器名</color>", Find("ListView2").GetComponent<Table>().headerRow.datum.elements[0].value);
		Assert.StartsWith("<color=yellow>Connected to the network on ", EventLog);
		Assert.StartsWith("<color=yellow>1名玩家</color>与 <color=yellow> 0名玩家</color>当前在 <color=yellow>0游戏</color>", TextOf("Server Players Number Text"));
		Assert.Equal(Find("Auto Join"), EventSystem.current.currentSelectedGameObject);
		Assert.True(Active("Create Server"));
		Assert.False(Active("开始游戏"));
		NoExceptions();
	}

	[Fact]
	public void BrowserButtonsWaitForTheLobbyAndFindNothingOnAnEmptyList()
	{
		Host.BuildScene("GameSetup", GameSetupScene.Build);
		Host.Step();
		// One step leaves the client still connecting, so both buttons only log refusals.
		Click("Auto Join");
		Click("Create Server");
		// The Create Server refusal comes before the Auto Join one because the log puts its newest
		// line first.
		Assert.StartsWith("<color=red>Wait to connect to the service before making a server.</color>\n<color=red>Wait until you connect", EventLog);

		Host.Step();
		Click("Refresh Browser");
		// Changing the difficulty filter on an empty list still leaves the not-found text showing.
		Find("FilterDifficultyDropdown").GetComponent<Dropdown>().value = 2;
		Assert.True(Active("Games Not Found Text"));
		Click("Auto Join");
		Assert.StartsWith("<color=red>There are no rooms in the filtered view.</color>", EventLog);
		// With nothing selected in the browser, Join Server logs a refusal and opens no load
		// screen; two further steps confirm that no room was entered.
		Click("Join Server");
		Assert.StartsWith("<color=red>You must select a valid room in the browser before trying to join.</color>", EventLog);
		Assert.False(Active("Load Screen"));
		Host.Step(2);
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void FocusOnTheEmptyBrowserHandsSelectionOnWithoutThrowing()
	{
		Lobby();
		// The empty list is selected directly, and within six steps it must pass the selection on
		// to Auto Join rather than keep focus on a table with no rows.
		EventSystem.current.SetSelectedGameObject(Find("ListView2"));
		Host.Step(6);
		Assert.Equal(Find("Auto Join"), EventSystem.current.currentSelectedGameObject);
		Assert.False(Find("ListView2").GetComponent<TableNavigate>().hasFocus);
		NoExceptions();
	}

	[Fact]
	public void JoiningByNameFailsBackToTheSearchView()
	{
		Lobby();
		Click("Join By Server Name");
		Assert.StartsWith("<color=red>Enter a valid server name to join.</color>", EventLog);
		// Rich text is refused before any join attempt is made.
		Enter("Join Server Name", "<color=red>Room</color>");
		Click("Join By Server Name");
		Assert.StartsWith("<color=red>Error:</color> Rich text is unsupported in server names!", EventLog);

		// A plain name passes the checks and starts a join; no room of that name exists, so the
		// next step logs the failure and restores the search view.
		Enter("Join Server Name", "Their Room");
		Click("Join By Server Name");
		Assert.True(Active("Load Screen"));
		Assert.Equal("Attempting to join game...", TextOf("Load Text"));
		Host.Step();
		Assert.StartsWith("<color=red>加入游戏失败。</color>", EventLog);
		Assert.False(Active("Load Screen"));
		Assert.True(Active("Create Server"));
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void CreatingARoomShowsTheRoomViewWithTheHostRow()
	{
		Lobby();
		Click("Create Server");
		// The load screen shows at once, but the room exists only after two steps.
		Assert.True(Active("Load Screen"));
		Assert.Equal("Creating game...", TextOf("Load Text"));
		Host.Step(2);

		// The default name is Outbreak- followed by a suffix; a room from Create Server is visible
		// and capped at four players.
		Assert.StartsWith("Outbreak-", PhotonNetwork.room.name);
		Assert.True(PhotonNetwork.room.visible);
		Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		Assert.StartsWith("<color=green>Successfully joined game: Outbreak-", EventLog);
		Assert.False(Active("Load Screen"));
		Assert.False(Active("Create Server"));
		Assert.False(Active("ListView2"));
		Assert.True(Active("Chat Input"));
		Assert.Equal(Find("离开游戏"), EventSystem.current.currentSelectedGameObject);
		// The visibility toggle reads as private: it is off for Create Server here and on for
		// Create Private in the next test.
		Assert.False(Find("VisibleToggle").GetComponent<Toggle>().isOn);
		// All of the host's setting controls are usable, but kicking stays disabled until a player
		// row is selected.
		foreach (string control in new[] { "开始游戏", "Scenario Choice", "Difficulty Choice", "VisibleToggle" })
			Assert.True(Find(control).GetComponent<Selectable>().interactable, control);
		Assert.False(Find("踢出玩家").GetComponent<Button>().interactable);

		// Row 0 is the host, and its first four cells hold 1, 2, the name in yellow and the
		// character in green; every other row keeps an empty name cell.
		Assert.Equal(new[] { "1", "2", "<color=yellow>Tester</color>", "<color=green>莉迪亚</color>" }, Enumerable.Range(0, 4).Select(i => Players.rows[0].datum.elements[i].value));
		Assert.All(Players.rows.Skip(1), r => Assert.Equal("", r.datum.elements[2].value));
		// With no saved default character, the host gets character 0.
		Assert.Equal(0, PlayerProperty("chr"));
		Assert.Equal("<color=yellow>场景：</color>Tutorial", TextOf("Scenario Name"));
		Assert.Equal("<color=yellow>难度：</color>普通", TextOf("Difficulty Name"));
		// The voice recorder is transmitting as soon as the room is joined.
		Assert.True(Object.FindObjectOfType<PhotonVoiceRecorder>().Transmit);
		NoExceptions();
	}

	[Fact]
	public void APrivateRoomIsHiddenUntilTheToggleOpensItAndTakesTheNameAndCharacterGiven()
	{
		// This is saved before the scene is built, so the lobby reads it as the default character
		// and the room starts with chr 3.
		PlayerPrefs.SetInt("defaultCharacter.txt", 3);
		Lobby();
		Enter("服务器名", "<color=red>Mine</color>");
		Assert.StartsWith("<color=red>Error:</color> Rich text is unsupported in server names!", EventLog);
		// The field rejects this name and restores the default Outbreak Server text, which Create
		// Private then uses.
		Enter("服务器名", "Bad*word");
		Assert.Equal("Outbreak Server", Find("服务器名").GetComponent<InputField>().text);
		Click("Create Private");
		Assert.Equal("Creating game 'Outbreak Server'...", TextOf("Load Text"));
		Host.Step(2);

		Assert.Equal("Outbreak Server", PhotonNetwork.room.name);
		Assert.False(PhotonNetwork.room.visible);
		// prv mirrors visibility: it is 1 while the room is hidden, and turning the toggle off
		// sets it to 0 and makes the room visible at once.
		Assert.Equal(1, RoomProperty("prv"));
		Assert.True(Find("VisibleToggle").GetComponent<Toggle>().isOn);
		Assert.Equal(3, PlayerProperty("chr"));
		Assert.Equal("<color=green>哈里</color>", Players.rows[0].datum.elements[3].value);

		Find("VisibleToggle").GetComponent<Toggle>().isOn = false;
		Assert.True(PhotonNetwork.room.visible);
		Assert.Equal(0, RoomProperty("prv"));
	}

	[Fact]
	public void HostSettingsSetTheRoomPropertiesAndTheirLabels()
	{
		Room();
		Click("Scenario Choice");
		// Opening the scenario list selects the entry for the current scenario, Tutorial.
		Assert.Equal(Find("Tutorial"), EventSystem.current.currentSelectedGameObject);
		// Enkindle sets both scn and lscn to 4, relabels the scenario and shows its description
		// from GameManager. It also swaps the load-screen sprite, which is read through Hidden
		// because the load screen is inactive.
		Click("Enkindle");
		Assert.Equal(4, RoomProperty("scn"));
		Assert.Equal(4, RoomProperty("lscn"));
		Assert.Equal("<color=yellow>场景：</color>避难所", TextOf("Scenario Name"));
		Assert.Equal(Object.FindObjectOfType<GameManager>().ScenarioDescription(4), TextOf("Scenario Description"));
		Assert.Equal("lab", Hidden<Image>("Load Screen").sprite.name);
		Assert.False(Active("Scenario Choices"));
		// Closing the list returns the selection to the button that opened it.
		Assert.Equal(Find("Scenario Choice"), EventSystem.current.currentSelectedGameObject);

		Click("Difficulty Choice");
		Click("梦魇");
		Assert.Equal(3, RoomProperty("dif"));
		Assert.Equal(3, RoomProperty("ldif"));
		Assert.Equal("<color=yellow>难度：</color>梦魇", TextOf("Difficulty Name"));
		Assert.Equal(Object.FindObjectOfType<GameManager>().DifficultyDescription(3), TextOf("Difficulty Description"));
		// Reopening the difficulty list selects the entry now chosen rather than the first one.
		Click("Difficulty Choice");
		Assert.Equal(Find("梦魇"), EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void ChoosingACharacterSetsChrAndLchrAndTheTexts()
	{
		Room();
		Click("Character Choice");
		// Choosing sets chr and lchr together, updates the texts and the host row's character
		// cell, and returns the selection to Character Choice.
		Click("Stan");
		Assert.Equal(4, PlayerProperty("chr"));
		Assert.Equal(4, PlayerProperty("lchr"));
		Assert.Equal("<color=yellow>Character:</color> 汉克", TextOf("Character Name"));
		Assert.Equal(Object.FindObjectOfType<GameManager>().CharacterDescription(4, true), TextOf("Character Description"));
		Assert.Equal("<color=green>汉克</color>", Players.rows[0].datum.elements[3].value);
		Assert.Equal(Find("Character Choice"), EventSystem.current.currentSelectedGameObject);
		// A clash needs a second player, which this client never has: the check clears a warning left from one.
		Find("DuplicateCharWarning").GetComponent<Text>().text = "stale";
		Host.Step(2);
		Assert.Equal("", TextOf("DuplicateCharWarning"));

		Click("Character Choice");
		// A second pick overwrites chr, and the host row follows it.
		Click("诺拉");
		Assert.Equal(6, PlayerProperty("chr"));
		Assert.Equal("<color=green>诺拉</color>", Players.rows[0].datum.elements[3].value);
		NoExceptions();
	}

	[Fact]
	public void CosmeticsAreSavedAndComeBackAndDlcOnesOnlyWhenOwned()
	{
		Room();
		Click("Customize Choice");
		Assert.Equal(Find("FlashlightDropdown"), EventSystem.current.currentSelectedGameObject);
		// Setting a dropdown value writes the option's name both to PlayerPrefs and to the
		// matching player property; the indices used here give Ice, Blue and Green.
		Find("SkinDropdown").GetComponent<Dropdown>().value = 1;
		Find("FlashlightDropdown").GetComponent<Dropdown>().value = 2;
		Find("LaserDropdown").GetComponent<Dropdown>().value = 2;
		Assert.Equal("Ice", PlayerPrefs.GetString("sk.txt"));
		Assert.Equal("Blue", PlayerPrefs.GetString("fl.txt"));
		Assert.Equal("Green", PlayerPrefs.GetString("lp.txt"));
		Assert.Equal("Ice", PlayerProperty("sk"));
		Assert.Equal("Frozen in time...", TextOf("Skin Selected"));
		// Escape closes only the cosmetics panel, and the room stays.
		Escape();
		Assert.False(Active("Cosmetic Choices"));
		Assert.NotNull(PhotonNetwork.room);

		// The next run: the saved choices come back; a DLC skin saved is offered only while the DLC is owned.
		PlayerPrefs.SetString("sk.txt", "Gold");
		// PlayerPrefs survive Host.Reset, as the Blue flashlight coming back in the next Lobby
		// shows.
		Host.Reset();
		Lobby();
		Assert.Equal("Blue", PlayerProperty("fl"));
		Assert.Equal("The color of nature...", Hidden<Text>("Cosmetic Choices/Laser Selected").text);
		// Without the DLC, the saved Gold skin is replaced by Default in PlayerPrefs, and the skin
		// dropdown offers five options.
		Assert.Equal("Default", PlayerPrefs.GetString("sk.txt"));
		Assert.Equal(5, Hidden<Dropdown>("Cosmetic Choices/SkinDropdown").options.Count);

		PlayerPrefs.SetString("sk.txt", "Gold");
		Host.Reset();
		// With Steam marked initialized and the DLC granted, the same saved Gold skin is kept and
		// shown with its DLC text.
		SteamManager.SetInitializedForTest(true);
		Steamworks.SteamApps.GrantDlcForTest(new Steamworks.AppId_t(593503));
		Lobby();
		Assert.Equal("Gold", PlayerProperty("sk"));
		Assert.Equal("(DLC) Pure class...", Hidden<Text>("Cosmetic Choices/Skin Selected").text);
	}

	[Fact]
	public void TheHostCanMuteTheirOwnMicrophoneButNotKickThemself()
	{
		Room();
		// This selects the host's own row at column 2 as if it were clicked; mute becomes usable,
		// kick stays disabled, and focus moves to the mute button.
		Players.SetSelected(Players.data[0], 2, true, false);
		Assert.False(Find("踢出玩家").GetComponent<Button>().interactable);
		Assert.True(Find("静音玩家").GetComponent<Button>().interactable);
		Assert.Equal(Find("静音玩家"), EventSystem.current.currentSelectedGameObject);

		// Muting stops the recorder, sets mtr to 1 and relabels the button; one step later the
		// row's second cell reads 4.
		Click("静音玩家");
		Assert.False(Object.FindObjectOfType<PhotonVoiceRecorder>().Transmit);
		Assert.Equal(1, PlayerProperty("mtr"));
		Assert.Equal("Unmute", Find("静音玩家").GetComponentInChildren<Text>().text);
		Host.Step();
		Assert.Equal("4", Players.rows[0].datum.elements[1].value);
		// Invoking the disabled kick button directly still leaves the host in the room.
		Click("踢出玩家");
		Assert.NotNull(PhotonNetwork.room);
	}

	[Fact]
	public void LeavingTheRoomReturnsToTheSearchViewAndTheLobby()
	{
		Room();
		// Leaving restores the search view at once and shows the fader while the client rejoins
		// the lobby over the next two steps. After that, the voice recorder is gone and the
		// duplicate warning is empty.
		Click("离开游戏");
		Assert.StartsWith("<color=yellow>You have left the game.</color>", EventLog);
		Assert.True(Active("Create Server"));
		Assert.False(Active("开始游戏"));
		Assert.True(Active("ConnectingFader"));
		Host.Step(2);
		Assert.Null(PhotonNetwork.room);
		Assert.True(PhotonNetwork.insideLobby);
		Assert.False(Active("ConnectingFader"));
		Assert.Null(Object.FindObjectOfType<PhotonVoiceRecorder>());
		Assert.Equal("", TextOf("DuplicateCharWarning"));
	}

	[Fact]
	public void EscapeClosesAMenuThenLeavesTheRoomThenGoesBackToTheMainMenu()
	{
		Room();
		// Each Escape backs out one level: first the open scenario list, then the room, then the
		// scene.
		Click("Scenario Choice");
		Escape();
		Assert.False(Active("Scenario Choices"));
		Assert.NotNull(PhotonNetwork.room);

		Escape();
		Assert.Null(PhotonNetwork.room);
		Assert.True(PhotonNetwork.insideLobby);

		Escape();
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", Host.UnbuiltScene);
		Assert.False(PhotonNetwork.connected);
		// Leaving on purpose records no error type, unlike the dropped connection in the next
		// test.
		Assert.False(PlayerPrefs.HasKey("errorType.txt"));
	}

	[Fact]
	public void ALostConnectionGoesBackToTheMainMenuWithANotice()
	{
		Lobby();
		// Dropping the connection from the lobby sends the client to MainMenu within a second and
		// stores an error title for the main menu to show.
		PhotonNetwork.Disconnect();
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", Host.UnbuiltScene);
		Assert.Equal("与游戏断开连接", PlayerPrefs.GetString("errorTitle.txt"));
	}

	[Fact]
	public void AReleaseBuildRefusesToStartWithOnePlayer()
	{
		Room();
		// With only the host present, Start logs a notice, keeps the room open, sets no Level
		// property and loads nothing during the next two seconds.
		Click("开始游戏");
		Assert.StartsWith("<color=yellow>Two or more players are required to start.</color>", EventLog);
		Assert.True(PhotonNetwork.room.open);
		Assert.Null(RoomProperty("Level"));
		Host.StepSeconds(2f);
		Assert.Equal("GameSetup", SceneManager.GetActiveScene().name);
		Assert.False(Active("Load Screen"));
	}

	[Fact]
	public void TheXpMenuShowsTheCharacterPickedAndSavesOnClosing()
	{
		Room();
		Object.FindObjectOfType<NetworkManager>().OpeNXPMenu();
		// The header shows the same name the host row shows for character 0, with MasonXP
		// selected; clicking StanXP switches the header.
		Assert.Equal("莉迪亚", TextOf("XP Attributes Header"));
		Assert.Equal(Find("MasonXP"), EventSystem.current.currentSelectedGameObject);
		Click("StanXP");
		Assert.Equal("汉克", TextOf("XP Attributes Header"));
		Assert.Contains("剩余技能点： <color=orange>0</color>", TextOf("XP Perks Description Two"));
		Escape();
		Assert.False(Active("XP Choices"));
		// Escape saves on closing: s0 reads -1 rather than the GetInt default of 0, so the key was
		// written.
		Assert.Equal(-1, PlayerPrefs.GetInt("s0", 0));
	}

	[Fact]
	public void LobbyChatPostsTheMessageWithThePlayersName()
	{
		Room();
		var chat = Find("Chat Input").GetComponent<InputField>();
		// The input field must be selected and given one step before Return is read as submitting
		// it.
		EventSystem.current.SetSelectedGameObject(chat.gameObject);
		Host.Step();
		chat.text = "hello";
		Host.SetKey(KeyCode.Return, true);
		Host.Step();
		// The line holds the message in white and then the sender's name in green, and the field
		// is emptied after posting.
		Assert.StartsWith("<color=white>hello</color> <color=green>:(Tester)</color>\n", EventLog);
		Assert.Equal("", chat.text);
		NoExceptions();
	}

	[Fact]
	public void LobbyChatRefusesLongOrColouredMessagesAndTrimsTheLog()
	{
		Room();
		// 201 characters is one past the limit. The refusal lands above the earlier join line,
		// which starts with a green tag.
		Enter("Chat Input", new string('a', 201));
		Assert.StartsWith("<color=red>Error:</color> Message entered is too long. Max is 200 characters!\n<color=green>", EventLog);
		// An upper-case tag is refused too, and this refusal sits above the previous one.
		Enter("Chat Input", "<COLOR=red>shout");
		Assert.StartsWith("<color=red>Error:</color> Rich text is unsupported in messages!\n<color=red>Error:</color> Message", EventLog);

		// hi is short and plain, so it posts and triggers the trim that ChatLogTrim checks.
		ChatLogTrim.Check(() => Enter("Chat Input", "hi"));
	}
}

// The log keeps its newest part: past 2048 characters it is cut at the first colour tag after 1024, or at 1024.
static class ChatLogTrim
{
	/// <summary>
	/// Takes the posting action so the rule can be checked against whatever entry it adds. That
	/// entry must be a single line, because the counts treat everything after the first newline as
	/// surviving older text.
	/// </summary>
	public static void Check(System.Action post)
	{
		Text log = GameObject.Find("Event List Text").GetComponent<Text>();
		// older is 1500 x, then a 24-character colour tag pair around old, then 600 y: 2124
		// characters in all, past 2048, with its first colour tag starting at index 1500.
		string older = new string('x', 1500) + "<color=white>old</color>" + new string('y', 600);
		log.text = older;
		post();
		// What follows the new entry's newline is what is left of older: exactly its 1500 x, so
		// the cut fell where the tag began and dropped both the tag and the y run.
		Assert.Equal(1500, log.text.Length - log.text.IndexOf('\n') - 1);
		Assert.EndsWith("\n" + older.Substring(0, 1500), log.text);

		// These 2049 characters hold no colour tag, so the cut falls at 1024 and leaves 1024 z
		// below the new entry.
		log.text = new string('z', 2049);
		post();
		Assert.EndsWith("\n" + new string('z', 1024), log.text);
		Assert.Equal(1024, log.text.Length - log.text.IndexOf('\n') - 1);
	}
}
