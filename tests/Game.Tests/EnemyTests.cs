using System.Linq;
using Opsive.ThirdPersonController;
using UnityEngine;
using Xunit;

// The enemies: the Zombie (chase, attacks, melee damage, death) and the OB3D enemy parts.
public class EnemyTests : WorldTest
{
	static object Prop(string key) { return PhotonNetwork.player.customProperties[key]; }
	static int Count(string clone) { return Host.SceneObjects().Count(g => g.name == clone + "(Clone)"); }
	static int Stat(Stat stat) { return Level.Game.GetSteamStats().GetStatValue((int)stat); }

	// The level's zombie on the open 2D ground it hunts on (PolyNav's map), its body a 2D box.
	static Zombie Walker(Vector3 position, float detection = 10f)
	{
		if (PolyNav2D.current == null) new GameObject("PolyNav2D").AddComponent<PolyNav2D>();
		Zombie zombie = Level.AddEnemy(position);
		zombie.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		zombie.startupDetectionRadius = detection;
		return zombie;
	}

	// The player's 2D body, as the zombie's ground sees it.
	static void Flat(Player p)
	{
		p.gameObject.AddComponent<CircleCollider2D>();
		p.rb2d = p.gameObject.AddComponent<Rigidbody2D>();
	}

	// A zombie three units off turns on the player, closes in and strikes (25: Kass's -10% trait makes 27,
	// halved on offline easy: 13), then stands for 1.5 s.
	[Fact]
	public void AZombieHuntsTheNearestPlayerAndStrikes()
	{
		Zombie zombie = null;
		CombatTests.Prefabs("BloodStrike");
		Level.Start("Outbreak", 0, 5, () =>
		{
			zombie = Walker(new Vector3(-3f, 0f, 0f), 30f);
			zombie.attackGrab = false;
			zombie.attackStrike = true;
		});
		Player p = Level.Player;
		Flat(p);
		int health = p.player.health;
		for (int i = 0; i < 1500 && p.player.health == health; i++) Host.Step();
		Assert.Same(p.gameObject, zombie.targetPlayer);
		Assert.Equal(health - 13, p.player.health);
		Assert.True(zombie.transform.position.x > -1f);
		Assert.Equal(3f, p.player.invulnTime);
		Assert.InRange(zombie.enemy.holdingTime, 1.3f, 1.5f);
		Assert.Equal(1, Count("BloodStrike"));
		Vector3 at = zombie.transform.position;
		Host.StepSeconds(1f);
		Assert.Equal(at, zombie.transform.position);
	}

	// A zombie that spits fouls the air in front of it: a poisoned one with poison.
	[Fact]
	public void ASpittingZombieLeavesAToxicCloud()
	{
		Zombie zombie = null;
		CombatTests.Prefabs("ToxicAttack", "ToxicPoisonAttack");
		Level.Start("Outbreak", 0, 5, () =>
		{
			zombie = Walker(new Vector3(0.7f, 0f, 0f));
			zombie.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
			zombie.attackGrab = false;
			zombie.attackCloud = true;
			zombie.startupPoisoned = true;
		});
		Flat(Level.Player);
		Host.Step(3);
		Assert.Equal(1, Count("ToxicPoisonAttack"));
		Assert.Equal(0, Count("ToxicAttack"));
		Assert.InRange(zombie.enemy.holdingTime, 1.8f, 2f);
	}

	// Unarmed melee (25, doubled on a critical) kills a 25-health zombie in the onslaught Lab: the kill, its
	// points (45) and stats count; on its end it drops its items, leaves remains and blood, wakes what it
	// guarded and posts its objective.
	[Fact]
	public void AZombieKilledInMeleeDropsItsItemsAndCountsTheKill()
	{
		Zombie zombie = null;
		GameObject guarded = null;
		CombatTests.Prefabs("BloodStrike", "BloodCritical", "BloodStainSmall", "Remains2", "BloodStain4", "Powerup Credits", "Powerup Damage");
		Level.Start("Lab", 0, 5, () =>
		{
			zombie = Walker(new Vector3(5f, 0f, 0f));
			zombie.startupHealth = 25;
			zombie.startupDropItems = new[] { new InventoryItem(2, 10) };
			zombie.objectiveOnDeath = "Open the Gate";
			guarded = new GameObject("Gate Key");
			guarded.SetActive(false);
			zombie.activateOnDeath = new[] { guarded };
		});
		Player p = Level.Player;
		var melee = new GameObject("Melee");
		melee.tag = "Melee";
		melee.transform.SetParent(p.transform, false);
		melee.AddComponent<CircleCollider2D>().isTrigger = true;
		melee.transform.position = zombie.transform.position;
		Host.Step(2);
		Assert.False(zombie);
		Assert.Equal(1, Prop("kills"));
		Assert.Equal(45, PhotonNetwork.player.GetScore());
		Assert.Equal(1, Stat(global::Stat.ALL_KILLS));
		Assert.Equal(1, Stat(global::Stat.ZOMBIE_KILLS));
		Assert.Equal(10, GameObject.Find("Magazine(Clone)").GetComponent<Item>().item.count);
		Assert.Equal(1, Count("Remains2"));
		Assert.Equal(1, Count("BloodStain4"));
		Assert.True(guarded.activeSelf);
		Assert.Contains("Open the Gate", Level.Text("PlayerObjectiveText"));
	}

	// An acid glob flies on, hurts the player it passes once (30: 33 with Kass's trait, halved on offline easy:
	// 16) with a burst, and bursts and ends on the wall behind.
	[Fact]
	public void AnAcidGlobHurtsThePlayerOnceAndBurstsOnTheWall()
	{
		var glob = Host.NewPrefab("Acid Glob");
		glob.AddComponent<OB3DEnemyProjectile>();
		Host.RegisterPrefab("Acid Glob", glob);
		CombatTests.Prefabs("AcidExplosionEffect");
		Level.Start("Outbreak", 0, 5, () =>
		{
			var wall = new GameObject("Wall");
			wall.tag = "Wall";
			wall.layer = LayerMask.NameToLayer("Wall");
			wall.transform.position = new Vector3(0f, 1f, -1.5f);
			wall.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 0.2f);
		});
		Player p = Level.Player;
		int health = p.player.health;
		PhotonNetwork.Instantiate("Acid Glob", new Vector3(0f, 1f, 1.2f), Quaternion.identity, 0, new object[] { new Vector3(0f, 0f, -1f), 30, 3f, 0 });
		Host.StepSeconds(0.6f);
		Assert.Equal(health - 16, p.player.health);
		Assert.Equal(1, Count("AcidExplosionEffect"));
		Assert.NotNull(GameObject.Find("Acid Glob(Clone)"));
		Host.StepSeconds(1.5f);
		Assert.Equal(health - 16, p.player.health);
		Assert.Null(GameObject.Find("Acid Glob(Clone)"));
		Assert.Equal(2, Count("AcidExplosionEffect"));
	}

	// A zombie that walks into a kill volume is removed and counted as a death by every horde spawner.
	[Fact]
	public void AKillVolumeRemovesAZombieAndCountsAHordeDeath()
	{
		MonsterSpawn horde = null, trickle = null;
		Zombie zombie = null;
		Level.Start("Outbreak", 0, 5, () =>
		{
			horde = WaveTests.Spawner(true);
			trickle = WaveTests.Spawner(false);
			zombie = Level.AddEnemy(new Vector3(10f, 0f, 0f));
			var volume = new GameObject("Kill Volume");
			volume.transform.position = new Vector3(10f, 0f, 5f);
			volume.AddComponent<PhotonView>();
			volume.AddComponent<BoxCollider>().isTrigger = true;
			volume.AddComponent<OB3DKillVolume>();
		});
		zombie.transform.position = new Vector3(10f, 0f, 5f);
		Host.Step(2);
		Assert.False(zombie);
		Assert.Equal(1, horde.deaths);
		Assert.Equal(0, trickle.deaths);
	}

	// A zombie bumping a shut door opens it (through the door's RPC); more bumps leave it open.
	[Fact]
	public void AZombieBumpingAShutDoorOpensIt()
	{
		Zombie zombie = null;
		DoorScript door = null;
		Level.Start("Outbreak", 0, 5, () =>
		{
			var frame = new GameObject("Door Frame");
			frame.transform.position = new Vector3(10f, 0f, 10f);
			frame.AddComponent<PhotonView>();
			frame.AddComponent<AudioSource>();
			door = frame.AddComponent<DoorScript>();
			var push = new GameObject("Zombie Push");
			push.transform.SetParent(frame.transform, false);
			push.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
			push.AddComponent<OB3DZombieDoor>();
			zombie = Level.AddEnemy(new Vector3(10f, 0f, 14f));
		});
		Assert.False(door.open);
		zombie.transform.position = new Vector3(10f, 0.5f, 10.5f);
		Host.Step(2);
		Assert.True(door.open);
		zombie.transform.position = new Vector3(10f, 0f, 14f);
		Host.Step();
		zombie.transform.position = new Vector3(10f, 0.5f, 10.5f);
		Host.Step(2);
		Assert.True(door.open);
	}

	// A living zombie moans now and then; at death it groans once, and half a second later it goes limp: its
	// collider off and its body's rotation frozen.
	[Fact]
	public void ADyingZombieGroansOnceAndGoesLimpHalfASecondLater()
	{
		CharacterHealth health = null;
		GameObject limb = null;
		var moans = new[] { new AudioClip("Moan") };
		var groans = new[] { new AudioClip("Groan") };
		Level.Start("Outbreak", 0, 5, () =>
		{
			health = CombatTests.Enemy("Zombie Male A", new Vector3(10f, 0f, 0f), 100f);
			health.gameObject.AddComponent<AudioSource>();
			var sounds = health.gameObject.AddComponent<OB3DZombieSounds>();
			sounds.zombieSounds = moans;
			sounds.deathSounds = groans;
			limb = new GameObject("Limb");
			limb.transform.SetParent(health.transform, false);
			limb.AddComponent<BoxCollider>();
			limb.AddComponent<Rigidbody>();
			limb.AddComponent<OB3DDeactivateOnDeath>();
		});
		AudioSource voice = health.GetComponent<AudioSource>();
		Host.StepSeconds(14f);
		Assert.Same(moans[0], voice.lastPlayedClip);

		health.Damage(9999f, Vector3.zero, Vector3.zero);
		Host.Step();
		Assert.Same(groans[0], voice.lastPlayedClip);
		Assert.True(limb.GetComponent<Collider>().enabled);
		Host.StepSeconds(0.6f);
		Assert.False(limb.GetComponent<Collider>().enabled);
		Assert.True(limb.GetComponent<Rigidbody>().freezeRotation);
		Host.StepSeconds(14f);
		Assert.Same(groans[0], voice.lastPlayedClip);
	}

	// The swing goes about z and back; the enemy's heading (a y turn) stays: the rotation is read as degrees.
	[Fact]
	public void AHitReactionSwingsTheEnemyOnceAndKeepsItsHeading()
	{
		OB3DHitReaction reaction = null;
		Host.BuildScene("Lab", () =>
		{
			var enemy = new GameObject("Zombie Male A");
			var body = new GameObject("Body");
			body.transform.parent = enemy.transform;
			body.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			reaction = body.AddComponent<OB3DHitReaction>();
			reaction.health = enemy.AddComponent<CharacterHealth>();
		});
		Host.Step();
		Assert.True(reaction.RequestHitReaction(false, 150f));
		Assert.False(reaction.RequestHitReaction(false, 150f));
		Host.StepSeconds(0.2f);
		Vector3 swing = reaction.transform.localEulerAngles;
		Assert.Equal(90f, swing.y, 1);
		Assert.InRange(swing.z > 180f ? 360f - swing.z : swing.z, 20f, 46f);
		Host.StepSeconds(1f);
		Assert.Equal(new Vector3(0f, 90f, 0f).ToString(), reaction.transform.localEulerAngles.ToString());

		reaction.health.Damage(9999f, Vector3.zero, Vector3.zero);
		Assert.False(reaction.RequestHitReaction(false, 150f));
		Host.Step();
		Assert.False(reaction.enabled);
	}
}
