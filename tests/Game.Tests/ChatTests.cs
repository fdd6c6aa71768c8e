/*
 * Builds the Outbreak level through a connected room with a hand-built chat HUD, drives the chat
 * by invoking the chat input's onEndEdit as a finished edit would, and reads the event log's text.
 * The tests check that a message is posted with the sender's name and that the input is then
 * emptied and deselected. They also check that game events go above older lines and that empty,
 * over-long and rich-text messages are refused. Offline, the same build leaves neither the log nor
 * the input in the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The in-game chat and event log (ChatboxController, GameManager.PostEventLog) in a level's HUD.
public class ChatTests : WorldTest
{
	/// <summary>
	/// The name set here is what a posted message shows as its sender, ":(Tester)".
	/// </summary>
	public ChatTests() { PhotonNetwork.player.name = "Tester"; }

	// The level's chat HUD. The end-of-round controller is there but idle (its view belongs to the end-of-round
	// tests), so it is kept on an inactive object and handed to GameManager as the inspector does.
	static void ChatHud()
	{
		var scripts = new GameObject("GameScripts");
		var gm = scripts.AddComponent<GameManager>();
		gm.photonView = scripts.AddComponent<PhotonView>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		var victory = new GameObject("VictoryController");
		victory.SetActive(false);
		gm.victoryController = victory.AddComponent<VictoryController>();
		var chat = new GameObject("Chatbox");
		chat.AddComponent<ChatboxController>().photonView = chat.AddComponent<PhotonView>();
		var log = GameSetupScene.Obj("Event Log", null);
		GameSetupScene.Add<Text>("Event List Text", log);
		GameSetupScene.Add<Scrollbar>("Scrollbar Vertical", log);
		GameSetupScene.Add<InputField>("Chat Input", null);
	}

	// The players arrive in the level from a room.
	static GameManager Level()
	{
		PhotonNetwork.ConnectToBestCloudServer("test");
		Host.Step();
		PhotonNetwork.CreateRoom("Room");
		Host.Step();
		Host.BuildScene("Outbreak", ChatHud);
		return Object.FindObjectOfType<GameManager>();
	}

	/// <summary>
	/// Invokes onEndEdit directly, as ending an edit would, so the text reaches its listeners
	/// without the field first being focused.
	/// </summary>
	static void Say(string text) { GameObject.Find("Chat Input").GetComponent<InputField>().onEndEdit.Invoke(text); }
	static string EventLog { get { return GameObject.Find("Event List Text").GetComponent<Text>().text; } }

	[Fact]
	public void AMessageAndTheGamesEventsPostToTheEventLog()
	{
		GameManager gm = Level();
		// The input is selected first, so the last assertion can show that sending a message
		// clears the selection.
		EventSystem.current.SetSelectedGameObject(GameObject.Find("Chat Input"));
		Say("hello");
		Assert.Equal("<color=white>hello</color> <color=green>:(Tester)</color>\n", EventLog);
		Assert.Equal("", GameObject.Find("Chat Input").GetComponent<InputField>().text);
		Assert.Null(EventSystem.current.currentSelectedGameObject);

		gm.PostEventLog("Door opened");
		gm.PostEventLog("Zombie down", true);
		// Each new entry goes above the older ones: "Zombie down", posted last, comes first, and
		// the chat line sits at the bottom.
		Assert.StartsWith("Zombie down\nDoor opened\n<color=white>hello", EventLog);
		// After the posts the scrollbar's value is 1, the top of its 0 to 1 range.
		Assert.Equal(1f, GameObject.Find("Scrollbar Vertical").GetComponent<Scrollbar>().value);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	[Fact]
	public void LongColouredOrEmptyMessagesAreRefusedAndTheLogIsTrimmed()
	{
		GameManager gm = Level();
		// Empty or whitespace-only text posts nothing, not even an error line.
		Say("");
		Say(" ");
		Assert.Equal("", EventLog);
		// 201 characters is one over the limit of 200 that the error names.
		Say(new string('a', 201));
		Assert.Equal("<color=red>Error:</color> Message entered is too long. Max is 200 characters!\n", EventLog);
		Say("</Color>");
		// The rich-text error is added above the length error, so refused messages are logged like
		// any other entry.
		Assert.StartsWith("<color=red>Error:</color> Rich text is unsupported in messages!\n<color=red>Error:</color> Message", EventLog);

		// The trim check runs once with each PostEventLog form, without and with the second
		// argument.
		ChatLogTrim.Check(() => gm.PostEventLog("hi"));
		ChatLogTrim.Check(() => gm.PostEventLog("hi", true));
	}

	[Fact]
	public void ASinglePlayerGameHidesTheChat()
	{
		// Offline mode is set before the room is created, and no connect step is taken; building
		// the level then leaves no Event Log or Chat Input.
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.CreateRoom("Offline");
		Host.BuildScene("Outbreak", ChatHud);
		Assert.Null(GameObject.Find("Event Log"));
		Assert.Null(GameObject.Find("Chat Input"));
	}
}
