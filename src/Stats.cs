/// <summary>
/// Names integer slots for game statistics: kills, scenario clears and failures, shots fired, hit
/// and missed, criticals, heal and puzzle uses, deaths, clears per difficulty and per named
/// scenario, highest wave, and experience per character. The ids are not contiguous: 5, 6, 19 and
/// 23 are not used here, so a new stat needs an id that no constant already holds.
/// </summary>
public class Stats{
	public const int STAT_ALL_KILLS = 0;
	public const int STAT_SCENARIOS_CLEARED = 1;
	public const int STAT_SCENARIOS_FAILED = 2;
	public const int STAT_ZOMBIE_KILLS = 3;
	public const int STAT_BRUTE_KILLS = 4;
	public const int STAT_TOTAL_FIRE = 7;
	public const int STAT_TOTAL_FIRE_HIT = 8;
	public const int STAT_TOTAL_FIRE_MISS = 9;
	public const int STAT_HEAL_USED = 10;
	public const int STAT_PUZZLE_USED = 11;
	public const int STAT_TOTAL_DEATHS = 12;
	public const int STAT_TUTORIAL_CLEAR = 13;
	public const int STAT_OUTBREAK_CLEAR = 14;
	public const int STAT_CHASMAL_CLEAR = 15;
	public const int STAT_NORMAL_CLEARS = 16;
	public const int STAT_HARD_CLEARS = 17;
	public const int STAT_BIOHAZARD_CLEARS = 18;
	public const int STAT_MIASMA_CLEAR = 20;
	public const int STAT_TOTAL_CRITICAL = 21;
	public const int STAT_ENKINDLE_CLEAR = 22;
	public const int STAT_MAX_WAVE = 24;
	public const int STAT_XP_LYDIA = 25;
	public const int STAT_XP_KANE = 26;
	public const int STAT_XP_IVY = 27;
	public const int STAT_XP_HARRY = 28;
	public const int STAT_NIGHTMARE_CLEARS = 29;
	public const int STAT_XP_HANK = 30;
	public const int STAT_XP_ELENA = 31;
	public const int STAT_URBAN_CLEAR = 32;
}
