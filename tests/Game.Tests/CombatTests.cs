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
	static Player Armed(int slot, InventoryItem give = null)
	{
		Player p = Level.Player;
		Shape(p, "PointBlankShot", new Vector3(0f, 1f, 1f), new Vector3(1.2f, 2f, 2f));
		Shape(p, "PointBlankShotUp", new Vector3(0f, 2f, 1f), new Vector3(1.2f, 2f, 2f));
		Shape(p, "PointBlankShotDown", new Vector3(0f, 0.3f, 1f), new Vector3(1.2f, 0.6f, 2f));
		Shape(p, "LongRangeShot", new Vector3(0f, 1f, 4.5f), new Vector3(1.2f, 2f, 8f));
		foreach (ShootableWeapon gun in p.GetComponentsInChildren<ShootableWeapon>()) gun.firePoint.localRotation = Quaternion.Euler(0f, 180f, 0f);
		if (give != null) p.player.inventory.items[slot] = give;
		Host.SetAction("Inventory", true);
		Host.Step();
		Host.SetAction("Inventory", false);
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

	static void Fire()
	{
		Host.SetAction("Aim", true);
		Host.Step();
		Host.SetAction("Attack", true);
		Host.Step();
		Host.SetAction("Attack", false);
		Host.SetAction("Aim", false);
		Host.Step();
	}

	// Kass starts with a handgun (15 rounds): 100 damage, doubled on a critical roll.
	[Fact]
	public void AimingAndAttackingFiresTheEquippedHandgunIntoTheEnemyAhead()
	{
		CharacterHealth enemy = null;
		Prefabs(Blood);
		Level.Start("Outbreak", 0, 5, () => enemy = Enemy("Zombie Male A", new Vector3(0f, 0f, 4f), 1000f));
		Player p = Armed(0);
		Fire();
		Assert.Equal(14, p.player.inventory.items[0].count);
		Assert.Equal(14, Prop("Slot0Count"));
		int crit = Stat(global::Stat.TOTAL_CRITICAL);
		Assert.Equal(1000f - 100f * (1 + crit), enemy.CurrentHealth);
		Assert.Equal(1, Count(crit == 1 ? "BloodBallCrit" : "BloodBallMinor"));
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

	// Stan's shotgun (400, +0.5% at level 1: 402) falls off with distance: at 2.5 m a third off (two blood
	// bursts), beyond 4 m nothing at all (one burst, no knockback branch).
	[Fact]
	public void TheShotgunDoesLessDamageFartherOutAndNoneBeyondFourMetres()
	{
		CharacterHealth near = null, far = null;
		Prefabs(Blood);
		Level.Start("Outbreak", 0, 4, () =>
		{
			near = Enemy("Zombie Male A", new Vector3(0f, 0f, 2.5f), 1000f);
			far = Enemy("Zombie Male B", new Vector3(0f, 0f, 5f), 1000f);
		});
		Armed(0);
		Fire();
		int crit = Stat(global::Stat.TOTAL_CRITICAL);
		Assert.Equal(1000f - 268f * (1 + crit), near.CurrentHealth);
		Assert.Equal(1000f, far.CurrentHealth);
		Assert.Equal(3, Blood.Sum(Count));
		Assert.Equal(4, Level.Player.player.inventory.items[0].count);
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
}
