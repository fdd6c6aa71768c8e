/*
 * Drives the in-game roster panel through the Lobby action and checks what each player row shows.
 * Press holds an action for one host step and releases it on the next, and every test opens the
 * panel that way. Row and RowText then read the text and images under a row object named after the
 * player number. Offline starts check the local row, the panel's buttons and the route back to the
 * main menu. An online start checks the host's kick and mute controls, and the rest check the
 * periodic health refresh and the slot count.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RosterPanelTests : WorldTest
{
	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// First throws when no such object is in the scene, so a missing row fails the test here;
	/// where a row must be absent the tests use GameObject.Find, which returns null instead.
	/// </summary>
	static Transform Row(int p) { return Host.SceneObjects().First(g => g.name == "Player" + p + "Background").transform; }
	static string RowText(int p, string path) { return Row(p).Find(path).GetComponent<Text>().text; }

	/// <summary>
	/// The action is released again before Press returns, so the next Press starts a fresh press.
	/// </summary>
	static void Press(string action)
	{
		Host.SetAction(action, true);
		Host.Step();
		Host.SetAction(action, false);
		Host.Step();
	}

	[Fact]
	public void TheLobbyKeyShowsTheRosterOfflineAndItsButtonsResumeOrLeave()
	{
		GameManager game = Level.Start("Outbreak", 0, 2);
		game.greenHerbSprite = new Sprite("green herb");
		Press("Lobby");
		IngameOptionsController panel = game.ingameOptionsController;
		Assert.True(panel.inUse);
		Assert.True(Level.Player.player.blockPlayerAction);
		// Opening the panel moves focus to its cancel button and blocks the player's own actions
		// until the panel closes, which is checked again after the click below.
		Assert.Equal(Find("Cancel Lobby"), EventSystem.current.currentSelectedGameObject);
		Assert.Equal("艾薇", RowText(1, "PlayerNameText"));
		Assert.Equal("优", RowText(1, "Player Health Background/PHealthText"));
		Assert.Same(game.greenHerbSprite, Row(1).Find("PSlot1/PSlot1Image").GetComponent<Image>().sprite);
		Assert.Equal("", RowText(1, "PSlot1/PSlot1Count"));
		// Usable slots carry this tint: with the third Level.Start argument 2, PSlot4 is tinted
		// and PSlot5 is not, while HarrysRowHasSixSlots expects six tinted slots with 3.
		Assert.Equal((Color)new Color32(50, 50, 150, 225), Row(1).Find("PSlot4").GetComponent<Image>().color);
		Assert.NotEqual((Color)new Color32(50, 50, 150, 225), Row(1).Find("PSlot5").GetComponent<Image>().color);
		// Offline only the local row exists, its kick and mute buttons are hidden and the
		// return-to-multiplayer button is absent.
		Assert.Null(Find("Player2Background"));
		Assert.False(Row(1).Find("PKick").gameObject.activeSelf);
		Assert.False(Row(1).Find("PMute").gameObject.activeSelf);
		Assert.Null(Find("ReturnToMultiplayerLobby"));
		Assert.Contains("场景：", Find("Game Information Text").GetComponent<Text>().text);

		Level.Click("Cancel Lobby");
		Assert.False(panel.inUse);
		Assert.Null(Find("LobbyView"));
		Assert.False(Level.Player.player.blockPlayerAction);

		Press("Lobby");
		Level.Click("Exit Lobby");
		// Leaving is not immediate; after two seconds of steps MainMenu is the requested scene and
		// offline mode is off again.
		Host.StepSeconds(2f);
		Assert.Equal("MainMenu", Host.UnbuiltScene);
		Assert.False(PhotonNetwork.offlineMode);
	}

	[Fact]
	public void OnlineTheHostSeesKickAndMuteAndMutesItsOwnMicrophone()
	{
		GameManager game = Level.StartOnline(2);
		PhotonNetwork.player.name = "Ann";
		Press("Lobby");
		Assert.True(game.ingameOptionsController.inUse);
		// Online, the name line joins the character name in red, a green asterisk and the Photon
		// player name in yellow.
		Assert.Equal("<color=red>艾薇</color>\n<color=green>*</color><Color=yellow>Ann</color>", RowText(1, "PlayerNameText"));
		Assert.True(Row(1).Find("PKick").gameObject.activeSelf);
		// The host sees the kick button, but it cannot be pressed on the host's own row.
		Assert.False(Row(1).Find("PKick").GetComponent<Button>().interactable);
		Assert.Equal("Mute", RowText(1, "PMute/Text"));
		Assert.True(Find("ReturnToMultiplayerLobby").GetComponent<Button>().interactable);

		Level.Click("PMute");
		Assert.Equal("Unmute", RowText(1, "PMute/Text"));
		// Muting flips the label and writes 1 to the local player's mtr custom property.
		Assert.Equal(1, PhotonNetwork.player.customProperties["mtr"]);
	}

	[Fact]
	public void WhileOpenTheRosterFollowsHealthPoisonAndDeathEveryThreeSeconds()
	{
		GameManager game = Level.Start("Outbreak", 0, 2);
		Press("Lobby");
		GamePlayer me = Level.Player.player;
		// Forty percent of max health, e.g. 40 when maxHealth is 100; the label only changes on
		// the three-second refresh, so each change is checked after StepSeconds(3f).
		me.health = me.maxHealth * 2 / 5;
		Host.StepSeconds(3f);
		Assert.Equal("Caution", RowText(1, "Player Health Background/PHealthText"));
		// Poison wins over Caution while health stays at forty percent.
		me.poisoned = true;
		Host.StepSeconds(3f);
		Assert.Equal("Poison", RowText(1, "Player Health Background/PHealthText"));
		me.health = 0;
		Host.StepSeconds(3f);
		// At zero health the label reads Dead and the living vital-signs image is swapped for the
		// dead one.
		Assert.Equal("Dead", RowText(1, "Player Health Background/PHealthText"));
		Assert.True(Row(1).Find("Player Health Background/PVitalSignsDead").gameObject.activeSelf);
		Assert.False(Row(1).Find("Player Health Background/PVitalSigns").gameObject.activeSelf);
	}

	[Fact]
	public void HarrysRowHasSixSlots()
	{
		Level.Start("Outbreak", 0, 3);
		Press("Lobby");
		Assert.Equal("哈里", RowText(1, "PlayerNameText"));
		Assert.Equal((Color)new Color32(50, 50, 150, 225), Row(1).Find("PSlot6").GetComponent<Image>().color);
		Assert.NotEqual((Color)new Color32(50, 50, 150, 225), Row(1).Find("PSlot7").GetComponent<Image>().color);
	}
}
