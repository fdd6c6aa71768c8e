/*
 * Plays the end of an Outbreak round on a level with an evac zone: a trigger box centred at Zone
 * whose parent also holds a lens flare. The tests move players into the zone by setting their
 * position and stepping, and kill them through Player.TakeDamage or Opsive's CharacterHealth. They
 * then read the VictoryController's state, the victory view's banner, texts and score table, the
 * Steam stats and the room's properties. Together they check that the zone wins only when every
 * living player is inside and no monster is near, that a death ends the round as DEAD for that
 * player, and where each exit button leads.
 */
using ExitGames.Client.Photon;
using LORMETRO.Widgets.Table;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EndOfRoundTests : WorldTest
{
	/// <summary>
	/// Centre of the evac zone; with the 4-unit trigger box, points within 2 of it on each axis are
	/// inside, so Zone + (1, 0, 0) is in.
	/// </summary>
	static readonly Vector3 Zone = new Vector3(0f, 0f, 12f);

	// The evac zone: a trigger under a parent that holds its lens flares.
	static void AddZone()
	{
		// The flare is a sibling of the trigger under the same parent; tests find it by the name
		// "Flare" to read its warning colour.
		var parent = new GameObject("Evac");
		parent.transform.position = Zone;
		new GameObject("Flare").AddComponent<LensFlare>().transform.SetParent(parent.transform, false);
		var zone = new GameObject("VictoryZone");
		zone.transform.SetParent(parent.transform, false);
		var box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 4f, 4f);
		zone.AddComponent<VictoryZone>();
	}

	// Outbreak on difficulty 1 with character 2.
	static GameManager Start()
	{
		// Difficulty 1 and character 2: the clear counts toward HARD_CLEARS, the XP goes to
		// XP_IVY, and the table names the character 艾薇.
		GameManager game = Level.Start("Outbreak", 1, 2, AddZone);
		VictoryController v = game.victoryController;
		// Named sprites let the tests tell which banner the victory view shows by reading its
		// sprite's name.
		v.victoryBanner = new Sprite("victory");
		v.deadBanner = new Sprite("dead");
		return game;
	}

	/// <summary>
	/// Moves the player by setting its position, then steps two frames before any check reads the
	/// outcome.
	/// </summary>
	static void Walk(Player p, Vector3 to) { p.transform.position = to; Host.Step(2); }
	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	/// <summary>
	/// Reads one cell of the score table; row 0 is the first player, and columns 2 to 5 hold the
	/// name, condition, kills and accuracy, as asserted below.
	/// </summary>
	static string Cell(int row, int column) { return GameObject.Find("Scores ListView2").GetComponent<Table>().rows[row].datum.elements[column].value; }

	[Fact]
	public void EveryoneInTheClearZoneWinsShowsTheScoresAwardsStatsAndXPAndExitGoesToTheMainMenu()
	{
		GameManager game = Start();
		SteamStatsAndAchievements stats = game.GetSteamStats();
		// Accuracy comes from svalid over sfire: 2 hits of 4 shots is the 50.00% in column 5, and
		// kills shows as 3.
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "kills", 3 }, { "svalid", 2 }, { "sfire", 4 } });
		// Sixty frames outside the zone change nothing: the round is won only by entering it.
		Host.Step(60);
		Assert.Equal(VictoryController.EndState.NONE, game.victoryController.state);
		Walk(Level.Player, Zone);
		VictoryController v = game.victoryController;
		Assert.Equal(VictoryController.EndState.VICTORY, v.state);
		Assert.True(GameObject.Find("VictoryView").activeSelf);
		Assert.Equal("victory", GameObject.Find("Victory Image").GetComponent<Image>().sprite.name);
		Assert.Equal("<color=yellow>Outbreak</color> on <color=yellow>困难</color>", Text("Scenario and Difficulty Display"));
		Assert.Equal("艾薇", Cell(0, 2));
		Assert.Equal("<color=green>Fine</color>", Cell(0, 3));
		Assert.Equal("<color=white>3</color>", Cell(0, 4));
		Assert.Equal("<color=white>50.00%</color>", Cell(0, 5));
		Assert.Equal(1, stats.GetStatValue((int)Stat.SCENARIOS_CLEARED));
		Assert.Equal(1, stats.GetStatValue((int)Stat.HARD_CLEARS));
		Assert.Equal(1, stats.GetStatValue((int)Stat.OUTBREAK_CLEARS));
		Assert.Equal(140, stats.GetStatValue((int)Stat.XP_IVY));

		Level.Click("Exit Victory");
		// Three seconds after the exit click, the main menu is the scene waiting to be built, and
		// offline mode is off.
		Host.StepSeconds(3f);
		Assert.Equal("MainMenu", Host.UnbuiltScene);
		Assert.False(PhotonNetwork.offlineMode);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}

	[Fact]
	public void TheZoneWarnsAndWaitsWhileAMonsterIsNearThenWinsOnceItIsClear()
	{
		GameManager game = Start();
		// The zombie stands 1 unit from the centre, inside the box, so the zone refuses to end the
		// round.
		Zombie zombie = Level.AddEnemy(Zone + new Vector3(1f, 0f, 0f));
		Walk(Level.Player, Zone);
		Assert.Equal(VictoryController.EndState.NONE, game.victoryController.state);
		Assert.Equal("The evac zone must be clear of monsters!", Text("Inspection Text"));
		// While the zone is blocked, the flare takes this red colour.
		Assert.Equal((Color)new Color32(255, 20, 0, 176), GameObject.Find("Flare").GetComponent<LensFlare>().color);

		Object.Destroy(zombie.gameObject);
		// Once the monster is gone, the zone decides within 1.1 s without the player moving again.
		Host.StepSeconds(1.1f);
		Assert.Equal(VictoryController.EndState.VICTORY, game.victoryController.state);
	}

	[Fact]
	public void DeathShowsTheDeadStateSpectatesTheOthersAndTheZoneNoLongerDecides()
	{
		GameManager game = Start();
		Player other = PhotonNetwork.Instantiate("Mason3D", new Vector3(4f, 0f, 0f), Quaternion.identity, 0).GetComponent<Player>();
		// The monster in the zone keeps the round from being won first, so the death is what ends
		// it.
		Zombie zombie = Level.AddEnemy(Zone + new Vector3(1f, 0f, 0f));
		Walk(Level.Player, Zone);
		Level.Player.TakeDamage(9999);
		Host.Step();
		VictoryController v = game.victoryController;
		Assert.Equal(VictoryController.EndState.DEAD, v.state);
		Assert.Equal("dead", GameObject.Find("Victory Image").GetComponent<Image>().sprite.name);
		// With another player still alive, the death is not counted as a failed scenario; in the
		// solo test it is.
		Assert.Equal(0, game.GetSteamStats().GetStatValue((int)Stat.SCENARIOS_FAILED));
		OB3DFixedCamera cam = Object.FindObjectOfType<OB3DFixedCamera>();
		// The camera first stays on the dead player; NextPlayer moves it to the other player, and
		// PrevPlayer moves it back.
		Assert.Same(Level.Player.gameObject, cam.faceObj);

		Host.SetAction("NextPlayer", true);
		Host.Step();
		Host.SetAction("NextPlayer", false);
		Host.Step();
		Assert.Same(other.gameObject, cam.faceObj);
		Assert.Equal(new Vector3(0f, 8f, -6f), cam.transform.position);
		Host.SetAction("PrevPlayer", true);
		Host.Step();
		Assert.Same(Level.Player.gameObject, cam.faceObj);

		Object.Destroy(zombie.gameObject);
		// Clearing the zone now decides nothing: the state is still DEAD after 2 s.
		Host.StepSeconds(2f);
		Assert.Equal(VictoryController.EndState.DEAD, v.state);
	}

	[Fact]
	public void ASoloDeathIsAFailedScenario()
	{
		GameManager game = Start();
		Level.Player.TakeDamage(9999);
		Host.Step(2);
		Assert.Equal(VictoryController.EndState.DEAD, game.victoryController.state);
		// Alone, the death counts both as a death and as a failed scenario.
		Assert.Equal(1, game.GetSteamStats().GetStatValue((int)Stat.TOTAL_DEATHS));
		Assert.Equal(1, game.GetSteamStats().GetStatValue((int)Stat.SCENARIOS_FAILED));
	}

	// A dead player lying in the zone stands in for no one: the zone waits for the living one outside.
	[Fact]
	public void TheZoneWaitsForEveryLivingPlayer()
	{
		GameManager game = Start();
		Player other = PhotonNetwork.Instantiate("Mason3D", new Vector3(4f, 0f, 0f), Quaternion.identity, 0).GetComponent<Player>();
		// This player is killed where it stands in the zone, through Opsive's CharacterHealth
		// rather than Player.TakeDamage.
		Player dead = PhotonNetwork.Instantiate("Mason3D", Zone, Quaternion.identity, 0).GetComponent<Player>();
		dead.GetComponent<Opsive.ThirdPersonController.CharacterHealth>().Damage(9999f, Vector3.zero, Vector3.zero);
		Walk(Level.Player, Zone);
		Host.StepSeconds(1.1f);
		// The local player and the dead one are in the zone, but the living player at (4, 0, 0) is
		// not, so nothing is decided.
		Assert.Equal(VictoryController.EndState.NONE, game.victoryController.state);
		other.GetComponent<Opsive.ThirdPersonController.CharacterHealth>().Damage(9999f, Vector3.zero, Vector3.zero);
		// Once the outside player is dead too, the only living player is in the zone and the round
		// is won.
		Host.StepSeconds(1.1f);
		Assert.Equal(VictoryController.EndState.VICTORY, game.victoryController.state);
	}

	[Fact]
	public void OnlineTheHostsContinueReturnsTheRoomToTheLobby()
	{
		// Online, the local player's character name shows in blue in column 2.
		GameManager game = Level.StartOnline(0, AddZone, 1);
		Walk(Level.Player, Zone);
		Assert.Equal(VictoryController.EndState.VICTORY, game.victoryController.state);
		Assert.Equal("<color=blue>莉迪亚</color>", Cell(0, 2));
		// Continue Next changes the room's properties rather than loading a scene: the level keys
		// are cleared, and rst and bg are set.
		Level.Click("Continue Next");
		Room room = PhotonNetwork.room;
		Assert.Null(room.customProperties["Level"]);
		Assert.Null(room.customProperties["TileLevel"]);
		Assert.Equal(1, room.customProperties["rst"]);
		Assert.Equal(0, room.customProperties["bg"]);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}
