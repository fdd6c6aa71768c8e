using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelStartTests : WorldTest
{
	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	[Fact]
	public void ALevelStartsWithTheChosenCharacterSetUpAtItsSpawn()
	{
		GameManager game = Level.Start("Outbreak", 1, 2);
		Player p = Level.Player;
		Assert.True(game.firstTimeSetupDone);
		Assert.Equal("Quies3D(Clone)", p.name);
		Assert.Equal(GameObject.Find("Spawn 0").transform.position, p.transform.position);
		Assert.Same(p.gameObject, Object.FindObjectOfType<OB3DFixedCamera>().faceObj);
		Assert.Equal(155, p.player.health);
		Assert.Equal(155, PhotonNetwork.player.customProperties["MaxHealth"]);
		Assert.Equal(4, p.player.inventory.items[0].name);
		Assert.Equal(4, PhotonNetwork.player.customProperties["Slot0Name"]);
		Assert.Equal("Kraus Shipping Industries", Text("PlayerMiddleAlertText"));
		Assert.Equal("Find an escape route that avoids the city streets.", Text("Inspection Text"));
		Assert.Contains("Search the Central Hub", Text("PlayerObjectiveText"));
		Assert.Equal("Kraus Shipping", Text("Map Location"));
	}

	[Theory]
	[MemberData(nameof(Scenes))]
	public void EveryLevelSceneStarts(string scene)
	{
		Assert.True(Level.Start(scene).firstTimeSetupDone);
		Assert.NotNull(Level.Player);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}

	public static TheoryData<string> Scenes() { var d = new TheoryData<string>(); foreach (string s in Level.Scenes) d.Add(s); return d; }
}
