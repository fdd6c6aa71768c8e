using System.Linq;
using Opsive.ThirdPersonController;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Spawning and waves (MonsterSpawn, MonsterMusic) and the level modes (timer, attrition, onslaught-only objects).
public class WaveTests : WorldTest
{
	static GameObject[] Spawned() { return Host.SceneObjects().Where(g => g.name.StartsWith("Zombie") && g.name.EndsWith("(Clone)")).ToArray(); }

	// A spawner as the level holds it, with the ambient rain it turns down; it spawns nothing until active.
	public static MonsterSpawn Spawner(bool horde, params int[] monsters)
	{
		if (GameObject.Find("Sound - Ambient Rain") == null) new GameObject("Sound - Ambient Rain").AddComponent<AudioSource>().gameObject.AddComponent<AmbientRain>();
		var go = new GameObject(horde ? "Horde Spawner" : "Spawner");
		var spawn = go.AddComponent<MonsterSpawn>();
		spawn.photonView = go.AddComponent<PhotonView>();
		spawn.isHorde = horde;
		spawn.monsterList = monsters;
		spawn.destroyOnSuccess = new GameObject[0];
		return spawn;
	}

	static GameObject Point(string tag, float x)
	{
		var point = new GameObject(tag + " " + x);
		point.tag = tag;
		point.transform.position = new Vector3(x, 0f, 0f);
		return point;
	}

	// What the spawner guards, cleared at its end, and the objective it then posts.
	static GameObject Guarded(MonsterSpawn spawner)
	{
		spawner.objectiveText = "Reach the Gate";
		var barricade = new GameObject("Barricade");
		barricade.AddComponent<PhotonView>();
		spawner.destroyOnSuccess = new[] { barricade };
		return barricade;
	}

	// Every enemy the game spawns by EnemyToPrefab name: tagged, networked, with Opsive's health.
	static void Monsters()
	{
		GameManager names = Host.NewPrefab("Names").AddComponent<GameManager>();
		for (int id = 0; id <= 40; id++)
		{
			string name = names.EnemyToPrefab(id);
			if (string.IsNullOrEmpty(name) || Host.SceneObjects().Any(g => g.name == name)) continue;
			GameObject monster = Host.NewPrefab(name);
			monster.tag = "Zombie";
			monster.AddComponent<PhotonView>();
			monster.AddComponent<CharacterHealth>();
			Host.RegisterPrefab(name, monster);
		}
	}

	// The mode's object, and the HUD line its notices use (its Text wired in the inspector).
	static T Mode<T>() where T : MonoBehaviour
	{
		GameObject line = GameObject.Find("PlayerLocationEnterText");
		line.AddComponent<OB3DUpdateTextAndFadeOut>().text = line.GetComponent<Text>();
		var go = new GameObject(typeof(T).Name);
		go.AddComponent<PhotonView>();
		return go.AddComponent<T>();
	}

	// Offline the first monster comes 10 s in, from the nearest spawn point with no player within 15 m; then
	// every 20 s plus 16 s of grace (easy, single player); at its limit the spawner ends, clears what it
	// guarded and posts its objective.
	[Fact]
	public void ASpawnerSendsMonstersOnItsTimerFromAFreePointAndEndsAtItsLimit()
	{
		MonsterSpawn spawner = null;
		GameObject barricade = null;
		Monsters();
		Level.Start("Outbreak", 0, 5, () =>
		{
			spawner = Spawner(false, 0);
			spawner.activeSpawning = true;
			spawner.timeBetweenSpawns = 20f;
			spawner.maxSpawns = 2;
			barricade = Guarded(spawner);
			Point("MonsterSpawn", 5f);
			Point("MonsterSpawn", 30f);
		});
		Host.StepSeconds(9.5f);
		Assert.Empty(Spawned());
		Host.StepSeconds(1f);
		Assert.Equal("Zombie Male A(Clone)", Spawned().Single().name);
		Assert.Equal(new Vector3(30f, 0f, 0f), Spawned().Single().transform.position);
		Host.StepSeconds(35f);
		Assert.Single(Spawned());
		Host.StepSeconds(1.5f);
		Assert.Equal(2, Spawned().Length);
		Assert.False(spawner);
		Assert.False(barricade);
		Assert.Contains("Reach the Gate", Level.Text("PlayerObjectiveText"));
	}

	// A horde counts down on the HUD by deaths and ends when its deaths reach the limit.
	[Fact]
	public void AHordeCountsDownItsDeathsAndEndsAtTheLimit()
	{
		MonsterSpawn horde = null;
		Monsters();
		Level.Start("Outbreak", 0, 5, () =>
		{
			horde = Spawner(true, 0);
			horde.activeSpawning = true;
			horde.displayOnHud = true;
			horde.maxSpawns = 3;
			Point("MonsterSpawn", 30f);
		});
		Host.Step();
		Assert.Equal("<color=white>Remaining Enemies: </color>3", Level.Text("PlayerHordeText"));
		horde.deaths = 2;
		Host.Step();
		Assert.EndsWith("1", Level.Text("PlayerHordeText"));
		horde.deaths = 3;
		Host.Step(2);
		Assert.Equal(string.Empty, Level.Text("PlayerHordeText"));
		Assert.False(horde);
	}

	// A horde's enemies shot dead end it as the kill volume's do: both deaths count, what it guarded goes and its
	// objective is posted.
	[Fact]
	public void AHordeWhoseEnemiesAreShotDeadEnds()
	{
		MonsterSpawn horde = null;
		GameObject barricade = null;
		CombatTests.Prefabs("BloodBall", "BloodBallCrit");
		Level.Start("Outbreak", 0, 0, () =>
		{
			Zombie walker = Level.AddEnemy(Vector3.zero);
			walker.GetComponent<CharacterHealth>().maxHealth = 100f;
			Host.RegisterPrefab("Zombie Male A", walker.gameObject);
			horde = Spawner(true, 0);
			horde.activeSpawning = true;
			horde.maxSpawns = 2;
			horde.timeBetweenSpawns = 10f;
			barricade = Guarded(horde);
			Point("MonsterSpawn", 30f);
		});
		CombatTests.Armed(0);
		Host.StepSeconds(13f);
		foreach (GameObject enemy in Spawned())
		{
			enemy.transform.position = new Vector3(0f, 0f, 4f);
			CombatTests.Fire();
		}
		Assert.Empty(Spawned());
		Host.Step(2);
		Assert.False(horde);
		Assert.False(barricade);
		Assert.Contains("Reach the Gate", Level.Text("PlayerObjectiveText"));
	}

	// Onslaught (Lab): waves begin after the 60 s intermission; when a wave's enemies have fallen the wave ends:
	// the survivors die, the clear bonus is paid, XP and the best wave are counted, and 45 s later the next wave
	// (a boss wave) begins; every third wave restocks the supply points.
	[Fact]
	public void OnslaughtWavesBeginAfterTheIntermissionAndEndWhenTheirEnemiesFall()
	{
		MonsterSpawn spawner = null;
		Monsters();
		Level.Start("Lab", 0, 5, () =>
		{
			spawner = Spawner(true, 0);
			spawner.activeSpawning = true;
			spawner.displayOnHud = true;
			spawner.displayWaveOnHud = true;
			spawner.baseEnemiesInWave = 2;
			spawner.timeBetweenSpawns = 30f;
			Point("MonsterSpawn", 30f);
			Point("WeaponSpawn", 20f);
			Level.AddItem(4, 1, new Vector3(0f, 0f, 8f));
		});
		Assert.Null(GameObject.Find("Item 4"));
		Assert.Contains("Intermission:", Level.Text("PlayerHordeText"));
		Host.StepSeconds(58f);
		Assert.Empty(Spawned());
		Host.StepSeconds(2f);
		Assert.Equal("Begin Wave 1!", Level.Text("PlayerMiddleAlertText"));
		Assert.Equal("Warm Up", Level.Text("PlayerMiddleAlertTextTiny"));
		Assert.Contains("Survive", Level.Text("PlayerObjectiveText"));
		GameObject first = Spawned().Single();

		spawner.deaths = 2;
		Host.Step();
		Assert.Equal(0f, first.GetComponent<CharacterHealth>().CurrentHealth);
		Assert.Equal(10, PhotonNetwork.player.GetScore());
		Assert.Equal("Wave 1 Cleared!", Level.Text("PlayerMiddleAlertText"));
		Assert.Equal("Prepare for the next wave!\nClear Bonus: 10", Level.Text("PlayerMiddleAlertTextTiny"));
		Assert.Equal("+5 XP!", Level.Text("PlayerToxicText"));
		Assert.Equal(1, Level.Game.GetSteamStats().GetStatValue((int)Stat.MAX_WAVE));
		Host.StepSeconds(44f);
		Assert.Single(Spawned());
		Host.StepSeconds(1.5f);
		Assert.Equal("Begin Wave 2!", Level.Text("PlayerMiddleAlertText"));
		Assert.Equal("Fair Fight\n<color=red>Boss Wave</color>", Level.Text("PlayerMiddleAlertTextTiny"));
		Assert.Equal(3, Spawned().Length);

		spawner.deaths = 4;
		Host.Step();
		Assert.EndsWith("<color=yellow>Items Replenished!</color>", Level.Text("PlayerMiddleAlertTextTiny"));
	}

	// The countdown runs from 250 s a second at a time; AddTime adds or takes time with a notice; at zero the
	// player dies and the game-over view shows.
	[Fact]
	public void TheTimerCountsDownTakesTimeAndKillsThePlayerAtZero()
	{
		OB3DTimerMode timer = null;
		Level.Start("Depths", 0, 5, () => timer = Mode<OB3DTimerMode>());
		Host.StepSeconds(2f);
		Assert.Equal("<color=orange>剩余时间：</color><color=green>247</color> <color=white>秒</color>", Level.Text("PlayerHordeText"));
		timer.AddTime(10f);
		Assert.Equal("+10sec gained!", Level.Text("PlayerLocationEnterText"));
		Assert.Contains("<color=green>257</color>", Level.Text("PlayerHordeText"));
		timer.AddTime(-230f);
		Assert.Equal("-230sec penalty!", Level.Text("PlayerLocationEnterText"));
		Assert.Contains("<color=red>27</color>", Level.Text("PlayerHordeText"));
		Host.StepSeconds(25.5f);
		Assert.True(Level.Player.player.health > 0);
		Host.StepSeconds(3f);
		Assert.True(Level.Player.player.health <= 0);
		Assert.Equal(VictoryController.EndState.DEAD, Level.Game.victoryController.state);
	}

	// Every 5 s the living zombies are counted on the HUD; with none left the mode declares victory: its
	// objects switch, the objective says to escape and the mode ends.
	[Fact]
	public void AttritionCountsTheLivingZombiesAndDeclaresVictoryAtNone()
	{
		CharacterHealth a = null, b = null;
		GameObject exit = null, wall = null;
		Level.Start("Torrid", 0, 5, () =>
		{
			OB3DAttritionMode mode = Mode<OB3DAttritionMode>();
			a = CombatTests.Enemy("Zombie Male A", new Vector3(20f, 0f, 0f), 100f);
			b = CombatTests.Enemy("Zombie Male B", new Vector3(25f, 0f, 0f), 100f);
			exit = new GameObject("Exit");
			exit.SetActive(false);
			wall = new GameObject("Exit Wall");
			mode.activateOnSuccess = new[] { exit };
			mode.deactivateOnSuccess = new[] { wall };
		});
		Assert.Equal("<color=orange>Enemies Remaining:</color> 2", Level.Text("PlayerHordeText"));
		a.Damage(9999f, Vector3.zero, Vector3.zero);
		Host.StepSeconds(5.1f);
		Assert.Equal("<color=orange>Enemies Remaining:</color> 1", Level.Text("PlayerHordeText"));
		b.Damage(9999f, Vector3.zero, Vector3.zero);
		Host.StepSeconds(5.1f);
		Assert.Equal(string.Empty, Level.Text("PlayerHordeText"));
		Assert.True(exit.activeSelf);
		Assert.False(wall.activeSelf);
		Assert.Contains("Escape!", Level.Text("PlayerObjectiveText"));
		Assert.Null(GameObject.Find("OB3DAttritionMode"));
	}

	// Onslaught-only objects stay in the onslaught scenes (and Torrid) and hide everywhere else.
	[Theory]
	[InlineData("Lab", true)]
	[InlineData("Torrid", true)]
	[InlineData("Outbreak", false)]
	public void OnslaughtOnlyObjectsHideOutsideOnslaught(string scene, bool shown)
	{
		GameObject supply = null;
		Level.Start(scene, 0, 5, () => (supply = new GameObject("Onslaught Supply")).AddComponent<IsOnslaughtMode>());
		Assert.Equal(shown, supply.activeSelf);
	}

	static MonsterMusic Music(string scene)
	{
		MonsterMusic music = null;
		Host.BuildScene(scene, () =>
		{
			var go = new GameObject("Monster Music");
			go.AddComponent<AudioSource>();
			music = go.AddComponent<MonsterMusic>();
			music.music = new[] { new AudioClip("Monster A"), new AudioClip("Monster B") };
		});
		Host.Step();
		return music;
	}

	// The music fades in over 2.5 s with a track picked at random, and out again, stopping once silent.
	[Fact]
	public void MonsterMusicRisesToFullVolumeAndStopsOnceFadedOut()
	{
		MonsterMusic music = Music("Lab");
		AudioSource source = music.GetComponent<AudioSource>();
		music.StartRising();
		Assert.True(source.isPlaying);
		Assert.Contains(source.clip, music.music);
		Host.StepSeconds(1.25f);
		Assert.Equal(0.5f, source.volume, 1);
		Host.StepSeconds(1.5f);
		Assert.True(source.volume >= 1f);

		music.StopRising();
		Host.StepSeconds(1.25f);
		Assert.True(source.isPlaying);
		Host.StepSeconds(1.5f);
		Assert.False(source.isPlaying);
		Assert.Equal(0f, source.volume);
	}

	// No music with ambient audio off, nor for good in Enkindle once its warning siren was there.
	[Fact]
	public void MonsterMusicStaysSilentWithAmbientAudioOffOrAfterTheSiren()
	{
		PlayerPrefs.SetInt("ambientAudio.txt", 0);
		MonsterMusic music = Music("Lab");
		music.StartRising();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);

		PlayerPrefs.SetInt("ambientAudio.txt", 1);
		music = Music("Enkindle");
		new GameObject("Warning Siren");
		music.StartRising();
		Object.Destroy(GameObject.Find("Warning Siren"));
		Host.Step();
		music.StartRising();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
	}
}
