using System.Linq;
using Opsive.ThirdPersonController;
using UnityEngine;
using Xunit;

// Shooting (Opsive's Attack into Player.FireWeaponLogic) and the player's damage, poison, healing and death.
public class CombatTests : WorldTest
{
	static SteamStatsAndAchievements Stats { get { return Level.Game.GetSteamStats(); } }
	static int Stat(Stat stat) { return Stats.GetStatValue((int)stat); }
	static object Prop(string key) { return PhotonNetwork.player.customProperties[key]; }
	static int Count(string clone) { return Host.SceneObjects().Count(g => g.name == clone + "(Clone)"); }

	// Effects and projectiles the game loads by name: plain objects here.
	public static void Prefabs(params string[] names) { foreach (string name in names) Host.RegisterPrefab(name, Host.NewPrefab(name)); }
	static readonly string[] Blood = { "BloodBall", "BloodBallMinor", "BloodBallCrit", "BulletImpactMetal" };

	// A shot enemy as the level holds it: tagged, on the enemy layer, networked, with Opsive's health.
	public static CharacterHealth Enemy(string name, Vector3 position, float health)
	{
		var go = new GameObject(name);
		go.tag = "Zombie";
		go.layer = LayerMask.NameToLayer("Enemies");
		go.transform.position = position;
		go.AddComponent<PhotonView>();
		var box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.9f, 0f);
		box.size = new Vector3(0.6f, 1.8f, 0.6f);
		var h = go.AddComponent<CharacterHealth>();
		h.maxHealth = health;
		return h;
	}

	// The character's shot areas in front of it and its muzzle points facing back at it (the game shoots along
	// -forward), as its prefab places them; then the item in the slot is equipped through the inventory view.
	public static Player Armed(int slot, InventoryItem give = null)
	{
		Player p = Level.Player;
		Shape(p, "PointBlankShot", new Vector3(0f, 1f, 1f), new Vector3(1.2f, 2f, 2f));
		Shape(p, "PointBlankShotUp", new Vector3(0f, 2f, 1f), new Vector3(1.2f, 2f, 2f));
		Shape(p, "PointBlankShotDown", new Vector3(0f, 0.3f, 1f), new Vector3(1.2f, 0.6f, 2f));
		Shape(p, "LongRangeShot", new Vector3(0f, 1f, 4.5f), new Vector3(1.2f, 2f, 8f));
		foreach (ShootableWeapon gun in p.GetComponentsInChildren<ShootableWeapon>()) gun.firePoint.localRotation = Quaternion.Euler(0f, 180f, 0f);
		if (give != null) p.player.inventory.items[slot] = give;
		Level.Press("Inventory");
		Level.Click("Slot" + (slot + 1) + "Button");
		Level.Click("Equip Weapon");
		Level.Click("Exit");
		Host.Step();
		return p;
	}

	static void Shape(Player p, string shot, Vector3 center, Vector3 size)
	{
		var box = p.transform.Find(shot).GetComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	internal static void Fire()
	{
		Host.SetAction("Aim", true);
		Host.Step();
		Host.SetAction("Attack", true);
		Host.Step();
		Host.SetAction("Attack", false);
		Host.SetAction("Aim", false);
		Host.Step();
	}

	// Mason starts with an HP handgun (9 rounds): 135 damage, doubled on a critical roll.
	[Fact]
	public void AimingAndAttackingFiresTheEquippedHandgunIntoTheEnemyAhead()
	{
		CharacterHealth enemy = null;
		Prefabs(Blood);
		Level.Start("Outbreak", 0, 0, () => enemy = Enemy("Zombie Male A", new Vector3(0f, 0f, 4f), 1000f));
		Player p = Armed(0);
		Fire();
		Assert.Equal(8, p.player.inventory.items[0].count);
		Assert.Equal(8, Prop("Slot0Count"));
		int crit = Stat(global::Stat.TOTAL_CRITICAL);
		Assert.Equal(1000f - 135f * (1 + crit), enemy.CurrentHealth);
		Assert.Equal(1, Count(crit == 1 ? "BloodBallCrit" : "BloodBall"));
		Assert.Equal(1, Prop("sfire"));
		Assert.Equal(1, Prop("svalid"));
		Assert.Equal(1, Stat(global::Stat.TOTAL_FIRE));
		Assert.Equal(1, Stat(global::Stat.TOTAL_FIRE_HIT));
	}

	// Ivy's trait (-8% firearm damage), a saved Gunner perk (+5%; the float sum cuts 15 to 14) and the top
	// difficulty (+20%) set the magnum's 500: 486, 583, always critical: 1166 to each of up to three enemies; the
	// shot counts its first kill.
	[Fact]
	public void AMagnumShotCarriesTraitPerkAndDifficultyThroughEveryEnemyAndCountsTheKill()
	{
		PlayerPrefs.SetInt("i0", OB3DXPSystem.Perks.GUNNER);
		CharacterHealth brute = null, other = null;
		Prefabs(Blood);
		Level.Start("Outbreak", 3, 2, () =>
		{
			brute = Enemy("Zombie Brute", new Vector3(0f, 0f, 3f), 1000f);
			other = Enemy("Zombie Male A", new Vector3(0f, 0f, 5f), 3000f);
		});
		Armed(1, new InventoryItem(11, 6));
		Fire();
		Assert.Equal(0f, brute.CurrentHealth);
		Assert.Equal(3000f - 1166f, other.CurrentHealth);
		Assert.Equal(1, Prop("kills"));
		Assert.Equal(20, PhotonNetwork.player.GetScore());
		Assert.Equal(1, Stat(global::Stat.ALL_KILLS));
		Assert.Equal(1, Stat(global::Stat.BRUTE_KILLS));
		Assert.Equal(1, Stat(global::Stat.TOTAL_CRITICAL));
	}

	// A shotgun in Mason's hands (400, his +0.5% firearm trait at level 1: 402) falls off with distance: at
	// 2.5 m a third off (two blood bursts), beyond 4 m nothing at all (one burst, no knockback branch).
	[Fact]
	public void TheShotgunDoesLessDamageFartherOutAndNoneBeyondFourMetres()
	{
		CharacterHealth near = null, far = null;
		Prefabs(Blood);
		Level.Start("Outbreak", 0, 0, () =>
		{
			near = Enemy("Zombie Male A", new Vector3(0f, 0f, 2.5f), 1000f);
			far = Enemy("Zombie Male B", new Vector3(0f, 0f, 5f), 1000f);
		});
		Armed(1, new InventoryItem(8, 5));
		Fire();
		int crit = Stat(global::Stat.TOTAL_CRITICAL);
		Assert.Equal(1000f - 268f * (1 + crit), near.CurrentHealth);
		Assert.Equal(1000f, far.CurrentHealth);
		Assert.Equal(3, Blood.Sum(Count));
		Assert.Equal(4, Level.Player.player.inventory.items[1].count);
	}

	// Behind a wall the enemy is safe: the shot counts as fired, not as a hit, and marks the wall.
	[Fact]
	public void AWallBetweenStopsTheShotAndTakesTheImpact()
	{
		CharacterHealth enemy = null;
		Prefabs(Blood);
		Level.Start("Outbreak", 0, 5, () =>
		{
			enemy = Enemy("Zombie Male A", new Vector3(0f, 0f, 5f), 1000f);
			var wall = new GameObject("Wall");
			wall.layer = LayerMask.NameToLayer("Wall");
			wall.transform.position = new Vector3(0f, 1f, 3f);
			wall.AddComponent<BoxCollider>().size = new Vector3(4f, 3f, 0.2f);
		});
		Armed(0);
		Fire();
		Assert.Equal(1000f, enemy.CurrentHealth);
		Assert.Equal(1, Prop("sfire"));
		Assert.Equal(0, Prop("svalid"));
		Assert.Equal(1, Count("BulletImpactMetal"));
	}

	// Aiming up leans the spine back to -10 degrees about x, keeping its own turn (read as degrees), and tells
	// the other clients through "obaim"; letting go of the aim straightens it, and a death leaves its turn.
	[Fact]
	public void AimingUpLeansTheSpineAndLettingGoStraightensIt()
	{
		Level.Start("Outbreak", 0, 0);
		var spine = new GameObject("Spine");
		spine.transform.SetParent(Level.Player.transform, false);
		spine.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
		spine.AddComponent<PhotonView>();
		spine.AddComponent<OB3DRotateAim>();
		Host.SetAction("Aim", true);
		Host.SetActionAxis("Move Vertical", 1f);
		Host.StepSeconds(0.5f);
		Assert.Equal(1, Prop("obaim"));
		Assert.Equal(new Vector3(350f, 90f, 0f).ToString(), spine.transform.localEulerAngles.ToString());
		Host.SetAction("Aim", false);
		Host.SetActionAxis("Move Vertical", 0f);
		Host.StepSeconds(0.5f);
		Assert.Equal(0, Prop("obaim"));
		Assert.Equal(new Vector3(0f, 90f, 0f).ToString(), spine.transform.localEulerAngles.ToString());
		Level.Player.TakeDamage(9999);
		Host.Step();
		Assert.Equal(new Vector3(0f, 90f, 0f).ToString(), spine.transform.localEulerAngles.ToString());
	}

	// The grenade launcher hurts nobody itself: it launches a "Grenade Bullet" carrying direction, damage,
	// force and aim.
	[Fact]
	public void AGrenadeLauncherLaunchesItsProjectile()
	{
		Prefabs("Grenade Bullet");
		Level.Start("Outbreak", 3, 5);
		Player p = Armed(1, new InventoryItem(37, 6));
		Fire();
		GameObject grenade = GameObject.Find("Grenade Bullet(Clone)");
		object[] data = grenade.GetComponent<PhotonView>().instantiationData;
		Assert.Equal(new Vector3(-0.1f, 0f, 1f).ToString(), data[0].ToString());
		Assert.Equal(720, data[1]);
		Assert.Equal(10.75f, data[2]);
		Assert.Equal(0, data[3]);
		Assert.Equal(5, p.player.inventory.items[1].count);
	}

	// An enemy's striking arm (OB3DEnemyMelee on a moving body).
	public static GameObject Arm(Vector3 position)
	{
		var arm = new GameObject("Zombie Arm");
		arm.transform.position = position;
		arm.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		arm.AddComponent<Rigidbody>();
		arm.AddComponent<OB3DEnemyMelee>();
		return arm;
	}

	// The character's body that swings on a hit, wired to Player.hitReaction as the prefab wires it.
	public static OB3DHitReaction Swinging(Player p)
	{
		var body = new GameObject("Body");
		body.transform.SetParent(p.transform, false);
		body.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
		p.hitReaction = body.AddComponent<OB3DHitReaction>();
		p.hitReaction.player = true;
		p.hitReaction.health = p.GetComponent<CharacterHealth>();
		return p.hitReaction;
	}

	// Kass on normal: the arm's 25 gains a quarter (31) and her -10% resistance trait (34); the body swings about
	// x and keeps its turn.
	// One blow a second: touching again within it does nothing.
	[Fact]
	public void AnEnemyBlowHurtsByDifficultyAndCharacterAndSwingsThePlayer()
	{
		GameObject arm = null;
		Vector3 away = new Vector3(0f, 1f, 3f), touching = new Vector3(0f, 1f, 0.3f);
		Level.Start("Outbreak", 1, 5, () => arm = Arm(away));
		Player p = Level.Player;
		OB3DHitReaction body = Swinging(p);
		int health = p.player.health;
		arm.transform.position = touching;
		Host.Step(2);
		Assert.Equal(health - 34, p.player.health);
		Assert.Equal(health - 34, Prop("Health"));
		Host.StepSeconds(0.1f);
		Assert.NotEqual(0f, body.transform.localEulerAngles.x);
		Assert.Equal(90f, body.transform.localEulerAngles.y, 1);

		arm.transform.position = away;
		Host.Step();
		arm.transform.position = touching;
		Host.Step(2);
		Assert.Equal(health - 34, p.player.health);
		Host.StepSeconds(1f);
		arm.transform.position = away;
		Host.Step();
		arm.transform.position = touching;
		Host.Step(2);
		Assert.Equal(health - 68, p.player.health);
	}

	// A poisoning blow poisons one time in five (Mason's blows of 1 are halved to nothing on offline easy). The
	// poison bites 5 (halved: 2) at once and every 15 s after, but never takes the last 10.
	[Fact]
	public void PoisonBitesEveryFifteenSecondsButSparesTheLastTen()
	{
		Level.Start("Outbreak", 0, 0);
		Player p = Level.Player;
		int health = p.player.health;
		for (int i = 0; i < 200 && !p.player.poisoned; i++) p.TakeDamage(1, true);
		Assert.True(p.player.poisoned);
		Assert.Equal(1, Prop("Poison"));
		Assert.Equal(health, p.player.health);
		Host.Step();
		Assert.Equal(health - 2, p.player.health);
		Host.StepSeconds(14.5f);
		Assert.Equal(health - 2, p.player.health);
		Host.StepSeconds(1f);
		Assert.Equal(health - 4, p.player.health);

		p.player.health = 10;
		Host.StepSeconds(15.5f);
		Assert.Equal(10, p.player.health);
	}

	// Hank's trait (+35% poison chance), saved Rigor (+35%) and Tough (-50%): a poisoning blow poisons about one
	// time in four (threshold 240 of 1000).
	[Fact]
	public void RigorRaisesThePoisonChanceAndToughLowersIt()
	{
		PlayerPrefs.SetInt("s0", OB3DXPSystem.Perks.RIGOR);
		PlayerPrefs.SetInt("s1", OB3DXPSystem.Perks.TOUGH);
		Level.Start("Outbreak", 0, 4);
		Player p = Level.Player;
		int poisoned = 0;
		for (int i = 0; i < 4000; i++)
		{
			p.TakeDamage(1, true);
			if (p.player.poisoned) poisoned++;
			p.player.poisoned = false;
		}
		Assert.InRange(poisoned, 840, 1080);
	}

	// Ethan heals 40 on offline normal: +50% offline (60), a quarter off on normal (45), his healing bonus +1/3
	// (60); never past full, and refused at full.
	[Fact]
	public void HealingIsBoostedOfflineTrimmedByDifficultyAndCappedAtFull()
	{
		Level.Start("Outbreak", 1, 2);
		Player p = Level.Player;
		p.player.health = 50;
		Assert.True(p.RestoreHealth(40));
		Assert.Equal(110, p.player.health);
		Assert.Equal(110, Prop("Health"));
		Assert.True(p.RestoreHealth(100));
		Assert.Equal(p.player.maxHealth, p.player.health);
		Assert.False(p.RestoreHealth(40));
		Assert.Equal(p.player.maxHealth, p.player.health);
	}

	// A blow past zero: the death is counted, the carried handgun drops as a pickup where the player fell, the
	// slots empty, input stops, the character dies and the game-over view (DEAD) shows.
	[Fact]
	public void DeathDropsTheInventoryAndShowsTheGameOverView()
	{
		Level.Start("Outbreak", 0, 5);
		Player p = Level.Player;
		p.TakeDamage(9999);
		Host.Step();
		Assert.Equal(1, Stat(global::Stat.TOTAL_DEATHS));
		Item gun = GameObject.Find("Handgun(Clone)").GetComponent<Item>();
		Assert.Equal(15, gun.item.count);
		Assert.Equal(p.transform.position, gun.transform.position);
		Assert.Equal(0, p.player.inventory.items[0].name);
		Assert.Equal(0, Prop("Slot0Name"));
		Assert.True(p.player.blockPlayerAction);
		Assert.Equal(0f, p.GetComponent<CharacterHealth>().CurrentHealth);
		Assert.Equal(VictoryController.EndState.DEAD, Level.Game.victoryController.state);
		Assert.True(Level.Game.victoryController.inUse);
		Assert.True(GameObject.Find("VictoryView").activeSelf);
	}
}
