/*
 * Checks the stats-and-achievements component against the Steam user-stats API: each test builds
 * the component in a title scene and steps frames so it has its values. It raises stats, steps
 * again, and reads back what was stored and which achievements were unlocked. A reload test
 * destroys the object and builds a new one, which must read the stored values back. Stat-gated
 * menu buttons and per-character XP through OB3DXPSystem read these same stats, so those tests
 * also get their component from Stats() first.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SteamStatsTests : WorldTest
{
	/// <summary>
	/// The base WorldTest constructor runs before this body, so its Host.Reset cannot undo the
	/// initialized flag set here.
	/// </summary>
	public SteamStatsTests() { SteamManager.SetInitializedForTest(true); }

	// The title scene's stats object (it survives scene loads): it asks for the stats and has them a frame later.
	static SteamStatsAndAchievements Stats()
	{
		SteamStatsAndAchievements stats = null;
		Host.BuildScene("TitleScreen", () => stats = new GameObject("SteamStatsAndAchievements").AddComponent<SteamStatsAndAchievements>());
		// Two frames let the request and its answer both land; a test that reads GetStatValue
		// straight after Stats(), as the reload check does, depends on them.
		Host.Step(2);
		return stats;
	}

	/// <summary>
	/// Both helpers read the Steam API directly rather than the component, so the asserts check
	/// what was actually stored; achievement names are the enum member names.
	/// </summary>
	static int Stored(string name) { int v; SteamUserStats.GetStat(name, out v); return v; }
	static bool Unlocked(Achievement a) { bool b; SteamUserStats.GetAchievement(a.ToString(), out b); return b; }

	[Fact]
	public void KillsAreStoredAndUnlockTheirAchievementsOnceAndTheNextRunReceivesThem()
	{
		SteamStatsAndAchievements stats = Stats();
		// 120 passes the thresholds at 1 and 100 but not 1000, so exactly two kill achievements
		// should unlock.
		stats.IncrementStat((int)Stat.ALL_KILLS, 120, true);
		Host.Step(2);
		Assert.Equal(120, Stored("ALL_KILLS"));
		Assert.True(Unlocked(Achievement.FIRST_KILL));
		Assert.True(Unlocked(Achievement.HUNDRED_KILLS));
		Assert.False(Unlocked(Achievement.THOUSAND_KILLS));
		Assert.Contains("Achievement 'HUNDRED_KILLS' unlocked!", Host.Log);

		// DestroyImmediate removes the surviving object now, so the next Stats() builds a new
		// component that can only know 120 by reading it from storage.
		Object.DestroyImmediate(stats.gameObject);
		stats = Stats();
		Assert.Equal(120, stats.GetStatValue((int)Stat.ALL_KILLS));
		Assert.True(stats.GetAchUnlocked((int)Achievement.HUNDRED_KILLS));
		stats.IncrementStat(Stat.ALL_KILLS, 1);
		Host.Step(3);
		Assert.Equal(121, Stored("ALL_KILLS"));
		// Only FIRST_KILL and HUNDRED_KILLS were ever announced, so a count of 2 shows the reload
		// and the extra kill re-announced nothing.
		Assert.Equal(2, Host.Log.Count(l => l.StartsWith("Achievement Unlocked!")));
	}

	[Fact]
	public void EachAchievementUnlocksAtItsThreshold()
	{
		SteamStatsAndAchievements stats = Stats();
		// Each row gives a stat, the value at which it unlocks its achievement, and that
		// achievement; rows on the same stat must rise, or the step below would need a negative
		// increment.
		var cases = new (Stat stat, int at, Achievement ach)[] {
			(Stat.ALL_KILLS, 1, Achievement.FIRST_KILL), (Stat.ALL_KILLS, 100, Achievement.HUNDRED_KILLS),
			(Stat.ALL_KILLS, 1000, Achievement.THOUSAND_KILLS), (Stat.TOTAL_DEATHS, 1, Achievement.FIRST_DEATH),
			(Stat.HEAL_USED, 1, Achievement.FIRST_HEAL), (Stat.HEAL_USED, 20, Achievement.TWENTY_HEALS),
			(Stat.PUZZLE_USED, 1, Achievement.FIRST_PUZZLE), (Stat.PUZZLE_USED, 100, Achievement.HUNDRED_PUZZLES),
			(Stat.SCENARIOS_CLEARED, 1, Achievement.FIRST_CLEAR), (Stat.SCENARIOS_CLEARED, 10, Achievement.TEN_CLEARS),
			(Stat.TUTORIAL_CLEARS, 1, Achievement.TUTORIAL_CLEAR), (Stat.OUTBREAK_CLEARS, 1, Achievement.OUTBREAK_CLEAR),
			(Stat.URBAN_CLEARS, 1, Achievement.URBAN_CLEAR), (Stat.CHASMAL_CLEARS, 1, Achievement.CHASMAL_CLEAR),
			(Stat.MIASMA_CLEARS, 1, Achievement.MIASMA_CLEAR), (Stat.ENKINDLE_CLEARS, 1, Achievement.ENKINDLE_CLEAR),
			(Stat.MAX_WAVE, 2, Achievement.FIRST_WAVE), (Stat.MAX_WAVE, 11, Achievement.TENTH_WAVE) };
		foreach (var c in cases)
		{
			// Raises the stat from its current value to one below the threshold: for
			// HUNDRED_KILLS, after the row at 1 the value is 1, so it adds 100 - 1 - 1 = 98 and
			// reaches 99.
			stats.IncrementStat(c.stat, c.at - 1 - stats.GetStatValue((int)c.stat));
			Host.Step();
			Assert.False(Unlocked(c.ach), c.ach + " before " + c.at);
			stats.IncrementStat(c.stat, 1);
			Host.Step();
			Assert.True(Unlocked(c.ach), c.ach + " at " + c.at);
		}
	}

	// A menu button gated by stats (stats[i] must reach values[i]); the stats object came from the title scene.
	static void Gate(string name, int[] stats, int[] values)
	{
		var go = new GameObject(name);
		// The button starts disabled, so any interactable button afterwards was switched on by the
		// gate.
		go.AddComponent<Button>().interactable = false;
		var gate = go.AddComponent<StatRequiredToEnable>();
		gate.stats = stats;
		gate.values = values;
	}

	[Fact]
	public void AButtonIsDisabledWhileAnyOfItsStatsIsBelowItsValue()
	{
		// With ALL_KILLS still 0 in this fresh world, "Met" needs 3 ≥ 3, "Short" fails 3 < 4, and
		// "Second short" fails on its second stat despite meeting its first.
		Stats().IncrementStat(Stat.SCENARIOS_CLEARED, 3);
		Host.BuildScene("SinglePlayer", () =>
		{
			Gate("Met", new[] { (int)Stat.SCENARIOS_CLEARED }, new[] { 3 });
			Gate("Short", new[] { (int)Stat.SCENARIOS_CLEARED }, new[] { 4 });
			Gate("Second short", new[] { (int)Stat.SCENARIOS_CLEARED, (int)Stat.ALL_KILLS }, new[] { 1, 1 });
		});
		Host.Step();
		Assert.True(GameObject.Find("Met").GetComponent<Button>().interactable);
		Assert.False(GameObject.Find("Short").GetComponent<Button>().interactable);
		Assert.False(GameObject.Find("Second short").GetComponent<Button>().interactable);
	}

	[Fact]
	public void XPIsAwardedToEachCharactersOwnStatAndReadBack()
	{
		Stats();
		var xp = new GameObject("XP").AddComponent<OB3DXPSystem>();
		// Character c gets 10 × (c + 1): character 0 gets 10 and character 5 gets 60, so every
		// slot holds a different value.
		for (int c = 0; c < 6; c++) xp.AwardXP(c, 10 * (c + 1), 100);
		Host.Step();
		string[] names = { "XP_LYDIA", "XP_KANE", "XP_IVY", "XP_HARRY", "XP_HANK", "XP_ELENA" };
		for (int c = 0; c < 6; c++)
		{
			Assert.Equal(10 * (c + 1), Stored(names[c]));
			Assert.Equal(10 * (c + 1), xp.GetXP(c));
		}
	}

	[Fact]
	public void NoXPForTheDeadOutOfBoundsAwardsPastTheTopOrInTheTutorial()
	{
		SteamStatsAndAchievements stats = Stats();
		var xp = new GameObject("XP").AddComponent<OB3DXPSystem>();
		// These three awards are refused: one with 0 as its last argument (the dead case in the
		// test's name), one of 1000 and one of -5.
		xp.AwardXP(1, 10, 0);
		xp.AwardXP(1, 1000, 100);
		xp.AwardXP(1, -5, 100);
		Assert.Equal(0, xp.GetXP(1));
		// With XP_KANE set to 31501 directly, a further award of 10 leaves it unchanged.
		stats.IncrementStat(Stat.XP_KANE, 31501);
		xp.AwardXP(1, 10, 100);
		Assert.Equal(31501, xp.GetXP(1));

		// The callback replaces xp with an XP object built in the Tutorial scene, where an award
		// to character 0 leaves nothing.
		Host.BuildScene("Tutorial", () => xp = new GameObject("XP").AddComponent<OB3DXPSystem>());
		xp.AwardXP(0, 10, 100);
		Assert.Equal(0, xp.GetXP(0));
	}
}
