using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RosterPanelTests : WorldTest
{
	static GameObject Find(string name) { return GameObject.Find(name); }
	static Transform Row(int p) { return Host.SceneObjects().First(g => g.name == "Player" + p + "Background").transform; }
	static string RowText(int p, string path) { return Row(p).Find(path).GetComponent<Text>().text; }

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
		Assert.Equal(Find("Cancel Lobby"), EventSystem.current.currentSelectedGameObject);
		Assert.Equal("艾薇", RowText(1, "PlayerNameText"));
		Assert.Equal("优", RowText(1, "Player Health Background/PHealthText"));
		Assert.Same(game.greenHerbSprite, Row(1).Find("PSlot1/PSlot1Image").GetComponent<Image>().sprite);
		Assert.Equal("", RowText(1, "PSlot1/PSlot1Count"));
		Assert.Equal((Color)new Color32(50, 50, 150, 225), Row(1).Find("PSlot4").GetComponent<Image>().color);
		Assert.NotEqual((Color)new Color32(50, 50, 150, 225), Row(1).Find("PSlot5").GetComponent<Image>().color);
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
		Host.StepSeconds(2f);
		Assert.Equal("MainMenu", Host.UnbuiltScene);
		Assert.False(PhotonNetwork.offlineMode);
	}
}
