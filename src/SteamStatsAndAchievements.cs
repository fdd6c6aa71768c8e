/*
 * Keeps the local player's Steam stats and achievements in sync with the game. Stats are requested
 * once per enable and loaded into private counters when the received callback reports success.
 * Only after that load does any evaluation happen. Game code raises counters through
 * IncrementStat. Each Update checks every still-locked achievement against its counter, unlocks
 * those that meet their threshold and, when a change was flagged, writes all counters with SetStat
 * and commits them with StoreStats. The flags m_bRequestedStats, m_bStatsValid and m_bStoreStats
 * carry this state between frames and callbacks, and the accessors expose counters and achievement
 * text and unlock state by index.
 */
using Steamworks;
using UnityEngine;

/// <summary>
/// Holds one achievement's Steam id, display text and unlock state. It is a class, so the foreach
/// in Update and the out argument in OnUserStatsReceived change the array elements themselves
/// rather than copies.
/// </summary>
class Achievement_t
{
    /// <summary>
    /// The enum member name, via ToString, is the string passed to SetAchievement and
    /// GetAchievement, so each name must match the API name registered for the app.
    /// </summary>
    public Achievement m_eAchievementID;
    public string m_strName;
    public string m_strDescription;
    /// <summary>
    /// Set by UnlockAchievement or loaded from Steam; Update skips every achievement where this is
    /// true.
    /// </summary>
    public bool m_bAchieved;

    /// <summary>
    /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
    /// </summary>
    /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
    /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
    /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
    public Achievement_t(Achievement achievementID, string name, string desc)
    {
        // The text given here is only kept until OnUserStatsReceived replaces name and description
        // with Steam's display attributes for an achievement it finds.
        m_eAchievementID = achievementID;
        m_strName = name;
        m_strDescription = desc;
        m_bAchieved = false;
    }
}

/// <summary>
/// Pairs a Stat id with a display name and description. The constructor takes a plain int and casts
/// it to Stat without a range check, so callers pass (int)Stat values.
/// </summary>
public struct Stat_t
{
    public Stat Stat;
    public string name;
    public string desc;
    public Stat_t(int s, string n, string d)
    {
        this.Stat = (Stat)s;
        this.name = n;
        this.desc = d;
    }
}

public class SteamStatsAndAchievements : MonoBehaviour
{
    /// <summary>
    /// Public table of display names and descriptions for 29 Stat ids. The Steam calls in this
    /// class use their own API-name string literals, so adding a stat means a counter field plus
    /// cases in IncrementStat, the store block of Update, OnUserStatsReceived and GetStatValue.
    /// </summary>
    public Stat_t[] m_Stats =
    {
        new Stat_t((int)Stat.SCENARIOS_CLEARED, "已通关场景", "通关的非教程场景。"),
        new Stat_t((int)Stat.SCENARIOS_FAILED, "失败场景", "非教程场景的失败数。"),
        new Stat_t((int)Stat.TOTAL_DEATHS, "死亡", "玩家死亡次数。"),
        new Stat_t((int)Stat.ALL_KILLS, "总击杀", "击杀敌人的总数量。"),
        new Stat_t((int)Stat.ZOMBIE_KILLS, "击杀丧尸", "击杀普通丧尸的数量。"),
        new Stat_t((int)Stat.BRUTE_KILLS, "残暴丧尸击杀", "击杀残暴种的数量。"),
        new Stat_t((int)Stat.TOTAL_FIRE, "总攻击", "近战和远战的攻击。"),
        new Stat_t((int)Stat.TOTAL_FIRE_HIT, "命中数", "攻击命中敌人的总数。"),
        new Stat_t((int)Stat.TOTAL_FIRE_MISS, "未命中", "攻击未命中敌人的总数。"),
        new Stat_t((int)Stat.TOTAL_CRITICAL, "暴击", "对敌人造成的暴击。"),
        new Stat_t((int)Stat.HEAL_USED, "治疗", "使用的治疗物品。"),
        new Stat_t((int)Stat.PUZZLE_USED, "解开谜题", "任意类别谜题的解开数量。"),
        new Stat_t((int)Stat.TUTORIAL_CLEARS, "教程通关", "教程场景的通关。"),
        new Stat_t((int)Stat.OUTBREAK_CLEARS, "爆发通关", "爆发场景的通关。"),
        new Stat_t((int)Stat.URBAN_CLEARS, "城区通关", "城区场景的通关。"),
        new Stat_t((int)Stat.CHASMAL_CLEARS, "信念通关", "信念场景的通关。"),
        new Stat_t((int)Stat.MIASMA_CLEARS, "治疗通关", "治疗场景的通关。"),
        new Stat_t((int)Stat.ENKINDLE_CLEARS, "避难所通关", "避难所场景的通关。"),
        new Stat_t((int)Stat.NORMAL_CLEARS, "普通通关", "普通难度通关非教程场景。"),
        new Stat_t((int)Stat.HARD_CLEARS, "困难通关", "困难难度通关非教程场景。"),
        new Stat_t((int)Stat.BIOHAZARD_CLEARS, "生化危机通关", "生化危机难度通关非教程场景。"),
        new Stat_t((int)Stat.NIGHTMARE_CLEARS, "梦魇通关", "梦魇难度通关非教程场景。"),
        new Stat_t((int)Stat.MAX_WAVE, "屠杀最多波数", "屠杀中任意地图撑过的最多敌人波数。"),
        new Stat_t((int)Stat.XP_LYDIA, "莉迪亚XP", "莉迪亚积累的XP。"),
        new Stat_t((int)Stat.XP_KANE, "凯恩XP", "凯恩积累的XP。"),
        new Stat_t((int)Stat.XP_IVY, "艾薇XP", "艾薇积累的XP。"),
        new Stat_t((int)Stat.XP_HARRY, "哈里XP", "哈里积累的XP。"),
        new Stat_t((int)Stat.XP_HANK, "汉克XP", "汉克积累的XP。"),
        new Stat_t((int)Stat.XP_ELENA, "艾琳娜XP", "艾琳娜积累的XP。")
    };

    // Our GameID
    private CGameID m_GameID;

    // Did we get the stats from Steam?
    private bool m_bRequestedStats;
    /// <summary>
    /// Becomes true only after a successful UserStatsReceived_t for this game. Until then Update
    /// neither evaluates achievements nor stores stats, so unloaded zero counters are not written
    /// over server values.
    /// </summary>
    private bool m_bStatsValid;

    // Should we store stats this frame?
    private bool m_bStoreStats;

    // Current Stat details
    private int m_nAllKills;
    /// <summary>
    /// These counters mirror Steam int stats of the matching API names. OnUserStatsReceived
    /// overwrites all of them, so increments made before that callback arrives are replaced by the
    /// server values.
    /// </summary>
    private int m_nScenariosCleared;
    private int m_nScenariosFailed;
    private int m_nZombieKills;
    private int m_nBruteKills;
    private int m_nTotalFire;
    private int m_nTotalFireHit;
    /// <summary>
    /// Raised by IncrementStat and loaded from Steam, but Update sends TOTAL_FIRE_MISS as
    /// m_nTotalFire minus m_nTotalFireHit instead of this value.
    /// </summary>
    private int m_nTotalFireMiss;
    private int m_nHealUsed;
    private int m_nPuzzleUsed;
    private int m_nTotalDeaths;
    private int m_nTutorialClear;
    private int m_nOutbreakClear;
    private int m_nChasmalClear;
    private int m_nMiasmaClear;
    private int m_nEnkindleClear;
    private int m_nNormalClears;
    private int m_nHardClears;
    private int m_nBiohazardClears;
    private int m_nNightmareClears;
    private int m_nTotalCritical;
    /// <summary>
    /// Compared in Update against the wave thresholds and raised in IncrementStat by addition, like
    /// every other counter.
    /// </summary>
    private int m_nMaxWave;
    private int m_nXpLydia;
    private int m_nXpKane;
    private int m_nXpIvy;
    private int m_nXpHarry;
    private int m_nXpHank;
    private int m_nXpElena;
    private int m_nUrbanClear;

    // Persisted Achievement Details
    private Achievement_t[] m_Achievements = {
        new Achievement_t(Achievement.FIRST_KILL, "第一滴血", "击败第一名丧尸。"),
        new Achievement_t(Achievement.HUNDRED_KILLS, "丧尸杀手", "击败100名丧尸。"),
        new Achievement_t(Achievement.THOUSAND_KILLS, "丧尸毁灭者", "击败1000名丧尸。"),
        new Achievement_t(Achievement.FIRST_DEATH, "核心概念", "你没有存活下来。"),
        new Achievement_t(Achievement.FIRST_HEAL, "营养师", "治疗自己。"),
        new Achievement_t(Achievement.TWENTY_HEALS, "栽培家", "治疗自己20次。"),
        new Achievement_t(Achievement.FIRST_PUZZLE, "解密者", "成功解开一个谜题。"),
        new Achievement_t(Achievement.HUNDRED_PUZZLES, "解密专家", "解决100个谜题。"),
        new Achievement_t(Achievement.FIRST_CLEAR, "开端", "通过第一个场景！"),
        new Achievement_t(Achievement.TEN_CLEARS, "这才像话", "通关10个场景。"),
        new Achievement_t(Achievement.TUTORIAL_CLEAR, "Tutorial", "通关教程场景。"),
        new Achievement_t(Achievement.OUTBREAK_CLEAR, "Outbreak", "通关爆发场景。"),
        new Achievement_t(Achievement.URBAN_CLEAR, "城区", "通关城区场景。"),
        new Achievement_t(Achievement.CHASMAL_CLEAR, "信念", "通关信念场景。"),
        new Achievement_t(Achievement.MIASMA_CLEAR, "治疗", "通关治疗场景。"),
        new Achievement_t(Achievement.ENKINDLE_CLEAR, "避难所", "通关避难所场景。"),
        new Achievement_t(Achievement.FIRST_WAVE, "第一波", "屠杀中通过一波敌人。"),
        new Achievement_t(Achievement.TENTH_WAVE, "忍耐", "屠杀中在前十波敌人中活下来。")
    };

    /// <summary>
    /// Handles for the Steamworks.NET callbacks created in OnEnable; keeping them in fields keeps
    /// the registrations alive for the life of the component.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
    private void Start()
    {
        // Without Steam the application quits. OnEnable runs before Start and has already returned
        // early without registering callbacks in this case.
        if (!SteamManager.Initialized)
        {
            Application.Quit();
            return;
        }

        // Keeps this component, its counters, the pending store flag and the callback handles
        // alive across scene loads.
        DontDestroyOnLoad(gameObject);
        Debug.Log("SteamStatsAndAchievements :: Start() - Script loaded and will be used.");
    }
    private void OnEnable()
    {
        // Without Steam nothing is registered and the flags keep their defaults, and Update's own
        // Initialized check keeps the component idle.
        if (!SteamManager.Initialized)
            return;

        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // The Steam results these handlers receive are compared against m_GameID, cached just
        // above, so callbacks for other games are ignored.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

        // StoreStats callback
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);

        // UserAchievementStored_t callback
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // Clearing both flags on every enable makes the next Update request stats again and blocks
        // evaluation and storing until they arrive.
        m_bRequestedStats = false;
        m_bStatsValid = false;
    }

    private void Update()
    {
        if (!SteamManager.Initialized)
            return;

        // Editor-only debug keys: F10 resets stats but keeps achievements and F11 resets both, as
        // the bool given to ResetAllStats selects. Clearing the flags forces a fresh request so
        // counters and unlock states are reloaded from Steam. The early return skips evaluation
        // and storing with the stale local values this frame.
        if (UnityEngine.Application.isEditor)
        {
            // Allow testing of stats and achievement unlocks
            if (Input.GetKeyDown(KeyCode.F10))
            {
                Debug.Log("Resetting all stats only.");
                m_bStatsValid = false;
                m_bRequestedStats = false;
                SteamUserStats.ResetAllStats(false);
                return;
            }
            else if (Input.GetKeyDown(KeyCode.F11))
            {
                Debug.Log("Resetting all achievements and stats.");
                m_bStatsValid = false;
                m_bRequestedStats = false;
                SteamUserStats.ResetAllStats(true);
                return;
            }
        }

        // Stats are requested once. If RequestCurrentStats returns false the flag stays false and
        // the request is retried next frame; the data itself comes back later through
        // OnUserStatsReceived.
        if (!m_bRequestedStats)
        {
            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }

            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();

            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        // Nothing below runs until OnUserStatsReceived has loaded server values, so thresholds are
        // not judged and stats are not stored against unloaded zeros.
        if (!m_bStatsValid)
            return;

        // Evaluate achievements
        foreach (Achievement_t achievement in m_Achievements)
        {
            // Unlocked achievements, whether loaded from Steam or unlocked earlier this session,
            // are skipped so UnlockAchievement is not called for them again.
            if (achievement.m_bAchieved)
                continue;

            // Each case compares one counter with a fixed threshold. Every entry in m_Achievements
            // has a case here; an Achievement id added without one would never be unlocked by this
            // loop.
            switch (achievement.m_eAchievementID)
            {
                // Kill achievements read m_nAllKills, not the zombie or brute counters. For
                // example, 99 kills leave HUNDRED_KILLS locked, and one more kill unlocks it on
                // the next Update.
                case Achievement.FIRST_KILL:
                    if (m_nAllKills > 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.HUNDRED_KILLS:
                	if(m_nAllKills >= 100)
                	{
                		Debug.Log(m_nAllKills);
                		UnlockAchievement(achievement);
                	}
                	break;
                case Achievement.THOUSAND_KILLS:
                	if(m_nAllKills >= 1000)
                	{
                		Debug.Log(m_nAllKills);
                		UnlockAchievement(achievement);
                	}
                	break;
                // Both heal achievements read HEAL_USED: FIRST_HEAL at 1 and this one at 20.
                case Achievement.TWENTY_HEALS:
                    if(m_nHealUsed >= 20)
                    {
                        Debug.Log(m_nHealUsed);
                        UnlockAchievement(achievement);
                    }
                    break;
                // The clear-count achievements read SCENARIOS_CLEARED, while the per-scenario
                // achievements below each read their own clear counter.
                case Achievement.FIRST_CLEAR:
                	if(m_nScenariosCleared > 0)
                	{
                		UnlockAchievement(achievement);
                	}
                	break;
                case Achievement.TEN_CLEARS:
                	if(m_nScenariosCleared >= 10)
                	{
                		UnlockAchievement(achievement);
                	}
                	break;
                case Achievement.FIRST_HEAL:
                	if(m_nHealUsed > 0)
                	{
                		UnlockAchievement(achievement);
                	}
                	break;
                // Each scenario achievement unlocks on the first clear recorded in that scenario's
                // own counter.
                case Achievement.TUTORIAL_CLEAR:
                	if(m_nTutorialClear > 0)
                	{
                		UnlockAchievement(achievement);
                	}
                    break;
                case Achievement.OUTBREAK_CLEAR:
                    if(m_nOutbreakClear > 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.FIRST_PUZZLE:
                	if(m_nPuzzleUsed > 0)
                	{
                		UnlockAchievement(achievement);
                	}
                    break;
                // Both puzzle achievements read PUZZLE_USED: FIRST_PUZZLE at 1 and this one at
                // 100.
                case Achievement.HUNDRED_PUZZLES:
                    if(m_nPuzzleUsed >= 100)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.CHASMAL_CLEAR:
                    if(m_nChasmalClear > 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.MIASMA_CLEAR:
                    if(m_nMiasmaClear > 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.ENKINDLE_CLEAR:
                    if(m_nEnkindleClear > 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.URBAN_CLEAR:
                    if(m_nUrbanClear > 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // The wave thresholds sit one above the wave count in the name: a MAX_WAVE of 1
                // leaves FIRST_WAVE locked, 2 unlocks it, and TENTH_WAVE needs 11.
                case Achievement.FIRST_WAVE:
                    if(m_nMaxWave >= 2)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.TENTH_WAVE:
                    if(m_nMaxWave >= 11)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // The first death recorded under TOTAL_DEATHS unlocks this.
                case Achievement.FIRST_DEATH:
                    if(m_nTotalDeaths >= 1)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
            }
        }
        // This runs after the loop, so achievements set by UnlockAchievement in this same frame
        // are committed together with the stats in one StoreStats call.
        if (m_bStoreStats)
        {
            // already set any achievements in UnlockAchievement

            // set stats
            SteamUserStats.SetStat("ALL_KILLS", m_nAllKills);
            // Every counter is written each time, not only the changed ones. SetStat only updates
            // Steam's local copy, and the values reach the server through StoreStats below.
            SteamUserStats.SetStat("SCENARIOS_CLEARED", m_nScenariosCleared);
            SteamUserStats.SetStat("SCENARIOS_FAILED", m_nScenariosFailed);
            SteamUserStats.SetStat("ZOMBIE_KILLS", m_nZombieKills);
            SteamUserStats.SetStat("BRUTE_KILLS", m_nBruteKills);
            SteamUserStats.SetStat("TOTAL_FIRE", m_nTotalFire);
            SteamUserStats.SetStat("TOTAL_FIRE_HIT", m_nTotalFireHit);
            // The miss stat is derived here instead of read from m_nTotalFireMiss: for example, 50
            // attacks and 30 hits send 20.
            SteamUserStats.SetStat("TOTAL_FIRE_MISS", m_nTotalFire - m_nTotalFireHit);
            SteamUserStats.SetStat("HEAL_USED", m_nHealUsed);
            SteamUserStats.SetStat("PUZZLE_USED", m_nPuzzleUsed);
            SteamUserStats.SetStat("TOTAL_DEATHS", m_nTotalDeaths);
            SteamUserStats.SetStat("TUTORIAL_CLEARS", m_nTutorialClear);
            SteamUserStats.SetStat("OUTBREAK_CLEARS", m_nOutbreakClear);
            SteamUserStats.SetStat("CHASMAL_CLEARS", m_nChasmalClear);
            SteamUserStats.SetStat("MIASMA_CLEARS", m_nMiasmaClear);
            SteamUserStats.SetStat("ENKINDLE_CLEARS", m_nEnkindleClear);
            SteamUserStats.SetStat("NORMAL_CLEARS", m_nNormalClears);
            SteamUserStats.SetStat("HARD_CLEARS", m_nHardClears);
            SteamUserStats.SetStat("BIOHAZARD_CLEARS", m_nBiohazardClears);
            SteamUserStats.SetStat("NIGHTMARE_CLEARS", m_nNightmareClears);
            SteamUserStats.SetStat("TOTAL_CRITICAL", m_nTotalCritical);
            SteamUserStats.SetStat("MAX_WAVE", m_nMaxWave);
            SteamUserStats.SetStat("XP_LYDIA", m_nXpLydia);
            SteamUserStats.SetStat("XP_KANE", m_nXpKane);
            SteamUserStats.SetStat("XP_IVY", m_nXpIvy);
            SteamUserStats.SetStat("XP_HARRY", m_nXpHarry);
            SteamUserStats.SetStat("XP_HANK", m_nXpHank);
            SteamUserStats.SetStat("XP_ELENA", m_nXpElena);
            SteamUserStats.SetStat("URBAN_CLEARS", m_nUrbanClear);

            // A false return keeps m_bStoreStats set, so the whole block runs again next frame. A
            // true return only means the upload was sent, and its outcome arrives in
            // OnUserStatsStored.
            bool bSuccess = SteamUserStats.StoreStats();
            // If this failed, we never sent anything to the server, try
            // again later.
            m_bStoreStats = !bSuccess;
        }
    }
    /// <summary>
    /// Adds inc to the counter for a Stat id. pushUpdate only ever raises m_bStoreStats and never
    /// clears it. With false, the new value stays local and goes to Steam with the next store
    /// triggered by another call or an unlock, because Update writes every counter.
    /// </summary>
    public void IncrementStat(int stat, int inc, bool pushUpdate)
    {
        // Zero and negative increments are dropped, so this method can only raise a counter, never
        // lower it.
        if (inc <= 0)
        {
            return;
        }
        // The int is cast to Stat, so both overloads land here; an id with no case leaves every
        // counter unchanged.
        switch((Stat)stat)
        {
            case Stat.ALL_KILLS:
                m_nAllKills += inc;
                break;
            case Stat.SCENARIOS_CLEARED:
                m_nScenariosCleared += inc;
                break;
            case Stat.SCENARIOS_FAILED:
                m_nScenariosFailed += inc;
                break;
            case Stat.ZOMBIE_KILLS:
                m_nZombieKills += inc;
                break;
            case Stat.BRUTE_KILLS:
                m_nBruteKills += inc;
                break;
            case Stat.TOTAL_FIRE:
                m_nTotalFire += inc;
                break;
            case Stat.TOTAL_FIRE_HIT:
                m_nTotalFireHit += inc;
                break;
            case Stat.TOTAL_FIRE_MISS:
                m_nTotalFireMiss += inc;
                break;
            case Stat.HEAL_USED:
                m_nHealUsed += inc;
                break;
            case Stat.PUZZLE_USED:
                m_nPuzzleUsed += inc;
                break;
            case Stat.TOTAL_DEATHS:
                m_nTotalDeaths += inc;
                break;
            case Stat.TUTORIAL_CLEARS:
                m_nTutorialClear += inc;
                break;
            case Stat.OUTBREAK_CLEARS:
                m_nOutbreakClear += inc;
                break;
            case Stat.CHASMAL_CLEARS:
                m_nChasmalClear += inc;
                break;
            case Stat.MIASMA_CLEARS:
                m_nMiasmaClear += inc;
                break;
            case Stat.ENKINDLE_CLEARS:
                m_nEnkindleClear += inc;
                break;
            case Stat.URBAN_CLEARS:
                m_nUrbanClear += inc;
                break;
            case Stat.NORMAL_CLEARS:
                m_nNormalClears += inc;
                break;
            case Stat.HARD_CLEARS:
                m_nHardClears += inc;
                break;
            case Stat.BIOHAZARD_CLEARS:
                m_nBiohazardClears += inc;
                break;
            case Stat.NIGHTMARE_CLEARS:
                m_nNightmareClears += inc;
                break;
            case Stat.TOTAL_CRITICAL:
                m_nTotalCritical += inc;
                break;
            // MAX_WAVE is raised by addition too: two calls with inc 1, starting from 0, give 2,
            // which unlocks FIRST_WAVE on the next Update.
            case Stat.MAX_WAVE:
                m_nMaxWave += inc;
                break;
            case Stat.XP_LYDIA:
                m_nXpLydia += inc;
                break;
            case Stat.XP_KANE:
                m_nXpKane += inc;
                break;
            case Stat.XP_IVY:
                m_nXpIvy += inc;
                break;
            case Stat.XP_HARRY:
                m_nXpHarry += inc;
                break;
            case Stat.XP_HANK:
                m_nXpHank += inc;
                break;
            case Stat.XP_ELENA:
                m_nXpElena += inc;
                break;
            // An unknown id with a positive inc still reaches the flag update below, so pushUpdate
            // can schedule a store even though no counter changed.
            default:
                break;
        }
        // if we've not already flagged the stats as pending an update, update the pending flag
        if(!m_bStoreStats)
            m_bStoreStats = pushUpdate;
    }
    /// <summary>
    /// This enum overload defaults pushUpdate to true, so a plain IncrementStat(Stat.X, n)
    /// schedules a store on the next Update.
    /// </summary>
    public void IncrementStat(Stat stat, int inc, bool pushUpdate = true)
    {
        IncrementStat((int)stat, inc, pushUpdate);
    }
    /// <summary>
    /// A wrapper function that unlocks an achievement. Uses the AchievementID enum to select the desired achievement.
    /// </summary>
    private void UnlockAchievement(Achievement_t achievement)
    {
        Debug.Log("Achievement Unlocked! - " + achievement.m_strName);
        // Setting the local flag makes Update skip this entry from now on, so SetAchievement is
        // issued once per unlock. The store flag set below lets the store block of the same Update
        // upload it.
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        m_bStoreStats = true;
    }
    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        // Without Steam the callback is ignored and m_bStatsValid stays false.
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Only a successful result marks stats valid and loads them. Any other result leaves
            // m_bStatsValid false while m_bRequestedStats stays true, so Update does not request
            // again until the next enable or editor reset.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                // OnUserStatsStored also reaches this point, with a synthetic result, to reload
                // values after Steam rejects a store.
                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // GetAchievement writes the unlock state straight into the element's field. On
                    // success, name and description are replaced with Steam's "name" and "desc"
                    // attributes; otherwise only a warning is logged and the constructor's text is
                    // kept.
                    if (SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved))
                    {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }
                // Every counter is overwritten with Steam's value, replacing any local increments
                // not yet stored; the bool result of each GetStat is not checked.
                SteamUserStats.GetStat("ALL_KILLS", out m_nAllKills);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - All Kills: " + m_nAllKills);
                SteamUserStats.GetStat("SCENARIOS_CLEARED", out m_nScenariosCleared);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Scenarios Cleared: " + m_nScenariosCleared);
                SteamUserStats.GetStat("SCENARIOS_FAILED", out m_nScenariosFailed);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Scenarios Failed: " + m_nScenariosFailed);
                SteamUserStats.GetStat("ZOMBIE_KILLS", out m_nZombieKills);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Zombie Kills: " + m_nZombieKills);
                SteamUserStats.GetStat("BRUTE_KILLS", out m_nBruteKills);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Brute Kills: " + m_nBruteKills);
                SteamUserStats.GetStat("TOTAL_FIRE", out m_nTotalFire);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Total Fire: " + m_nTotalFire);
                SteamUserStats.GetStat("TOTAL_FIRE_HIT", out m_nTotalFireHit);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Total Fire Hit: " + m_nTotalFireHit);
                SteamUserStats.GetStat("TOTAL_FIRE_MISS", out m_nTotalFireMiss);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Total Fire Miss: " + m_nTotalFireMiss);
                SteamUserStats.GetStat("HEAL_USED", out m_nHealUsed);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Heal Used: " + m_nHealUsed);
                SteamUserStats.GetStat("PUZZLE_USED", out m_nPuzzleUsed);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Puzzle Used: " + m_nPuzzleUsed);
                SteamUserStats.GetStat("TOTAL_DEATHS", out m_nTotalDeaths);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Total Deaths: " + m_nTotalDeaths);
                SteamUserStats.GetStat("TUTORIAL_CLEARS", out m_nTutorialClear);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Tutorial Clears: " + m_nTutorialClear);
                SteamUserStats.GetStat("OUTBREAK_CLEARS", out m_nOutbreakClear);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Outbreak Clears: " + m_nOutbreakClear);
                SteamUserStats.GetStat("CHASMAL_CLEARS", out m_nChasmalClear);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Chasmal Clears: " + m_nChasmalClear);
                SteamUserStats.GetStat("MIASMA_CLEARS", out m_nMiasmaClear);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Miasma Clears: " + m_nMiasmaClear);
                SteamUserStats.GetStat("ENKINDLE_CLEARS", out m_nEnkindleClear);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Enkindle Clears: " + m_nEnkindleClear);
                SteamUserStats.GetStat("URBAN_CLEARS", out m_nUrbanClear);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Urban Clears: " + m_nUrbanClear);
                SteamUserStats.GetStat("NORMAL_CLEARS", out m_nNormalClears);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Normal Clears: " + m_nNormalClears);
                SteamUserStats.GetStat("HARD_CLEARS", out m_nHardClears);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Hard Clears: " + m_nHardClears);
                SteamUserStats.GetStat("BIOHAZARD_CLEARS", out m_nBiohazardClears);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Biohazard Clears: " + m_nBiohazardClears);
                SteamUserStats.GetStat("TOTAL_CRITICAL", out m_nTotalCritical);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Total Criticals: " + m_nTotalCritical);
                SteamUserStats.GetStat("MAX_WAVE", out m_nMaxWave);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Max Wave: " + m_nMaxWave);
                SteamUserStats.GetStat("XP_LYDIA", out m_nXpLydia);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Lydia XP: " + m_nXpLydia);
                SteamUserStats.GetStat("XP_KANE", out m_nXpKane);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Kane XP: " + m_nXpKane);
                SteamUserStats.GetStat("XP_IVY", out m_nXpIvy);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Ivy XP: " + m_nXpIvy);
                SteamUserStats.GetStat("XP_HARRY", out m_nXpHarry);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Harry XP: " + m_nXpHarry);
                SteamUserStats.GetStat("XP_HANK", out m_nXpHank);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Hank XP: " + m_nXpHank);
                SteamUserStats.GetStat("XP_ELENA", out m_nXpElena);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Harry XP: " + m_nXpElena);
                SteamUserStats.GetStat("NIGHTMARE_CLEARS", out m_nNightmareClears);
                Debug.Log("SteamStatsAndAchievements :: OnUserStatsReceived() - Nightmare Clears: " + m_nNightmareClears);
            }
            else
            {
                // A failed result is only logged: counters keep their current values and Update
                // stays blocked from evaluating and storing.
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }
    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // On success nothing else is needed, because m_bStoreStats was already cleared when
            // StoreStats returned true.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                if(Debug.isDebugBuild)
                    Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // A synthetic OK result carrying this game's id passes both checks in
                // OnUserStatsReceived. That reloads counters and achievement states from Steam's
                // local copy without a new request, so the rejected numbers are not sent again
                // from stale counters.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                // Other failures are only logged. Nothing sets m_bStoreStats again, so the stats
                // are resent only when a later increment or unlock flags a store.
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }
    //-----------------------------------------------------------------------------
    // Purpose: An achievement was stored
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A max progress of 0 marks a full unlock; a nonzero value is a progress notification
            // carrying current and maximum progress.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
    /// <summary>
    /// Accessor for the loaded stats, selected by Stat id.
    /// </summary>
    public int GetStatValue(int id)
    {
        // Unknown ids fall through to default and return 0, which can't be told apart from a
        // counter that is zero.
        int v = 0;
        // Returns the local counters, which include increments not yet stored or confirmed by
        // Steam.
        switch((Stat)id)
        {
            case Stat.ALL_KILLS:
                v = m_nAllKills;
                break;
            case Stat.SCENARIOS_CLEARED:
                v = m_nScenariosCleared;
                break;
            case Stat.SCENARIOS_FAILED:
                v = m_nScenariosFailed;
                break;
            case Stat.ZOMBIE_KILLS:
                v = m_nZombieKills;
                break;
            case Stat.BRUTE_KILLS:
                v = m_nBruteKills;
                break;
            case Stat.TOTAL_FIRE:
                v = m_nTotalFire;
                break;
            case Stat.TOTAL_FIRE_HIT:
                v = m_nTotalFireHit;
                break;
            // Returns m_nTotalFireMiss itself, not the attacks-minus-hits value that Update sends
            // for this stat.
            case Stat.TOTAL_FIRE_MISS:
                v = m_nTotalFireMiss;
                break;
            case Stat.HEAL_USED:
                v = m_nHealUsed;
                break;
            case Stat.PUZZLE_USED:
                v = m_nPuzzleUsed;
                break;
            case Stat.TOTAL_DEATHS:
                v = m_nTotalDeaths;
                break;
            case Stat.TUTORIAL_CLEARS:
                v = m_nTutorialClear;
                break;
            case Stat.OUTBREAK_CLEARS:
                v = m_nOutbreakClear;
                break;
            case Stat.CHASMAL_CLEARS:
                v = m_nChasmalClear;
                break;
            case Stat.MIASMA_CLEARS:
                v = m_nMiasmaClear;
                break;
            case Stat.ENKINDLE_CLEARS:
                v = m_nEnkindleClear;
                break;
            case Stat.URBAN_CLEARS:
                v = m_nUrbanClear;
                break;
            case Stat.NORMAL_CLEARS:
                v = m_nNormalClears;
                break;
            case Stat.HARD_CLEARS:
                v = m_nHardClears;
                break;
            case Stat.BIOHAZARD_CLEARS:
                v = m_nBiohazardClears;
                break;
            case Stat.NIGHTMARE_CLEARS:
                v = m_nNightmareClears;
                break;
            case Stat.TOTAL_CRITICAL:
                v = m_nTotalCritical;
                break;
            case Stat.MAX_WAVE:
                v = m_nMaxWave;
                break;
            case Stat.XP_LYDIA:
                v = m_nXpLydia;
                break;
            case Stat.XP_KANE:
                v = m_nXpKane;
                break;
            case Stat.XP_IVY:
                v = m_nXpIvy;
                break;
            case Stat.XP_HARRY:
                v = m_nXpHarry;
                break;
            case Stat.XP_HANK:
                v = m_nXpHank;
                break;
            case Stat.XP_ELENA:
                v = m_nXpElena;
                break;
            default:
                break;
        }
        return v;
    }
    public int GetAchCount()
    {
        // Valid indices for the accessors below run from 0 to this value minus 1.
        return m_Achievements.Length;
    }
    public string GetAchName(int id)
    {
        // The index is a position in m_Achievements, not an Achievement enum value; an
        // out-of-range index returns null instead of throwing.
        if(id < 0 || id >= m_Achievements.Length)
        {
            return null;
        }
        // After a successful load this is Steam's display name; before that it is the text given
        // to the constructor.
        return m_Achievements[id].m_strName;
    }
    public string GetAchDesc(int id)
    {
        // Uses the same bounds rule as GetAchName; the description is likewise replaced from Steam
        // on load.
        if(id < 0 || id >= m_Achievements.Length)
        {
            return null;
        }
        return m_Achievements[id].m_strDescription;
    }
    public bool GetAchUnlocked(int id)
    {
        // An out-of-range index reports locked. Before stats load, every entry reads false, as the
        // constructor sets it.
        if(id < 0 || id >= m_Achievements.Length)
        {
            return false;
        }
        return m_Achievements[id].m_bAchieved;
    }
}
