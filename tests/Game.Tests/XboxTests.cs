/*
 * Checks Xbox save handling: XboxOnePlayerPrefs keeps long-term values and short-term ones, and
 * Save and Load turn the long-term values and the XBLiveServices inventory into a byte block and
 * back. Services builds the main-menu services object, then calls Init so every test starts from
 * cleared long-term values. Tests fill values, save, clear, load a full or cut block, and compare.
 * Others check that the services object survives scene changes, that ClearShortTerm keeps
 * long-term keys, and how items are added, consumed and awarded.
 */
using System.Linq;
using Assets;
using UnityEngine;
using Xunit;

public class XboxTests : WorldTest
{
	// The services object as the main menu holds it, with the long-term values cleared.
	static XBLiveServices Services()
	{
		XBLiveServices xbl = null;
		Host.BuildScene("MainMenu", () => xbl = new GameObject("XboxLiveServices").AddComponent<XBLiveServices>());
		XboxOnePlayerPrefs.Init();
		return xbl;
	}

	/// <summary>
	/// 17 named keys plus one key for each letter of "lkihse" paired with each digit 0 to 4 (6 × 5
	/// = 30), 47 ints in all.
	/// </summary>
	static readonly string[] ints = new[] { "ambientAudio.txt", "defaultRegion.txt", "allowPause.txt", "defaultControls.txt",
		"story.txt", "sk.txt", "fl.txt", "lp.txt", "defaultCharacter.txt", "vibration.txt", "controlsScreen.txt",
		"lydiaXP.txt", "kaneXP.txt", "ivyXP.txt", "harryXP.txt", "hankXP.txt", "elenaXP.txt" }
		.Concat(from c in "lkihse" from s in "01234" select c.ToString() + s).ToArray();
	static readonly string[] floats = { "turnSensitivity.txt", "brightness.txt", "globalAudio.txt", "voiceAudio.txt" };
	static readonly int[] items = { 1, 28, 31, 32, 34, 8, 15, 35, 11, 36, 37, 17, 29, 30, 2, 9, 16, 38, 12, 4, 5, 6, 7, 10, 3 };

	[Fact]
	public void SaveGivesThe304ByteBlockAndLoadRestoresEveryValue()
	{
		XBLiveServices xbl = Services();
		int n = 0;
		// ++n runs on through ints, floats and items (1 to 47, 48 to 51 divided by 100, then 52 to
		// 76), so each value is distinct and any misplaced value fails its assert.
		foreach (string k in ints) XboxOnePlayerPrefs.SetInt(k, ++n);
		foreach (string k in floats) XboxOnePlayerPrefs.SetFloat(k, ++n / 100f);
		foreach (int id in items) xbl.AddItemToInventory(id, ++n);
		byte[] save = XboxOnePlayerPrefs.Save();
		Assert.Equal(304, save.Length);

		XboxOnePlayerPrefs.Init();
		// After Init, a long-term int that was never set reads -1, and the inventory is empty.
		Assert.Equal(-1, XboxOnePlayerPrefs.GetInt("e4"));
		Assert.Empty(xbl.GetInventory().items);
		XboxOnePlayerPrefs.Load(save);
		n = 0;
		foreach (string k in ints) Assert.Equal(++n, XboxOnePlayerPrefs.GetInt(k));
		foreach (string k in floats) Assert.Equal(++n / 100f, XboxOnePlayerPrefs.GetFloat(k));
		foreach (int id in items) Assert.Equal(++n, xbl.GetInventory().FindItem(id).count);
	}

	[Fact]
	public void ABlockEndingAfterTheStoryValueLoadsItsItemsAndKeepsTheXP()
	{
		XBLiveServices xbl = Services();
		XboxOnePlayerPrefs.SetInt("story.txt", 1);
		xbl.AddItemToInventory(2, 3);
		// The block is cut at 156 bytes; it still carries story.txt and the items, while XP set
		// after Init survives the Load.
		byte[] save = XboxOnePlayerPrefs.Save().Take(156).ToArray();

		XboxOnePlayerPrefs.Init();
		XboxOnePlayerPrefs.SetInt("kaneXP.txt", 300);
		XboxOnePlayerPrefs.Load(save);
		Assert.Equal(1, XboxOnePlayerPrefs.GetInt("story.txt"));
		Assert.Equal(3, xbl.GetInventory().FindItem(2).count);
		Assert.Equal(300, XboxOnePlayerPrefs.GetInt("kaneXP.txt"));
	}

	[Fact]
	public void TheServicesObjectOutlivesItsFirstFrameAndTheMenuSoALaterSceneCanSave()
	{
		XBLiveServices xbl = Services();
		// One frame runs before the Options scene is built, so the same object found afterwards
		// shows it outlived both its first frame and the menu.
		Host.Step();
		Host.BuildScene("Options", () => { });
		Assert.Same(xbl, GameObject.Find("XboxLiveServices").GetComponent<XBLiveServices>());
		Assert.Equal(304, XboxOnePlayerPrefs.Save().Length);
	}

	[Fact]
	public void ShortTermValuesKeepTheirDefaultsAndGoWithClearShortTermWhileLongTermOnesStay()
	{
		Services();
		XboxOnePlayerPrefs.SetInt("kills", 7);
		XboxOnePlayerPrefs.SetFloat("fov", 0.5f);
		XboxOnePlayerPrefs.SetString("name", "a");
		XboxOnePlayerPrefs.SetInt("story.txt", 1);
		XboxOnePlayerPrefs.SetFloat("brightness.txt", 0.3f);
		Assert.Equal(7, XboxOnePlayerPrefs.GetInt("kills"));
		Assert.Equal(0.5f, XboxOnePlayerPrefs.GetFloat("fov"));
		Assert.Equal("a", XboxOnePlayerPrefs.GetString("name"));
		// The second argument is returned for a key that was never set.
		Assert.Equal(3, XboxOnePlayerPrefs.GetInt("other", 3));

		// DeleteKey and ClearShortTerm leave long-term keys in place: story.txt stays 1 and
		// brightness.txt stays 0.3, while the short-term keys fall back to 0, 0 and "".
		XboxOnePlayerPrefs.DeleteKey("story.txt");
		XboxOnePlayerPrefs.ClearShortTerm();
		Assert.Equal(0, XboxOnePlayerPrefs.GetInt("kills"));
		Assert.Equal(0f, XboxOnePlayerPrefs.GetFloat("fov"));
		Assert.Equal("", XboxOnePlayerPrefs.GetString("name"));
		Assert.Equal(1, XboxOnePlayerPrefs.GetInt("story.txt"));
		Assert.Equal(0.3f, XboxOnePlayerPrefs.GetFloat("brightness.txt"));
	}

	[Fact]
	public void TheInventoryAddsAwardsFromItsPoolAndConsumesOneAtATimeIntoThePlayersPack()
	{
		Level.Start();
		XBLiveServices xbl = new GameObject("XboxLiveServices").AddComponent<XBLiveServices>();
		XboxOnePlayerPrefs.Init();
		// The pool holds 25 item entries, as many as the save test's item list.
		Assert.Equal(25, xbl.GetInventory().items.Count);
		Assert.False(xbl.DoesPlayerHaveItem(2));
		xbl.AddItemToInventory(2, 2);
		xbl.AddItemToInventory(2, 1);
		// The stock after 2 + 1 is 3; consuming 1 leaves 2, and the player's pack gets an item 2
		// entry with count 45.
		Assert.True(xbl.ConsumeItem(2, 1));
		Assert.Equal(2, xbl.GetInventory().FindItem(2).count);
		Assert.Contains(Level.Player.player.inventory.items, i => i.name == 2 && i.count == 45);
		// Item 9 was never added, so consuming it fails.
		Assert.False(xbl.ConsumeItem(9, 1));

		int reward, count;
		xbl.AwardRandomItem(4, out reward, out count);
		Assert.Equal(4, count);
		Assert.True(xbl.DoesPlayerHaveItem(reward));
		// The award reports 4 of a random item that the player now has, and the pool still has 25
		// entries.
		Assert.Equal(25, xbl.GetInventory().items.Count);
	}
}
