/*
 * Holds the game's console-service layer: achievement and stat tables, plus a local item inventory
 * on one object that survives scene loads. On Start it builds a fresh inventory and seeds it once
 * per run with a fixed set of item ids at count zero. AwardRandomItem adds units drawn from a
 * weighted id pool. ConsumeItem spends one unit and hands a stocked InventoryItem to each local
 * Player. Every AddItemToInventory call ends in UpdateInventoryUI, which notifies the
 * single-player or game-setup scene object if one exists, while the stat and achievement readers
 * only look up in-memory fields and arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using M3D;

public class XBLiveServices : MonoBehaviour
{

    /// <summary>
    /// Achievement id constants. Some m_Achievements entries use one of these as their id and
    /// others pass a literal string, so not every entry's id equals a constant here.
    /// </summary>
    public class XboxAchievements
    {
        public const string Arborist = "Arborist";
        public const string Artisan = "Artisan";
        public const string BargainHunter = "Bargain Hunter";
        public const string BlackFriday = "Black Friday";
        public const string Botanist = "Botanist";
        public const string BrightFuture = "Bright Future";
        public const string Carpenter = "Carpenter";
        public const string Chasmal = "Chasmal";
        public const string Consumer = "Consumer";
        public const string CoreConcept = "Core Concept";
        public const string Craftsman = "Craftsman";
        public const string Enduring = "Enduring";
        public const string Enkindle = "Enkindle";
        public const string FirstKill = "First Kill";
        public const string FirstWave = "First Wave";
        public const string Hardened = "Hardened";
        public const string Hero = "Hero";
        public const string Intrepid = "Intrepid";
        public const string Marksman = "Marksman";
        public const string MasterofUnlocking = "Master of Unlocking";
        public const string Miasma = "Miasma";
        public const string NowWereTalking = "Now We're Talking";
        public const string Nutritionist = "Nutritionist";
        public const string Outbreak = "Outbreak";
        public const string Pacifist = "Pacifist";
        public const string Prepared = "Prepared";
        public const string Puzzler = "Puzzler";
        public const string Recruit = "Recruit";
        public const string Resourceful = "Resourceful";
        public const string SecretShopper = "Secret Shopper";
        public const string SurvivaloftheFittest = "Survival of the Fittest";
        public const string Survivor = "Survivor";
        public const string TheBeginning = "The Beginning";
        public const string TheBestDefense = "The Best Defense";
        public const string Tutorial = "Tutorial";
        public const string UndeadDestroyer = "Undead Destroyer";
        public const string UndeadObliterator = "Undead Obliterator";
        public const string UndeadSlayer = "Undead Slayer";
        public const string Unstoppable = "Unstoppable";
    }

    /// <summary>
    /// One achievement record: an id string, a display name, a description and an unlocked flag.
    /// </summary>
    public class XboxAchievement_t
    {
        public string m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Starts the achievement locked; every entry in m_Achievements is built with this form, so
        /// all of them begin locked.
        /// </summary>
        public XboxAchievement_t(string achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }

        /// <summary>
        /// Lets a caller fix the unlocked state at construction instead of defaulting it to false.
        /// </summary>
        public XboxAchievement_t(string achievementID, string name, string desc, bool achieved)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = achieved;
        }
    }


    /// <summary>
    /// Stat counters read back through GetStatValue by stat id. A counter with no case in that
    /// switch, such as the hound or monstrosity kill counts, cannot be read through it.
    /// </summary>
    int m_nAllKills;
    int m_nScenariosCleared;
    int m_nScenariosFailed;
    int m_nZombieKills;
    int m_nBruteKills;
    int m_nHoundKills;
    int m_nMonstrosityKills;
    int m_nTotalFire;
    int m_nTotalFireHit;
    int m_nTotalFireMiss;
    int m_nHealUsed;
    int m_nPuzzleUsed;
    int m_nTotalDeaths;
    int m_nTutorialClear;
    int m_nOutbreakClear;
    int m_nChasmalClear;
    int m_nMiasmaClear;
    int m_nEnkindleClear;
    int m_nNormalClears;
    int m_nHardClears;
    int m_nNightmareClears;
    int m_nBiohazardClears;
    int m_nPacifismClears;
    int m_nTotalCritical;
    int m_nAllScnClear;
    int m_nMaxWave;
    int m_nBarBuilt;
    int m_nOnBuy;
    /// <summary>
    /// Created only by ClearInventory, which is first reached from Start. AddItemToInventory,
    /// DoesPlayerHaveItem and ConsumeItem dereference it, so Start (or ClearInventory) must have
    /// run before any of them.
    /// </summary>
    XBLInventory inventory;
    /// <summary>
    /// Set once the seed items are added, so FetchInventoryFromXBL seeds at most once per component
    /// lifetime. A later ClearInventory call then leaves the new inventory empty.
    /// </summary>
    bool debugAward = false;

    /// <summary>
    /// Re-found after every scene load by sceneLoaded; FindObjectOfType leaves it null when the new
    /// scene has no MainMenu.
    /// </summary>
    public MainMenu mainMenu;
    public Rewired.Player rwPlayer;

    /// <summary>
    /// The 19 stat descriptors with display name and description. Their order differs from the
    /// GetStatValue switch, which is keyed by stat id, not by index in this array.
    /// </summary>
    public Stat_t[] m_Stats = new Stat_t[] {
        new Stat_t(Stats.STAT_SCENARIOS_CLEARED, "已通关场景", "通关的非教程场景。"),
        new Stat_t(Stats.STAT_SCENARIOS_FAILED, "失败场景", "非教程场景的失败数。"),
        new Stat_t(Stats.STAT_TOTAL_DEATHS, "死亡", "玩家死亡次数。"),
        new Stat_t(Stats.STAT_ALL_KILLS, "总击杀", "击杀敌人的总数量。"),
        new Stat_t(Stats.STAT_ZOMBIE_KILLS, "击杀丧尸", "击杀普通丧尸的数量。"),
        new Stat_t(Stats.STAT_BRUTE_KILLS, "残暴丧尸击杀", "击杀残暴种的数量。"),
        new Stat_t(Stats.STAT_TOTAL_FIRE, "总攻击", "近战和远战的攻击。"),
        new Stat_t(Stats.STAT_TOTAL_FIRE_HIT, "命中数", "攻击命中敌人的总数。"),
        new Stat_t(Stats.STAT_TOTAL_FIRE_MISS, "未命中", "攻击未命中敌人的总数。"),
        new Stat_t(Stats.STAT_TOTAL_CRITICAL, "暴击", "对敌人造成的暴击。"),
        new Stat_t(Stats.STAT_HEAL_USED, "治疗", "使用的治疗物品。"),
        new Stat_t(Stats.STAT_PUZZLE_USED, "解开谜题", "任意类别谜题的解开数量。"),
        new Stat_t(Stats.STAT_TUTORIAL_CLEAR, "教程通关", "教程场景的通关。"),
        new Stat_t(Stats.STAT_OUTBREAK_CLEAR, "爆发通关", "爆发场景的通关。"),
        new Stat_t(Stats.STAT_NORMAL_CLEARS, "普通通关", "普通难度通关非教程场景。"),
        new Stat_t(Stats.STAT_HARD_CLEARS, "困难通关", "困难难度通关非教程场景。"),
        new Stat_t(Stats.STAT_BIOHAZARD_CLEARS, "生化危机通关", "生化危机难度通关非教程场景。"),
        new Stat_t(Stats.STAT_NIGHTMARE_CLEARS, "梦魇通关", "梦魇难度通关非教程场景。"),
        new Stat_t(Stats.STAT_MAX_WAVE, "屠杀最多波数", "屠杀中任意地图撑过的最多敌人波数。")
    };

    /// <summary>
    /// The 39 achievements, indexed 0 to 38 by GetAchName, GetAchDesc and GetAchUnlocked; each
    /// trailing number is that index plus one.
    /// </summary>
    private XboxAchievement_t[] m_Achievements = new XboxAchievement_t[] {
        new XboxAchievement_t("第一滴血", "第一滴血", "击败第一名丧尸。"), //1
        new XboxAchievement_t(XboxAchievements.UndeadSlayer, "Undead Slayer", "Defeated 20 undead threats."),//2
        new XboxAchievement_t("丧尸杀手", "丧尸杀手", "击败100名丧尸。"),//3
        new XboxAchievement_t("丧尸毁灭者", "丧尸毁灭者", "击败1000名丧尸。"),//4
        new XboxAchievement_t("神枪手", "神枪手", "Land 10 critical hits."),//5
        new XboxAchievement_t("核心概念", "核心概念", "你没有存活下来。"),//6
        new XboxAchievement_t("营养师", "营养师", "治疗自己。"),//7
        new XboxAchievement_t("栽培家", "栽培家", "治疗自己20次。"),//8
        new XboxAchievement_t(XboxAchievements.Botanist, "Botanist", "Healed yourself 200 times."),//9
        new XboxAchievement_t("解密者", "解密者", "成功解开一个谜题。"),//10
        new XboxAchievement_t("解密专家", "解密专家", "解决100个谜题。"),//11
        new XboxAchievement_t(XboxAchievements.TheBestDefense, "The Best Defense", "Constructed your first barricade."),//12
        new XboxAchievement_t(XboxAchievements.Carpenter, "Carpenter", "Constructed 10 barricades."),//13
        new XboxAchievement_t(XboxAchievements.Craftsman, "Craftsman", "Constructed 50 barricades."),//14
        new XboxAchievement_t(XboxAchievements.Artisan, "Artisan", "Constructed 100 barricades."),//15
        new XboxAchievement_t("开端", "开端", "通过第一个场景！"),//16
        new XboxAchievement_t("这才像话", "这才像话", "通关10个场景。"),//17
        new XboxAchievement_t(XboxAchievements.SurvivaloftheFittest, "Survival of the Fittest", "Cleared 100 scenarios."),//18
        new XboxAchievement_t(XboxAchievements.Tutorial, "Tutorial", "通关教程场景。"),//19
        new XboxAchievement_t(XboxAchievements.Outbreak, "Outbreak", "通关爆发场景。"),//20
        new XboxAchievement_t(XboxAchievements.Chasmal, "Chasmal", "Cleared the Chasmal scenario."),//21
        new XboxAchievement_t(XboxAchievements.Miasma, "Miasma", "Cleared the Miasma scenario."),//22
        new XboxAchievement_t(XboxAchievements.Enkindle, "Enkindle", "Cleared the Enkindle scenario."),//23
        new XboxAchievement_t(XboxAchievements.BrightFuture, "Bright Future", "Cleared all campaign scenarios."),//24
        new XboxAchievement_t(XboxAchievements.Recruit, "Recruit", "Survived 5 scenarios on Normal Difficulty."),//25
        new XboxAchievement_t(XboxAchievements.Survivor, "Survivor", "Survived 3 scenarios on Hard Difficulty."),//26
        new XboxAchievement_t(XboxAchievements.Hero, "Hero", "Survived a scenario on Biohazard Difficulty."),//27
        new XboxAchievement_t(XboxAchievements.Pacifist, "Pacifist", "Survived a scenario on Hard or Biohazard Difficulty with one or fewer kills."),//28
        new XboxAchievement_t("第一波", "第一波", "屠杀中通过一波敌人。"),//29
        new XboxAchievement_t(XboxAchievements.Intrepid, "Intrepid", "Survived the first five waves in Onslaught."),//30
        new XboxAchievement_t("忍耐", "忍耐", "屠杀中在前十波敌人中活下来。"),//31
        new XboxAchievement_t(XboxAchievements.Resourceful, "Resourceful", "Survived the first fifteen waves in Onslaught."),//32
        new XboxAchievement_t(XboxAchievements.Prepared, "Prepared", "Survived the first twenty waves in Onslaught."),//33
        new XboxAchievement_t(XboxAchievements.Hardened, "Hardened", "Survived the first twenty five waves in Onslaught."),//34
        new XboxAchievement_t(XboxAchievements.Unstoppable, "Unstoppable", "Survived the thirtieth wave in Onslaught."),//35
        new XboxAchievement_t(XboxAchievements.Consumer, "Consumer", "Purchased a piece of equipment in Onslaught."),//36
        new XboxAchievement_t(XboxAchievements.BargainHunter, "Bargain Hunter", "Purchased 20 pieces of equipment in Onslaught."),//37
        new XboxAchievement_t(XboxAchievements.SecretShopper, "Secret Shopper", "Purchased 100 pieces of equipment in Onslaught."),//38
        new XboxAchievement_t(XboxAchievements.BlackFriday, "Black Friday", "Purchased 200 pieces of equipment in Onslaught.")//39
    };

    /// <summary>
    /// Weighted pool for AwardRandomItem: each entry is an item id, and repeats raise its odds. For
    /// example, id 1 appears 5 times among 62 entries, so it is drawn with probability 5/62. Every
    /// id here has a case in BuildInventoryItem.
    /// </summary>
    private int[] awards = new int[] { 1, 1, 1, 1, 1, 28, 28, 28, 31, 31, 32, 34, 34, 34, 34, 34, 8, 8, 8, 11, 36, 36, 37, 17, 17, 17, 17, 17, 29, 29, 29,30, 2, 2, 2, 2, 2, 9, 9, 9, 9, 16, 16, 16, 38, 38, 12,4, 4, 4, 4, 4, 5, 5, 5, 5, 6, 6, 6, 7, 3, 10 };

    /// <summary>
    /// Keeps this object alive across scene loads and subscribes sceneLoaded, so mainMenu is
    /// re-resolved in each new scene.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        SceneManager.sceneLoaded += sceneLoaded;
    }

    void OnDestroy()
    {
        // Unsubscribes so SceneManager keeps no handler pointing at a destroyed component.
        SceneManager.sceneLoaded -= sceneLoaded;
    }

    public void Update()
    {

    }

    void Start()
    {
        Debug.Log("<color=orange>Fetching Inventory from XBL</color>");
        // The inventory is created here, so it exists only from Start onward.
        RefreshInventoryFromLive();
    }

    /// <summary>
    /// Runs after every scene load for as long as this persistent object lives.
    /// </summary>
    private void sceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        Debug.Log("Finding new main menu entrance");
        mainMenu = FindObjectOfType<MainMenu>();
    }

    /// <summary>
    /// Maps a stat id to its counter field. Any id without a case falls to default and returns 0,
    /// so an unknown id looks the same as a stat that is still at zero.
    /// </summary>
    public int GetStatValue(int id)
    {
        int value = 0;
        switch (id)
        {
            case Stats.STAT_ALL_KILLS:
                value = m_nAllKills;
                break;
            case Stats.STAT_SCENARIOS_CLEARED:
                value = m_nScenariosCleared;
                break;
            case Stats.STAT_SCENARIOS_FAILED:
                value = m_nScenariosFailed;
                break;
            case Stats.STAT_ZOMBIE_KILLS:
                value = m_nZombieKills;
                break;
            case Stats.STAT_BRUTE_KILLS:
                value = m_nBruteKills;
                break;
            case Stats.STAT_TOTAL_FIRE:
                value = m_nTotalFire;
                break;
            case Stats.STAT_TOTAL_FIRE_HIT:
                value = m_nTotalFireHit;
                break;
            case Stats.STAT_TOTAL_FIRE_MISS:
                value = m_nTotalFireMiss;
                break;
            case Stats.STAT_HEAL_USED:
                value = m_nHealUsed;
                break;
            case Stats.STAT_PUZZLE_USED:
                value = m_nPuzzleUsed;
                break;
            case Stats.STAT_TOTAL_DEATHS:
                value = m_nTotalDeaths;
                break;
            case Stats.STAT_TUTORIAL_CLEAR:
                value = m_nTutorialClear;
                break;
            case Stats.STAT_OUTBREAK_CLEAR:
                value = m_nOutbreakClear;
                break;
            case Stats.STAT_NORMAL_CLEARS:
                value = m_nNormalClears;
                break;
            case Stats.STAT_HARD_CLEARS:
                value = m_nHardClears;
                break;
            case Stats.STAT_NIGHTMARE_CLEARS:
                value = m_nNightmareClears;
                break;
            case Stats.STAT_BIOHAZARD_CLEARS:
                value = m_nBiohazardClears;
                break;
            case Stats.STAT_TOTAL_CRITICAL:
                value = m_nTotalCritical;
                break;
            case Stats.STAT_MAX_WAVE:
                value = m_nMaxWave;
                break;
            default:
                break;
        }

        return value;
    }

    public int GetAchCount()
    {
        // Achievement ids are valid from 0 to this count minus one.
        return m_Achievements.Length;
    }

    public string GetAchName(int id)
    {
        // Out-of-range ids, negative or at least 39, return null instead of throwing.
        if (id < 0 || id >= m_Achievements.Length)
        {
            return null;
        }
        else
        {
            return m_Achievements[id].m_strName;
        }
    }

    public string GetAchDesc(int id)
    {
        // Same bounds rule as GetAchName.
        if (id < 0 || id >= m_Achievements.Length)
        {
            return null;
        }
        else
        {
            return m_Achievements[id].m_strDescription;
        }
    }

    public bool GetAchUnlocked(int id)
    {
        // Out-of-range ids read as locked.
        if (id < 0 || id >= m_Achievements.Length)
        {
            return false;
        }
        else
        {
            return m_Achievements[id].m_bAchieved;
        }
    }

    /// <summary>
    /// Builds a new inventory through ClearInventory; the seed items are added only on the first
    /// call for this component.
    /// </summary>
    public void RefreshInventoryFromLive()
    {
        Debug.Log("<color=orange>Adding some demo items.</color>");
        ClearInventory();
    }

    /// <summary>
    /// One inventory slot: an integer item id held in name, and a unit count that may be zero.
    /// </summary>
    public class XBLInventoryItem
    {
        public int name;
        public int count;

        public XBLInventoryItem(int n, int c)
        {
            name = n;
            count = c;
        }
    }

    public class XBLInventory
    {
        public List<XBLInventoryItem> items = new List<XBLInventoryItem>();

        public XBLInventory()
        {
        }

        /// <summary>
        /// Linear search that returns the first slot with this id, or null when the list is empty
        /// or nothing matches.
        /// </summary>
        public XBLInventoryItem FindItem(int name)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }

            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].name == name)
                {
                    return items[i];
                }
            }
            return null;
        }
    }

    public void ClearInventory()
    {
        // Replacing the object drops every slot. The seeding call refills it only the first time,
        // because debugAward stays true afterwards.
        inventory = new XBLInventory();
        FetchInventoryFromXBL();
    }

    /// <summary>
    /// Merges by id: a new id appends a slot holding count, and an existing id adds count to its
    /// slot. That merge keeps slots unique by id, so the loop's last match is the only one. For
    /// example, AddItemToInventory(1, 0) called twice leaves a single slot for id 1 at count 0.
    /// </summary>
    public void AddItemToInventory(int name, int count, bool updateUI = false)
    {
        int itemIndex = -1;
        for (int i = 0; i < inventory.items.Count; ++i)
        {
            if (inventory.items[i].name == name)
            {
                itemIndex = i;
            }
        }

        if (itemIndex == -1)
        {
            inventory.items.Add(new XBLInventoryItem(name, count));
        }
        else
        {
            inventory.items[itemIndex].count = inventory.items[itemIndex].count + count;
        }

        // Every call ends by notifying the current scene's inventory listener.
        UpdateInventoryUI();
    }

    /// <summary>
    /// Draws one id uniformly from awards, so ids repeated there come up more often, and adds
    /// rarity units of it. For example, rarity 3 with a draw of 17 adds 3 to the slot for id 17 and
    /// returns reward 17 and count 3. Both outputs stay 0 when awards is null.
    /// </summary>
    public void AwardRandomItem(int rarity, out int reward, out int count)
    {
        reward = 0;
        count = 0;

		if (this.awards == null)
		{
			return;
		}

        // Random.Range with int arguments excludes the upper bound, so the index stays within 0 to
        // Length minus 1.
        reward = this.awards[Random.Range(0, this.awards.Length)];
        count = rarity;
        AddItemToInventory(reward, count);
    }

    /// <summary>
    /// Seeds 25 distinct ids at count 0, so each id has a slot, but DoesPlayerHaveItem stays false
    /// for it until units are added.
    /// </summary>
    public void FetchInventoryFromXBL()
    {
        if (!debugAward)
        {
            // The second id 1 call merges into the slot the first one created, leaving one slot at
            // count 0.
            AddItemToInventory(1, 0);
            AddItemToInventory(1, 0);
            AddItemToInventory(28, 0);
            AddItemToInventory(31, 0);
            AddItemToInventory(32, 0);
            AddItemToInventory(8, 0);
            AddItemToInventory(34, 0);
            AddItemToInventory(15, 0);
            AddItemToInventory(35, 0);
            AddItemToInventory(11, 0);
            AddItemToInventory(36, 0);
            AddItemToInventory(37, 0);
            AddItemToInventory(17, 0);
            AddItemToInventory(29, 0);
            AddItemToInventory(30, 0);
            AddItemToInventory(2, 0);
            AddItemToInventory(9, 0);
            AddItemToInventory(16, 0);
            AddItemToInventory(12, 0);
            AddItemToInventory(38, 0);
            AddItemToInventory(4, 0);
            AddItemToInventory(5, 0);
            AddItemToInventory(6, 0);
            AddItemToInventory(7, 0);
            AddItemToInventory(10, 0);
            AddItemToInventory(3, 0);

            debugAward = true; // So the items only get added to the player inventory once per game running
        }
    }

    public void UpdateInventoryUI()
    {
        // Picks the listener by active scene name. In any other scene, or when the object is not
        // found, nothing is notified.
        if (SceneManager.GetActiveScene().name == "SinglePlayer")
        {
            // FindObjectOfType returns null when the scene holds no SinglePlayer, which the check
            // below covers.
            SinglePlayer sp = FindObjectOfType<SinglePlayer>();
            if (sp != null)
            {
                Debug.Log("Calling SinglePlayer update inventory method");
                sp.UpdateFromInventory();
            }
        }
        else if (SceneManager.GetActiveScene().name == "GameSetup")
        {
            // Same pattern for the game-setup scene's NetworkManager.
            NetworkManager nm = FindObjectOfType<NetworkManager>();
            if (nm != null)
            {
                Debug.Log("Calling NetworkManager update inventory method");
                nm.UpdateFromInventory();
            }
        }
    }

    /// <summary>
    /// True only for a slot with this id and a positive count, so a seeded zero-count slot reads as
    /// absent.
    /// </summary>
    public bool DoesPlayerHaveItem(int item)
    {
        for (int i = 0; i < inventory.items.Count; ++i)
        {
            if ((inventory.items[i].name == item) && inventory.items[i].count > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Spends one unit from the first stocked slot for id. It then gives each Player that is owned
    /// locally (photonView.isMine) or flagged mainPlayer a freshly built InventoryItem. For
    /// example, a slot for id 2 at count 1 drops to 0, and each such player receives an item with
    /// name 2 and count 45. Returns false and changes nothing when no slot for id has units left.
    /// </summary>
    public bool ConsumeItem(int id, int quantity)
    {
        for (int i = 0; i < inventory.items.Count; ++i)
        {
            if (inventory.items[i].name == id && inventory.items[i].count > 0)
            {
                // Exactly one unit is spent per successful call.
                inventory.items[i].count--;
				// The scene is searched on each consume, so every Player present at that moment is
				// checked.
				Player[] allPlayers = FindObjectsOfType<Player>();
                foreach (Player p in allPlayers)
                {
                    if (p.photonView.isMine || p.player.mainPlayer)
                    {
                        Debug.Log("Inside Consume - Adding item to player inventory - " + inventory.items[i].name);
                        p.AddItemToInventory(BuildInventoryItem(inventory.items[i].name), true, false);
                    }
                }

                // Returns after the first matching slot, since slots are unique by id.
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the live object, not a copy, so edits made through it bypass UpdateInventoryUI.
    /// </summary>
    public XBLInventory GetInventory()
    {
        return inventory;
    }

    /// <summary>
    /// Converts an item id into a game InventoryItem whose count is a fixed bundle size for that
    /// id. For example, id 16 gives 60 units, and ids 3 to 7 and 10 give 1 each. Every id used by
    /// the seeding and the awards pool has a case here. For an unknown id, this method sets no
    /// fields on the new item.
    /// </summary>
    private InventoryItem BuildInventoryItem(int id)
    {
        InventoryItem item = new InventoryItem();

        switch (id)
        {
            case 1:
                item.name = 1;
                item.count = 15;
                break;
            case 28:
                item.name = 28;
                item.count = 9;
                break;
            case 31:
                item.name = 31;
                item.count = 23;
                break;
            case 32:
                item.name = 32;
                item.count = 13;
                break;
            case 11:
                item.name = 11;
                item.count = 6;
                break;
            case 34:
                item.name = 34;
                item.count = 5;
                break;
            case 8:
                item.name = 8;
                item.count = 8;
                break;
            case 15:
                item.name = 15;
                item.count = 20;
                break;
            case 35:
                item.name = 35;
                item.count = 7;
                break;
            case 17:
                item.name = 17;
                item.count = 20;
                break;
            case 29:
                item.name = 29;
                item.count = 10;
                break;
            case 30:
                item.name = 30;
                item.count = 10;
                break;
            case 36:
                item.name = 36;
                item.count = 6;
                break;
            case 37:
                item.name = 37;
                item.count = 6;
                break;
            case 2:
                item.name = 2;
                item.count = 45;
                break;
            case 9:
                item.name = 9;
                item.count = 10;
                break;
            case 16:
                item.name = 16;
                item.count = 60;
                break;
            case 12:
                item.name = 12;
                item.count = 6;
                break;
            case 38:
                item.name = 38;
                item.count = 6;
                break;
            case 3:
                item.name = 3;
                item.count = 1;
                break;
            case 4:
                item.name = 4;
                item.count = 1;
                break;
            case 5:
                item.name = 5;
                item.count = 1;
                break;
            case 6:
                item.name = 6;
                item.count = 1;
                break;
            case 7:
                item.name = 7;
                item.count = 1;
                break;
            case 10:
                item.name = 10;
                item.count = 1;
                break;
            default:
                break;
        }

        return item;
    }
}
