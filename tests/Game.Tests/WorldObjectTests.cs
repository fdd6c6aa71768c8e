/*
 * Drives a level's world objects through the local player's position and input actions. World
 * builds a door, 2D area triggers along x, a 3D area switch, a barricade with a zombie against it,
 * and an explosive barrel. The tests move the player with Walk, send actions with Press, and step
 * frames or seconds before checking scene objects and HUD text. Start gives the player a 2D
 * collider and body so the 2D triggers detect it. Other tests cover locked doors and zombies,
 * barricade timing on hard, area banners, one-shot sounds, and a remote player who must not switch
 * local areas.
 */
using System.Linq;
using DMM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldObjectTests : WorldTest
{
	/// <summary>
	/// The asserts compare clips by reference, so swapping in a different AudioClip later shows
	/// whether the sound played again.
	/// </summary>
	static readonly AudioClip Creak = new AudioClip();

	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// FindAny also returns objects that GameObject.Find misses because they are inactive; the
	/// barrel check after the blast needs this.
	/// </summary>
	static GameObject FindAny(string name) { return Host.SceneObjects().FirstOrDefault(g => g.name == name); }

	static void Press(string action)
	{
		// The action is held for one frame and released on the next, so a second Press registers
		// as a new press, as the door's close does.
		Host.SetAction(action, true);
		Host.Step();
		Host.SetAction(action, false);
		Host.Step();
	}

	// Moves the local player there; physics sees it on the next step.
	static void Walk(float x, float y = 0f, float z = 0f)
	{
		Level.Player.transform.position = new Vector3(x, y, z);
		Host.Step(2);
	}

	static T Trigger2D<T>(string name, float x) where T : Component
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, 0f, 0f);
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		return go.AddComponent<T>();
	}

	static GameObject Prefab(string path)
	{
		GameObject go = Host.NewPrefab(path);
		// Registering the prefab under its path lets the game spawn it by that name; its copies
		// appear as "path(Clone)", which the asserts look for.
		Host.RegisterPrefab(path, go);
		return go;
	}

	// A door ahead of the spawn: its frame (DoorScript) turns, its leaf (tag and layer Door) is what Interact's ray meets.
	public static DoorScript AddDoor(Vector3 position)
	{
		var frame = new GameObject("Hall Door");
		frame.transform.position = position;
		frame.AddComponent<PhotonView>();
		frame.AddComponent<AudioSource>();
		var leaf = new GameObject("Hall Door Leaf");
		leaf.tag = "Door";
		leaf.layer = LayerMask.NameToLayer("Door");
		leaf.transform.SetParent(frame.transform, false);
		var box = leaf.AddComponent<BoxCollider>();
		// The box is raised 1.3 m, so it spans 0.3 to 2.3 m above the frame and is 0.2 m thick.
		box.center = new Vector3(0f, 1.3f, 0f);
		box.size = new Vector3(1f, 2f, 0.2f);
		// The leaf must stay the frame's first child, because the locked-door test reaches it with
		// GetChild(0).
		return frame.AddComponent<DoorScript>();
	}

	// The level's world objects, each off the spawn: 2D area triggers along x (the legacy 2D parts), an area switch,
	// a barricade with a zombie against it, a barrel by the spawn, and the effect prefabs they spawn.
	static void World()
	{
		// The effect prefabs are registered before the level starts, so the barricade and barrel
		// can spawn them from the first frame.
		foreach (string path in new[] { "Effect Smoke", "Effect Explosion", "Grenade Explosion Big" }) Prefab(path);
		AddDoor(new Vector3(0f, 0f, 1f));

		// The triggers sit at x = 10, 14 and 18, the positions the tests Walk to.
		Trigger2D<Location>("Warehouse Area", 10f).locationText = "Warehouse";
		Trigger2D<RoomFadeIn>("Office Cover", 14f).gameObject.AddComponent<SpriteRenderer>();
		Trigger2D<AudioSource>("Creak Spot", 18f).gameObject.AddComponent<SoundEvent>().audioClip = Creak;

		var lit = new GameObject("Hall Lit");
		var dark = new GameObject("Hall Dark");
		// The label sits under the inactive dark hall, so it reaches DMMap's labels only once the
		// switch activates that hall.
		new GameObject("Hall Dark Label").AddComponent<DMMapIconLabel>().transform.SetParent(dark.transform, false);
		dark.SetActive(false);
		var zone = new GameObject("Hall Switch");
		zone.transform.position = new Vector3(30f, 0f, 0f);
		// This trigger uses a 3D collider, so the player's own 3D body sets it off.
		zone.AddComponent<BoxCollider>().isTrigger = true;
		var swap = zone.AddComponent<OB3DActivateOnTouch>();
		swap.deactivateObjList = new[] { lit };
		swap.activateObjList = new[] { dark };

		var barricade = new GameObject("Barricade");
		barricade.transform.position = new Vector3(50f, 0f, 0f);
		barricade.AddComponent<PhotonView>();
		barricade.AddComponent<SpriteRenderer>();
		// The 4 × 4 box spans x 48 to 52, which puts the Crawler at 51 inside it with a 2D body,
		// so the two touch from the start.
		barricade.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
		barricade.AddComponent<Blocker>();
		var zombie = new GameObject("Crawler");
		zombie.tag = "Zombie";
		zombie.transform.position = new Vector3(51f, 0f, 0f);
		zombie.AddComponent<BoxCollider2D>();
		zombie.AddComponent<Rigidbody2D>();

		var barrel = new GameObject("Barrel");
		barrel.tag = "嘣";
		barrel.layer = LayerMask.NameToLayer("Objects");
		// The barrel stands 0.6 m along -x, which the first test turns the player to face before
		// firing.
		barrel.transform.position = new Vector3(-0.6f, 0.3f, 0f);
		barrel.AddComponent<PhotonView>();
		barrel.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.6f, 0.5f);
		barrel.AddComponent<OB3DExplosiveBarrel>();
	}

	static void Start(int character = 0)
	{
		// The second argument is the one the barricade test sets to 1 for hard difficulty; the
		// third picks the character.
		Level.Start("Outbreak", 0, character, World);
		Level.Player.gameObject.AddComponent<BoxCollider2D>();
		Level.Player.gameObject.AddComponent<Rigidbody2D>();
	}

	[Fact]
	public void WorldObjectsAnswerThePlayerAndTheZombies()
	{
		Start(5);
		Blocker barricade = Find("Barricade").GetComponent<Blocker>();
		// On difficulty 0 the barricade starts at 75 health; it is gone by 9.5 s with the Crawler
		// against it.
		Assert.Equal(75, barricade.health);
		Assert.NotNull(Find("Effect Smoke(Clone)"));
		Host.StepSeconds(9.5f);
		Assert.Null(Find("Barricade"));
		Assert.NotNull(Find("Effect Explosion(Clone)"));

		DoorScript door = Find("Hall Door").GetComponent<DoorScript>();
		Press("Interact");
		Assert.True(door.open);
		// An open door's collider becomes a trigger, so nothing collides with it while it is open.
		Assert.True(door.col.isTrigger);
		Host.StepSeconds(3f);
		// Three seconds after opening, the frame has turned to 90° about y.
		Assert.Equal(90f, door.transform.localEulerAngles.y, 0);
		Host.StepSeconds(0.5f);
		Press("Interact");
		Assert.False(door.open);

		Walk(10f);
		Assert.Equal("Warehouse", Find("PlayerLocationText").GetComponent<Text>().text);
		Assert.Equal("Warehouse", Find("PlayerLocationEnterText").GetComponent<Text>().text);
		Walk(14f);
		Host.StepSeconds(1.3f);
		Assert.Null(Find("Office Cover"));
		Walk(18f);
		Assert.Same(Creak, Find("Creak Spot").GetComponent<AudioSource>().lastPlayedClip);
		Walk(30f);
		Assert.Null(Find("Hall Lit"));
		Assert.NotNull(Find("Hall Dark"));
		Assert.Contains(DMMap.instance.labels, l => l.name == "Hall Dark Label");

		Walk(0f);
		// Turns the player to face -x, toward the barrel.
		Level.Player.transform.rotation = Quaternion.LookRotation(new Vector3(-1f, 0f, 0f));
		Press("Inventory");
		Level.Click("Slot1Button");
		Level.Click("Equip Weapon");
		Level.Click("Exit");
		// Aim is set and never released, so it is still held when Attack is pressed.
		Host.SetAction("Aim", true);
		Host.Step();
		Assert.NotNull(Find("Barrel"));
		Press("Attack");
		Assert.Null(Find("Barrel"));
		// The barrel is no longer found as an active object, but FindAny still finds it, now with
		// its tag cleared to Untagged.
		Assert.Equal("Untagged", FindAny("Barrel").tag);
		Assert.NotNull(Find("Grenade Explosion Big(Clone)"));
	}

	// A held part keeps the turn it started with, even when it started unturned.
	[Fact]
	public void AHeldRotationStaysAtItsStart()
	{
		var held = new GameObject("Sign").AddComponent<OB3DHoldRotation>();
		// The 90° turn is set after the component was added, so the step puts back the identity
		// rotation it had then.
		held.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		Host.Step();
		Assert.Equal(Quaternion.identity, held.transform.localRotation);
	}

	static GameObject Zombie(string name, Vector3 position)
	{
		var zombie = new GameObject(name);
		zombie.tag = "Zombie";
		zombie.transform.position = position;
		zombie.AddComponent<BoxCollider>();
		// A 3D body lets the zombie touch the doors' 3D colliders.
		zombie.AddComponent<Rigidbody>();
		return zombie;
	}

	[Fact]
	public void ALockedDoorStaysShutForPlayerAndZombieAndAnUnlockedOneOpensToAZombie()
	{
		Level.Start("Outbreak", 0, 0, () =>
		{
			// The door built by Level.AddDoor is the one found below as "Door Frame", and this
			// test treats it as locked.
			Level.AddDoor(new Vector3(0f, 1.3f, 1f), 5).gameObject.AddComponent<OB3DZombieDoor>();
			AddDoor(new Vector3(20f, 0f, 0f)).transform.GetChild(0).gameObject.AddComponent<OB3DZombieDoor>();
		});
		DoorScript locked = Find("Door Frame").GetComponent<DoorScript>();
		Press("Interact");
		// The Biter is placed 0.5 m beyond the locked door; after the player's Interact and the
		// zombie's contact, the door must still be shut.
		Zombie("Biter", new Vector3(0f, 1.3f, 1.5f));
		Host.Step(2);
		Assert.False(locked.open);

		// The Crawler is 0.5 m from the unlocked Hall Door's leaf, which carries the zombie-door
		// component.
		Zombie("Crawler", new Vector3(20f, 1.3f, 0.5f));
		Host.Step(2);
		Assert.True(Find("Hall Door").GetComponent<DoorScript>().open);
	}

	// Barricades are put up during play (after the level's setup, which sets the difficulty they read).
	[Fact]
	public void ABarricadeGoesAfterTwentySecondsAndOnHardBreaksInThreeHits()
	{
		// The Crawler at x = 51 touches only the barricade at 50; the one at 60 has no zombie
		// against it.
		Level.Start("Outbreak", 1, 0, () =>
		{
			var zombie = new GameObject("Crawler");
			zombie.tag = "Zombie";
			zombie.transform.position = new Vector3(51f, 0f, 0f);
			zombie.AddComponent<BoxCollider2D>();
			zombie.AddComponent<Rigidbody2D>();
			foreach (string path in new[] { "Effect Smoke", "Effect Explosion" }) Prefab(path);
		});
		foreach (float x in new[] { 50f, 60f })
		{
			var barricade = new GameObject("Barricade " + x);
			barricade.transform.position = new Vector3(x, 0f, 0f);
			barricade.AddComponent<PhotonView>();
			barricade.AddComponent<SpriteRenderer>();
			barricade.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
			barricade.AddComponent<Blocker>();
		}
		Host.Step();
		// On hard the barricade starts at 50 health, against 75 on difficulty 0, and it breaks by
		// 5.5 s.
		Assert.Equal(50, Find("Barricade 50").GetComponent<Blocker>().health);
		Host.StepSeconds(5.5f);
		Assert.Null(Find("Barricade 50"));
		// After 1 frame plus 5.5 s plus 13.5 s, about 19 s, the untouched barricade still stands;
		// by about 20.5 s it is gone.
		Host.StepSeconds(13.5f);
		Assert.NotNull(Find("Barricade 60"));
		Host.StepSeconds(1.5f);
		Assert.Null(Find("Barricade 60"));
	}

	[Fact]
	public void AnAreaShownFromTheStartIsSilentOnFirstEntryAndAnnouncedOnReturn()
	{
		Level.Start("Outbreak", 0, 0, () =>
		{
			Location yard = Trigger2D<Location>("Yard", 10f);
			yard.locationText = "Yard";
			// applyAtStart sets the area text when the level starts without showing the banner.
			yard.applyAtStart = true;
			Trigger2D<Location>("Warehouse Area", 14f).locationText = "Warehouse";
		});
		Level.Player.gameObject.AddComponent<BoxCollider2D>();
		Level.Player.gameObject.AddComponent<Rigidbody2D>();
		Text banner = Find("PlayerLocationEnterText").GetComponent<Text>();
		Assert.Equal("Yard", Find("PlayerLocationText").GetComponent<Text>().text);
		string before = banner.text;
		Walk(10f);
		// Entering the area already shown at the start leaves the banner as it was.
		Assert.Equal(before, banner.text);
		Walk(14f);
		Assert.Equal("Warehouse", banner.text);
		Walk(10f);
		Assert.Equal("Yard", banner.text);
	}

	[Fact]
	public void ASoundEventPlaysOnlyOnce()
	{
		Start();
		Walk(18f);
		AudioSource source = Find("Creak Spot").GetComponent<AudioSource>();
		// The sound event sets the source's range to 3.5 m.
		Assert.Equal(3.5f, source.maxDistance);
		// The clip is replaced before the player re-enters, so a second play would show the new
		// clip; Creak remaining shows it did not play again.
		Find("Creak Spot").GetComponent<SoundEvent>().audioClip = new AudioClip();
		Walk(0f);
		Walk(18f);
		Assert.Same(Creak, source.lastPlayedClip);
	}

	[Fact]
	public void OnlineAnotherPlayersCharacterDoesNotSwitchTheLocalAreas()
	{
		Level.StartOnline(0, World);
		var other = new GameObject("Other Player");
		other.tag = "Player";
		// Owner id 2 marks this character as another player's, not the local one.
		other.AddComponent<PhotonView>().ownerId = 2;
		other.AddComponent<BoxCollider>();
		// A kinematic body lets the test move it by transform while it still sets off triggers.
		other.AddComponent<Rigidbody>().isKinematic = true;
		other.AddComponent<BoxCollider2D>();
		other.AddComponent<Rigidbody2D>();
		string area = Find("PlayerLocationText").GetComponent<Text>().text;
		foreach (float x in new[] { 10f, 14f, 30f })
		{
			other.transform.position = new Vector3(x, 0f, 0f);
			Host.Step(2);
		}
		// The 1.5 s wait outlasts the 1.3 s the Office Cover took to go in the first test, so its
		// still being there is meaningful.
		Host.StepSeconds(1.5f);
		Assert.Equal(area, Find("PlayerLocationText").GetComponent<Text>().text);
		Assert.NotNull(Find("Office Cover"));
		Assert.NotNull(Find("Hall Lit"));
	}
}
