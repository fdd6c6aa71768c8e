using System.Linq;
using DMM;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelStartTests : WorldTest
{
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
		Assert.Equal("Kraus Shipping Industries", Level.Text("PlayerMiddleAlertText"));
		Assert.Equal("Find an escape route that avoids the city streets.", Level.Text("Inspection Text"));
		Assert.Contains("Search the Central Hub", Level.Text("PlayerObjectiveText"));
		Assert.Equal("Kraus Shipping", Level.Text("Map Location"));
	}

	[Fact]
	public void ObjectsAboveTheDifficultyGoAndConsumablesAndEnemiesAreThinned()
	{
		Level.Start("Outbreak", 1, 0, () =>
		{
			for (int i = 0; i < 10; i++) Level.AddItem(2, 5, new Vector3(i, 0f, 5f));
			Level.AddItem(2, 5, new Vector3(0f, 0f, 6f)).cullExempt = true;
			Level.AddItem(13, 1, new Vector3(1f, 0f, 6f));
			Level.AddItem(12, 5, new Vector3(2f, 0f, 6f));
			Level.AddItem(13, 1, new Vector3(3f, 0f, 6f), 2);
			Level.AddNote(new Vector3(4f, 0f, 6f), "Hard mode only").difficulty = 2;
			Level.AddLock("1", new Vector3(5f, 0f, 6f), 2);
			for (int i = 0; i < 10; i++) Level.AddEnemy(new Vector3(i, 0f, 20f));
			Level.AddEnemy(new Vector3(0f, 0f, 22f), 2);
		});
		Item[] items = Object.FindObjectsOfType<Item>();
		Assert.Equal(7, items.Count(i => i.item.name == 2 && !i.cullExempt));
		Assert.Single(items, i => i.cullExempt);
		Assert.Single(items, i => i.item.name == 13);
		Assert.DoesNotContain(items, i => i.item.name == 12);
		Assert.Empty(Object.FindObjectsOfType<Note>());
		Assert.Empty(Object.FindObjectsOfType<Lock>());
		Assert.Equal(8, Object.FindObjectsOfType<Zombie>().Length);
	}

	[Fact]
	public void EquippedPerksAddTheirGearAfterTheCharactersOwn()
	{
		PlayerPrefs.SetInt("l0", OB3DXPSystem.Perks.KNIFE);
		PlayerPrefs.SetInt("l1", OB3DXPSystem.Perks.INVENTORY);
		PlayerPrefs.SetInt("l2", OB3DXPSystem.Perks.LOCKPICK);
		Level.Start("Outbreak", 0, 0);
		GamePlayer p = Level.Player.player;
		Assert.Equal(28, p.inventory.items[0].name);
		Assert.Equal(17, p.inventory.items[1].name);
		Assert.Equal(20, p.inventory.items[1].count);
		Assert.Equal(6, p.inventory.inventorySize);
		Assert.True(p.lockpick);
		Assert.Equal(1, PhotonNetwork.player.customProperties["invplus"]);
	}

	[Fact]
	public void ALevelWithoutSpawnPointsReturnsToTheMainMenu()
	{
		Level.Start("Outbreak", content: () => { foreach (GameObject s in GameObject.FindGameObjectsWithTag("Spawn")) Object.DestroyImmediate(s); });
		Assert.Equal("MainMenu", Host.UnbuiltScene);
		Assert.False(PhotonNetwork.offlineMode);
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

public class InteractTests : WorldTest
{
	static string Inspection() { return Level.Text("Inspection Text"); }

	[Fact]
	public void AnItemInFrontIsPickedUpThroughThePrompt()
	{
		Item item = null;
		Level.Start(content: () => item = Level.AddItem(2, 10, Level.InFront));
		Level.Press("Interact");
		InventoryController inventory = Level.Game.inventoryController;
		Assert.Equal(2, inventory.mode);
		Assert.Equal("Will you pick up the <color=yellow>Handgun Bullets</color>?", Level.Text("Choice Text"));
		Host.StepSeconds(0.2f);
		Level.Click("Yes Choice");
		Host.Step();
		Assert.False(item);
		Assert.False(inventory.inUse);
		Assert.Equal(2, Level.Player.player.inventory.items[1].name);
		Assert.Equal(10, Level.Player.player.inventory.items[1].count);
		Assert.False(Level.Player.player.blockPlayerAction);
	}

	[Fact]
	public void NoReleasesTheItemAndAFullInventoryRefusesIt()
	{
		Item item = null;
		Level.Start(content: () => item = Level.AddItem(13, 1, Level.InFront));
		Level.Press("Interact");
		Host.StepSeconds(0.2f);
		Level.Click("No Choice");
		Assert.False(item.underContention);
		Assert.False(Level.Game.inventoryController.inUse);
		Assert.Equal(0, Level.Player.player.inventory.items[1].name);

		for (int i = 1; i < 4; i++) Level.Player.player.inventory.items[i] = new InventoryItem(20 + i, 1);
		Host.StepSeconds(1f);
		Level.Press("Interact");
		Assert.False(Level.Game.inventoryController.inUse);
		Assert.Equal("Not enough inventory space to pick\nup the <color=yellow>Silver Key</color>.", Inspection());
	}

	[Fact]
	public void ALockOpensTheKeypadAndALockpickOpensAPickableLockAtOnce()
	{
		Lock locked = null;
		Level.Start(content: () => locked = Level.AddLock("123", Level.InFront));
		Level.Press("Interact");
		Assert.True(Level.Game.lockController.inUse);
		Assert.True(locked.underContention);
		Level.Click("Exit Lock");
		Assert.False(locked.underContention);

		locked.lockPickable = true;
		Level.Player.player.lockpick = true;
		Host.StepSeconds(1f);
		Level.Press("Interact");
		Assert.True(locked.alreadyUnlocked);
		Assert.False(Level.Game.lockController.inUse);
		Assert.Equal("You released the lock.", Inspection());
	}

	[Fact]
	public void ADoorListsWhatItStillNeedsAndOpensWhenAllIsUsedOnIt()
	{
		Door door = null;
		Level.Start(content: () => door = Level.AddDoor(Level.InFront, 13, 14));
		DoorScript frame = door.GetComponentInParent<DoorScript>();
		Level.Press("Interact");
		Assert.Equal("I'll need the <color=yellow>Silver Key</color> and <color=yellow>Gold Key</color> to use it.", Inspection());

		Level.Player.player.inventory.items[1] = new InventoryItem(13, 1);
		Level.Player.player.inventory.items[2] = new InventoryItem(14, 1);
		Host.StepSeconds(1f);
		Level.Press("Inventory");
		Level.Click("Slot2Button");
		Level.Click("Use");
		Host.StepSeconds(1f);
		Level.Press("Interact");
		Assert.Equal("I'll need the <color=yellow>Gold Key</color> to use it.", Inspection());
		Assert.False(frame.open);

		Host.StepSeconds(1f);
		Level.Press("Inventory");
		Level.Click("Slot2Button");
		Level.Click("Use");
		Host.Step();
		Assert.True(frame.open);
		Assert.False(door);
		Assert.Equal(0, Level.Player.player.inventory.items[1].name);
	}

	[Fact]
	public void WalkingIntoAnEntryInterestShowsItAndSetsItsObjective()
	{
		Interest interest = null;
		Level.Start(content: () =>
		{
			interest = Level.AddInterest("Smells of smoke.", new Vector3(0f, 0.5f, 3f));
			interest.onEntry = true;
			interest.objectiveOnEntry = "Find the fire";
			interest.GetComponent<BoxCollider>().isTrigger = true;
		});
		Host.SetAction("Move Vertical", true);
		Host.StepSeconds(1f);
		Host.SetAction("Move Vertical", false);
		Host.Step();
		Assert.Equal("Smells of smoke.", Inspection());
		Assert.Contains("Find the fire", Level.Text("PlayerObjectiveText"));
		Assert.False(interest);
	}

	[Fact]
	public void AnInterestShowsItsTextSellsItsItemForScoreOrWinsTheRound()
	{
		Interest shop = null;
		Level.Start(content: () =>
		{
			shop = Level.AddInterest("A vending machine.", Level.InFront);
			shop.purchasable = true;
			shop.itemToPurchase = 2;
			shop.itemToPurchaseCount = 15;
			shop.itemToPurchaseCost = 100;
		});
		Level.Press("Interact");
		Assert.Equal("Not enough points to purchase the <color=yellow>Handgun Bullets</color>.", Inspection());

		PhotonNetwork.player.SetScore(150);
		Host.StepSeconds(1f);
		Level.Press("Interact");
		Assert.Equal(50, PhotonNetwork.player.GetScore());
		Assert.Equal(200, shop.itemToPurchaseCost);
		Assert.Equal(2, Level.Player.player.inventory.items[1].name);

		shop.purchasable = false;
		Host.StepSeconds(1f);
		Level.Press("Interact");
		Assert.Equal("A vending machine.", Inspection());
		Assert.True(shop.viewed);

		shop.victory = true;
		Host.StepSeconds(1f);
		Level.Press("Interact");
		Assert.True(Level.Game.victoryController.inUse);
		Assert.Equal(VictoryController.EndState.VICTORY, Level.Game.victoryController.state);
	}
}

public class InventoryTests : WorldTest
{
	static InventorySystem Bag { get { return Level.Player.player.inventory; } }
	static string Items() { return string.Join(" ", Bag.items.Select(i => i.name + "x" + i.count)); }
	static object Prop(string key) { return PhotonNetwork.player.customProperties[key]; }

	// Opens the inventory on its action with the given items in slots 1.. (slot 0 holds the character's own).
	static void Open(params int[] nameCount)
	{
		for (int i = 0; i < nameCount.Length; i += 2) Bag.items[1 + i / 2] = new InventoryItem(nameCount[i], nameCount[i + 1]);
		Host.StepSeconds(0.6f);
		Level.Press("Inventory");
	}

	static void Combine(int first, int second)
	{
		Level.Click("Slot" + first + "Button");
		Level.Click("Combine");
		Level.Click("Slot" + second + "Button");
	}

	[Fact]
	public void TheInventoryOpensOnItsActionAndEquipsTheGunOnTheController()
	{
		Level.Start(character: 5);
		Open();
		Assert.True(GameObject.Find("InventoryView"));
		Assert.True(Level.Player.player.blockPlayerAction);
		Level.Click("Slot1Button");
		Level.Click("Equip Weapon");
		Assert.Equal("E", Level.Text("Slot1Name"));
		Level.Press("Cancel");
		var tpc = Level.Player.GetComponent<Opsive.ThirdPersonController.Inventory>();
		Assert.False(Level.Game.inventoryController.inUse);
		Assert.Same(tpc.itemTypes[0], tpc.CurrentItemType);
		Assert.Equal(15, tpc.GetItemCount(tpc.CurrentItemType, true));

		Open();
		Level.Click("Slot1Button");
		Level.Click("Equip Weapon");
		Level.Press("Cancel");
		Assert.Null(tpc.CurrentItemType);
		Assert.Equal(-1, Bag.equippedItem);
	}

	[Fact]
	public void TheGamepadActsOnTheFocusedSlot()
	{
		Level.Start(character: 5);
		Open(2, 7);
		Level.Press("InvUseEquip");
		Assert.Equal(0, Bag.equippedItem);
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GameObject.Find("Slot2Button"));
		Level.Press("丢弃");
		Assert.Equal(7, Object.FindObjectsOfType<Item>().Single().item.count);
		Assert.Equal(0, Bag.items[1].name);
	}

	[Fact]
	public void HealingRestoresOrCuresAndIsKeptWhenItWouldDoNothing()
	{
		Level.Start(character: 2);
		Open(6, 1);
		Level.Click("Slot1Button");
		Level.Click("Use");
		Assert.Equal("You're in perfect health.<BR>There is no reason to use the <color=yellow>Painkillers</color>.".Replace("<BR>", "\n"), Level.Text("Inspection Text"));
		Assert.Equal(4, Bag.items[0].name);

		Level.Player.player.health = 50;
		Level.Click("Slot1Button");
		Level.Click("Use");
		Assert.Equal(130, Level.Player.player.health);
		Assert.Equal(130, Prop("Health"));
		Assert.Equal("6x1 0x0", Items().Substring(0, 7));
		Assert.Equal(6, Prop("Slot0Name"));

		Level.Player.player.poisoned = true;
		Level.Click("Slot1Button");
		Level.Click("Use");
		Assert.False(Level.Player.player.poisoned);
		Assert.Equal(0, Prop("Poison"));
		Assert.Equal(0, Bag.items[0].name);
	}

	[Fact]
	public void CombiningMergesAmmoReloadsAndUnloads()
	{
		Level.Start(character: 5);
		Bag.items[0].count = 10;
		Open(2, 3, 2, 40);
		Combine(2, 3);
		Assert.Equal("1x10 2x43 0x0", Items().Substring(0, 13));
		Assert.Equal(0, Prop("Slot2Name"));

		Combine(2, 1);
		Assert.Equal("1x15 2x38 0x0", Items().Substring(0, 13));
		Assert.Equal(15, Prop("Slot0Count"));
		Assert.Equal(38, Prop("Slot1Count"));

		Combine(1, 3);
		Assert.Equal("1x0 2x50 2x3 0x0", Items().Substring(0, 16));
		Assert.Equal(3, Prop("Slot2Count"));
	}

	[Fact]
	public void HerbsCombineIntoARemedyAndTheRemedyWithMedicineIntoAnAidKit()
	{
		Level.Start(character: 2);
		Open(5, 1, 6, 1);
		Combine(2, 1);
		Assert.Equal("7x1 6x1 0x0", Items().Substring(0, 11));
		Combine(2, 1);
		Assert.Equal("10x1 0x0", Items().Substring(0, 8));
		Assert.Equal(10, Prop("Slot0Name"));
		Assert.Equal(0, Prop("Slot1Name"));
	}

	[Fact]
	public void DiscardDropsThePickupButNotTheEquippedWeapon()
	{
		Level.Start(character: 5);
		Open(2, 7);
		Level.Click("Slot2Button");
		Level.Click("Discard");
		Item dropped = Object.FindObjectsOfType<Item>().Single();
		Assert.Equal(2, dropped.item.name);
		Assert.Equal(7, dropped.item.count);
		Assert.Equal(0, Bag.items[1].name);
		Assert.Equal(0, Prop("Slot1Name"));

		Level.Click("Slot1Button");
		Level.Click("Equip Weapon");
		Level.Click("Slot1Button");
		Level.Click("Discard");
		Assert.Equal(1, Bag.items[0].name);
		Assert.Single(Object.FindObjectsOfType<Item>());
	}
}

public class NoteTests : WorldTest
{
	[Fact]
	public void ANotePagesForwardAndBackAndItsLastNextExits()
	{
		Level.Start(content: () => Level.AddNote(Level.InFront, "One", "Two", "Three"));
		Level.Press("Interact");
		Level.Click("Next Page");
		Assert.Equal("One", Level.Text("Note Content"));
		Host.StepSeconds(0.2f);
		Level.Click("Previous Page");
		Assert.Equal("One", Level.Text("Note Content"));
		Level.Click("Next Page");
		Level.Click("Next Page");
		Assert.Equal("Three", Level.Text("Note Content"));
		Assert.Equal("Exit", Level.Text("Next Page Text"));
		Level.Click("Previous Page");
		Assert.Equal("Two", Level.Text("Note Content"));
		Assert.Equal("Next", Level.Text("Next Page Text"));
		Level.Click("Next Page");
		Level.Click("Next Page");
		Assert.False(Level.Game.noteController.inUse);
		Assert.Null(GameObject.Find("NoteView"));
		Assert.False(Level.Player.player.blockPlayerAction);
	}
}

public class KeypadTests : WorldTest
{
	static string Header() { return Level.Text("Lock Header"); }

	[Fact]
	public void TheRightCodeUnlocksWithItsRewards()
	{
		Lock locked = null;
		GameObject gate = null, wall = null;
		Level.Start(content: () =>
		{
			locked = Level.AddLock("4721", Level.InFront);
			gate = new GameObject("Gate");
			gate.SetActive(false);
			wall = new GameObject("Wall");
			wall.AddComponent<PhotonView>();
			locked.activateOnSuccess = new[] { gate };
			locked.destroyOnSuccess = new[] { wall };
			locked.itemsOnSuccess = new[] { new InventoryItem(13, 1) };
			locked.objectiveOnUnlock = "Open the gate";
		});
		Level.Press("Interact");
		Host.StepSeconds(0.2f);
		Level.Click("4 Digit");
		Level.Click("8 Digit");
		Level.Click("Backspace");
		Assert.Equal("4", Header());
		Level.Click("7 Digit");
		Host.SetKey(KeyCode.Alpha2, true);
		Host.Step();
		Host.SetKey(KeyCode.Alpha2, false);
		Level.Click("1 Digit");
		Host.Step();
		Assert.True(locked.alreadyUnlocked);
		Assert.False(Level.Game.lockController.inUse);
		Assert.True(gate.activeSelf);
		Assert.False(wall);
		Assert.Equal(13, Object.FindObjectsOfType<Item>().Single().item.name);
		Assert.Contains("Open the gate", Level.Text("PlayerObjectiveText"));
		Assert.False(Level.Player.player.blockPlayerAction);
	}

	[Fact]
	public void AWrongCodeKeepsTheLockAndEntryStopsAtEightDigits()
	{
		Lock locked = null;
		Level.Start(content: () => locked = Level.AddLock("123", Level.InFront));
		Level.Press("Interact");
		Level.Click("1 Digit");
		Assert.Equal("", Header());
		Host.StepSeconds(0.2f);
		for (int i = 0; i < 10; i++) Level.Click("9 Digit");
		Assert.Equal("99999999", Header());
		Assert.False(locked.alreadyUnlocked);
		Assert.True(Level.Game.lockController.inUse);
	}
}

public class MapTests : WorldTest
{
	[Fact]
	public void TheMapFadesOpenPansAndZoomsThenFadesClosed()
	{
		Level.Start();
		DMMap map = DMMap.instance;
		Level.Press("Map");
		Assert.False(map.gameObject.activeSelf);
		Assert.True(Level.Player.player.blockPlayerAction);
		Host.StepSeconds(1f);
		Assert.True(map.gameObject.activeSelf);
		Assert.True(GameObject.Find("Map Fader").GetComponent<Image>().color.a <= 0f);

		Host.SetActionAxis("Horizontal", -1f);
		Host.SetActionAxis("Fire1", 1f);
		Host.StepSeconds(4.5f);
		Host.SetActionAxis("Horizontal", 0f);
		Host.SetActionAxis("Fire1", 0f);
		Assert.Equal(-100f, map.scrollOffset.x);
		Assert.Equal(34f, map.configs[map.loadedConfig].zoom);
		Host.SetActionAxis("Fire2", 1f);
		Host.StepSeconds(1f);
		Host.SetActionAxis("Fire2", 0f);
		Assert.Equal(59f, map.configs[map.loadedConfig].zoom, 0);

		Level.Press("Map");
		Host.StepSeconds(1f);
		Assert.False(map.gameObject.activeSelf);
		Assert.False(Level.Player.player.blockPlayerAction);
		Assert.False(Level.Game.mapController.IsMapEnabled());
	}
}
