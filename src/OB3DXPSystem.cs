/*
 * Tracks per-character experience, levels, perk slots and character traits for six playable
 * characters, numbered 0 to 5. Experience lives in Steam stats reached through the
 * SteamStatsAndAchievements object found in Awake: the AwardXPFor methods turn a game event into
 * an amount, AwardXP applies it, and GetLevel maps the stored total onto the xpReqForLevel table.
 * The level then sets perk slots and skill points, which PlayerStats spends on equipped perks
 * stored in PlayerPrefs. PlayerTraits derives each character's level-scaled stat bonuses and
 * builds their rich-text summary. Awake must run before perk effects are read, because the perk
 * table gets its stat values there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OB3DXPSystem : MonoBehaviour
{
	/// <summary>
	/// Equals the number of xpReqForLevel entries, so GetLevel's top result is this level, and
	/// GetPerkSlots and GetMaxSkillPoints give their top tier here.
	/// </summary>
	private const int maxLevel = 25;
	
	public Sprite[] perkSprites;
	
	/// <summary>
	/// Found once in Awake; while it is null, GetXP returns -1, AwardXP does nothing and the
	/// AwardXPFor methods return 0.
	/// </summary>
	private SteamStatsAndAchievements steamStats;
	
	/// <summary>
	/// Perks each character may pick, as indices into perk; GetPerkList returns them by character
	/// number, but AddPerkToOpenSlot does not check a perk against them.
	/// </summary>
	private int[] lydiaPerks = new int[] { Perks.GUNNER, Perks.HEALTHY, Perks.RESILENT, Perks.SOLDIER, Perks.DEFENDER, Perks.RIGOR, Perks.TOUGH, Perks.SHOTGUN, Perks.MARKSMAN, Perks.ASSAULTRIFLE, Perks.BOOST, Perks.IMMORTAL, Perks.KRAUS, Perks.MAGNUM, Perks.INVENTORY };
	private int[] kanePerks = new int[] { Perks.SWINGER, Perks.PROTECTOR, Perks.HEALTHY, Perks.RESILENT, Perks.DEFENDER, Perks.PAINKILLERS, Perks.BRAWLER, Perks.FIREAXE, Perks.OINTMENT, Perks.FIGHTER, Perks.SHIELD, Perks.BOOST, Perks.IMMORTAL, Perks.INVENTORY, Perks.HEALING };
	private int[] ivyPerks = new int[] { Perks.KNIFE, Perks.PROTECTOR, Perks.RESILENT, Perks.RIGOR, Perks.FIREAXE, Perks.OINTMENT, Perks.HANDGUN, Perks.SHOTGUN, Perks.SHIELD, Perks.BOOST, Perks.IMMORTAL, Perks.LUCKY, Perks.GRENADELAUNCHER, Perks.LOCKPICK, Perks.INVENTORY };
	private int[] harryPerks = new int[] { Perks.SWINGER, Perks.GUNNER, Perks.PROTECTOR, Perks.SOLDIER, Perks.IPECAC, Perks.DEFENDER, Perks.PAINKILLERS, Perks.BRAWLER, Perks.RIGOR, Perks.BOOM, Perks.SHOTGUN, Perks.FIGHTER, Perks.MARKSMAN, Perks.LUCKY, Perks.HEALING };
	private int[] hankPerks = new int[] { Perks.KNIFE, Perks.SWINGER, Perks.GUNNER, Perks.PROTECTOR, Perks.HEALTHY, Perks.RESILENT, Perks.SOLDIER, Perks.BRAWLER, Perks.RIGOR, Perks.FIREAXE, Perks.TOUGH, Perks.ASSAULTRIFLE, Perks.KRAUS, Perks.IMMORTAL, Perks.HEALING };
	private int[] elenaPerks = new int[] { Perks.KNIFE, Perks.SWINGER, Perks.GUNNER, Perks.HEALTHY, Perks.IPECAC, Perks.DEFENDER, Perks.PAINKILLERS, Perks.FIREAXE, Perks.OINTMENT, Perks.SHOTGUN, Perks.MARKSMAN, Perks.BOOST, Perks.LUCKY, Perks.MAGNUM, Perks.LOCKPICK };
	
	// perk array
	public Perk[] perk = 
	{ 
		new Perk("枪手", "<color=green>+5%</color> 枪械伤害", 6, 2),
		new Perk("打手", "<color=green>+5%</color> 近战伤害", 5, 2),
		new Perk("卫士", "<color=green>+5%</color> 伤害抵抗", 7, 2),
		new Perk("血气旺盛", "<color=green>+5%</color> 生命值", 8, 2),
		new Perk("强韧", "<color=green>-15%</color> 中毒几率", 9, 2),
		new Perk("Knife", "开局有一把刀", 5, 2),
		new Perk("士兵", "<color=green>+15%</color> 枪械伤害 / <color=red>-25%</color> 近战伤害", 10, 5),
		new Perk("斗士", "<color=green>+15%</color> 近战伤害 / <color=red>-25%</color> 枪械伤害", 12, 5),
		new Perk("守卫者", "<color=green>+12%</color> 伤害抵抗 / <color=red>+35%</color> 中毒几率", 11, 5),
		new Perk("艰苦", "<color=green>+12%</color> 生命值 / <color=red>+30%</color> 中毒伤害 / <color=red>+35%</color> 中毒几率", 13, 5),
		new Perk("不屈不挠", "<color=green>-50%</color> 中毒几率 / <color=red>-15%</color> 伤害抵抗", 14, 5),
		new Perk("Painkillers", "开局拥有止痛药", 11, 5),
		new Perk("Ointment", "开局拥有药膏", 14, 5),
		new Perk("吐根", "开局拥有吐根", 10, 5),
		new Perk("Fire Axe", "开局拥有消防斧头", 13, 5),
		new Perk("Handgun", "开局拥有手枪", 15, 8),
		new Perk("Shotgun", "开局拥有霰弹枪", 17, 8),
		new Perk("嘣", "<color=green>+25%</color> 炸药伤害 / <color=red>-5%</color> 枪械伤害", 16, 8),
		new Perk("神枪手", "<color=green>+25%</color> 枪械伤害 / <color=red>-80%</color> 近战伤害", 20, 10),
		new Perk("战士", "<color=green>+25%</color> 近战伤害 / <color=red>-75%</color> 枪械伤害", 19, 10),
		new Perk("坚盾", "<color=green>+20%</color> 伤害抵抗 / <color=red>+75%</color> 中毒几率", 21, 10),
		new Perk("强化", "<color=green>+20%</color> 生命值 / 毒素造成 <color=red>50%</color> 额外伤害 / <color=red>+40%</color> 中毒几率", 22, 10),
		new Perk("不朽", "毒免疫 / <color=red>-30%</color> 伤害抵抗", 23, 10),
		new Perk("Kraus", "开局拥有一把克劳斯", 23, 10),
		new Perk("Assault Rifle", "开局拥有一把突击步枪", 21, 10),
		new Perk("幸运", "弹药拾取强化 / <color=red>-10%</color> 伤害抵抗", 24, 10),
		new Perk("Magnum", "开局拥有马格南", 25, 12),
		new Perk("榴弹发射器", "开局拥有榴弹发射器", 25, 12),
		new Perk("撬锁", "开局拥有一个开锁工具 / <color=red>-5%</color> 生命值", 25, 12),
		new Perk("Inventory", "背包更大（6槽位） / <color=red>-15%</color> 生命值", 25, 12),
		new Perk("治疗", "止痛药治疗效果提高 / <color=red>+15%</color> 中毒伤害", 25, 12),
	};
	
	// xp required per level
	private int[] xpReqForLevel = new int[]{ 0, 50, 100, 200, 400, 650, 1000, 2000, 3000, 4000, 5000, 6500, 8000, 9500, 11000, 12500, 14000, 16000,
                                             18000, 20000, 22000, 24000, 26500, 29000, 31500 };
	
	// stats
	public PlayerStats playerStats = new PlayerStats();
	/// <summary>
	/// Filled on demand: ExportTraitsInfo calls CalculateTraits before reading any bonus.
	/// </summary>
	public PlayerTraits playerTraits = new PlayerTraits();
	
	/// <summary>
	/// Holds each bonus as an array indexed by character number, with fractions such as 0.05 for
	/// 5%, and caches the level each character was last computed for.
	/// </summary>
	public class PlayerTraits
	{
		// int prevLevelCalc
		private int[] previouslyCalculatedLevel = { -1, -1, -1, -1, -1, -1, -1 };
		
		public float[] maxHealthBonus = new float[7];
		
		public float[] firearmDmgBonus = new float[7];
		public float[] handgunDmgBonus = new float[7];
		public float[] shotgunDmgBonus = new float[7]; 
		public float[] assaultRifleDmgBonus = new float[7];
		public float[] grenadeLauncherDmgBonus = new float[7];
		public float[] magnumDmgBonus = new float[7];
		
		public float[] meleeBonus = new float[7];
		
		public float[] damageResistanceBonus = new float[7]; 
		public float[] poisonResistanceBonus = new float[7];
		
		public float[] criticalHitBonus = new float[7];
		
		// resets traits
		public void ResetTraits(int character, bool all=false)
		{
			// With all set, every one of the seven indices is cleared; otherwise only the given
			// character is, and an index outside 0 to 6 clears nothing.
			for(int i=0; i < previouslyCalculatedLevel.Length; i++)
			{
				if(i != character && !all)
				{
					continue;
				}
				
				// Clearing the cached level forces the next CalculateTraits call for this
				// character to recompute.
				previouslyCalculatedLevel[i] = -1;
				
				maxHealthBonus[i] = 0;
				
				firearmDmgBonus[i] = 0;
				handgunDmgBonus[i] = 0;
				shotgunDmgBonus[i] = 0;
				assaultRifleDmgBonus[i] = 0;
				grenadeLauncherDmgBonus[i] = 0;
				magnumDmgBonus[i] = 0;
				
				meleeBonus[i] = 0;
				
				damageResistanceBonus[i] = 0;
				poisonResistanceBonus[i] = 0;
				
				criticalHitBonus[i] = 0;
			}
		}
		
		// calculates all stats
		public void CalculateTraits(int character, int level, bool all=false)
		{
			// calculate base stats for the thing
			if(character == 0 || all)
			{
				CalculateLydiaTraits(level);
			}
			if(character == 1 || all)
			{
				CalculateKaneTraits(level);
			}
			if(character == 2 || all)
			{
				CalculateIvyTraits(level);
			}
			if(character == 3 || all)
			{
				CalculateHarryTraits(level);
			}
			if(character == 4 || all)
			{
				CalculateHankTraits(level);
			}
			if(character == 5 || all)
			{
				CalculateElenaTraits(level);
			}
		}
		
		/// <summary>
		/// Each per-character calculation follows the same pattern: return if the cache already
		/// holds this level or a higher one, reset, add per-level rates, assign fixed penalties,
		/// then store the level. A lower level never recalculates, so the values stay those of the
		/// higher level until ResetTraits runs.
		/// </summary>
		private void CalculateLydiaTraits(int level)
		{
			// Because of this check a repeated call is cheap; the reset below is what keeps the +=
			// lines from piling up across calls.
			if(previouslyCalculatedLevel[0] >= level) // we've already got the level
			{
				return;
			}
			
			// start fresh
			ResetTraits(0); // reset all traits
			
			// firearm dmg
			firearmDmgBonus[0] += 0.005f * level;
			// Lydia at level 10: firearm 0.05, handgun 0.025, damage resistance 0.05, poison
			// resistance 0.08.
			handgunDmgBonus[0] += 0.0025f * level;
			
			// damage resistance
			damageResistanceBonus[0] += 0.005f * level;
			
			// poison resistance
			poisonResistanceBonus[0] += 0.008f * level;
			
			// melee dmg
			meleeBonus[0] = -0.25f;
			// Penalties are assigned with = and so do not scale with level.
			maxHealthBonus[0] = -0.05f;
			
			// store calculated level
			previouslyCalculatedLevel[0] = level;
		}
		
		/// <summary>
		/// Kane at level 10: melee +0.1, health +0.075, poison resistance +0.08, with fixed -0.1
		/// damage resistance and -0.05 firearm damage.
		/// </summary>
		private void CalculateKaneTraits(int level)
		{
			if(previouslyCalculatedLevel[1] >= level) // we've already got the level
			{
				return;
			}
			
			// start fresh
			ResetTraits(1); // reset all traits
			
			// melee bonus
			meleeBonus[1] += 0.01f * level;
			
			// max hp
			maxHealthBonus[1] += 0.0075f * level;
			
			// poison resistance
			poisonResistanceBonus[1] += 0.008f * level;
			
			// damage resistance 
			damageResistanceBonus[1] = -0.1f;
			
			// firearm damage 
			firearmDmgBonus[1] = -0.05f;
			
			// store calculated level
			previouslyCalculatedLevel[1] = level;
		}
		
		/// <summary>
		/// Ivy at level 20: health 0.14, damage resistance 0.13, poison resistance 0.2, shotgun
		/// 0.08, plus fixed -0.08 firearm and melee.
		/// </summary>
		private void CalculateIvyTraits(int level)
		{
			if(previouslyCalculatedLevel[2] >= level) // we've already got the level
			{
				return;
			}
			
			// start fresh
			ResetTraits(2); // reset all traits
			
			// hp
			maxHealthBonus[2] += 0.007f * level;
			
			// dmg resistance
			damageResistanceBonus[2] += 0.0065f * level;
			
			// poison resistance
			poisonResistanceBonus[2] += 0.01f * level;
			
			// shotgun damage
			shotgunDmgBonus[2] += 0.004f * level;
			
			// firearm damage
			firearmDmgBonus[2] = -0.08f;
			meleeBonus[2] = -0.08f;
			
			// store calculated level
			previouslyCalculatedLevel[2] = level;
		}
		
		/// <summary>
		/// Harry's per-level rates cover five weapon kinds; his poison resistance and health
		/// penalties are fixed whatever the level.
		/// </summary>
		private void CalculateHarryTraits(int level)
		{
			if(previouslyCalculatedLevel[3] >= level) // we've already got the level
			{
				return;
			}
			
			// start fresh
			ResetTraits(3); // reset all traits
			
			// firearm dmg
			firearmDmgBonus[3] += 0.005f * level;
			
			// melee dmg
			meleeBonus[3] += 0.01f * level;
			
			// assault rifle dmg
			assaultRifleDmgBonus[3] += 0.005f * level;
			
			// grenade launcher dmg
			grenadeLauncherDmgBonus[3] += 0.005f * level;
			
			// magnum dmg
			magnumDmgBonus[3] += 0.004f * level;
			
			// poison resistance
			poisonResistanceBonus[3] = -0.3f;
			maxHealthBonus[3] = -0.1f;
			
			// store calculated level
			previouslyCalculatedLevel[3] = level;
		}
		
		/// <summary>
		/// Hank at level 10: critical hit 0.02, shotgun, assault rifle and grenade launcher 0.05
		/// each, damage resistance 0.1.
		/// </summary>
		private void CalculateHankTraits(int level)
		{
			if(previouslyCalculatedLevel[4] >= level) // we've already got the level
			{
				return;
			}
			
			// start fresh
			ResetTraits(4); // reset all traits
			
			// critical hit bonus
			criticalHitBonus[4] += 0.002f * level;
			
			// shotgun dmg
			shotgunDmgBonus[4] += 0.005f * level;
			
			// assault rifle dmg
			assaultRifleDmgBonus[4] += 0.005f * level;
			
			// grenade launcher dmg 
			grenadeLauncherDmgBonus[4] += 0.005f * level;
			
			// damage resistance
			damageResistanceBonus[4] += 0.01f * level;
			
			// negative stats
			poisonResistanceBonus[4] = -0.35f;
			maxHealthBonus[4] = -0.05f;
			
			// store calculated level
			previouslyCalculatedLevel[4] = level;
		}
		
		/// <summary>
		/// Elena's poison resistance is set to a fixed 1, not scaled; ExportTraitsInfo leaves that
		/// row out of her summary.
		/// </summary>
		private void CalculateElenaTraits(int level)
		{
			if(previouslyCalculatedLevel[5] >= level) // we've already got the level
			{
				return;
			}
			
			// start fresh
			ResetTraits(5); // reset all traits
			
			// handgun dmg
			handgunDmgBonus[5] += 0.005f * level;
			
			// melee dmg
			meleeBonus[5] += 0.01f * level;
			
			// max hp
			maxHealthBonus[5] += 0.005f * level;
			
			// poison resistance
			poisonResistanceBonus[5] = 1f;
			
			// negative stats
			criticalHitBonus[5] = -0.01f;
			damageResistanceBonus[5] = -0.1f;
			
			// store calculated level
			previouslyCalculatedLevel[5] = level;
		}
		
		/// <summary>
		/// Builds a rich-text block of up to three sections: bonuses with their per-level rate,
		/// penalties, and a fixed passive line per character. Zero values appear in neither list.
		/// </summary>
		public string ExportTraitsInfo(int character, int level)
		{
			// calculate
			CalculateTraits(character, level);
			
			string info = string.Empty;
			string negInfo = string.Empty;
			
			// The eleven row numbers map onto the eleven bonus arrays in the switch below.
			for(int i=0; i < 11; i++)
			{
				string name = string.Empty;
				float value = 0;
					
				switch(i)
				{
				case(0): name = "Health"; value = maxHealthBonus[character]; break;
				
				case(1): name = "枪械伤害"; value = firearmDmgBonus[character]; break;
				case(2): name = "手枪伤害"; value = handgunDmgBonus[character]; break;
				case(3): name = "霰弹枪伤害"; value = shotgunDmgBonus[character]; break;
				case(4): name = "步枪伤害"; value = assaultRifleDmgBonus[character]; break;
				case(5): name = "手雷伤害"; value = grenadeLauncherDmgBonus[character]; break;
				case(6): name = "马格南伤害"; value = magnumDmgBonus[character]; break;
				
				case(7): name = "近战伤害"; value = meleeBonus[character]; break;
					
				case(8): name = "伤害抵抗"; value = damageResistanceBonus[character]; break;
				case(9): name = "毒抗"; value = poisonResistanceBonus[character]; break;
					
				case(10): name = "暴击率"; value = criticalHitBonus[character]; break;
				}
				
				// exception for elena
				if(i == 9 && character == 5)
				{
					// Skipped after the switch, so Elena's fixed poison value reaches neither
					// list.
					continue;
				}
				
				// The per-level figure is value divided by level; for Kane at level 10, melee 0.1
				// shows about +10% and 1%/level.
				if(value > 0)
				{	
					info = info + name + ": <color=green>+" + (value * 100f) + "%</color>"
						+ " <color=yellow>(" + ((value / level) * 100f) + "%/level)</color>\n";
				}
				else if(value < 0)
				{
					// Penalties show no per-level rate, since they are fixed assignments in the
					// calculations.
					negInfo = negInfo + name + ": <color=red>" + (value * 100f) + "%</color>\n";
				}
			}
			
			// new info var to be returned
			string returnInfo = string.Empty;
			
			// bonus traits
			if(info != string.Empty)
			{
				// The bonus section gets a trailing blank line so the penalty heading is spaced
				// from it.
				returnInfo = returnInfo + "\n<color=green>增益状态</color>\n\n" + info;
				
				returnInfo = returnInfo + "\n";
			}
			
			// negative traits
			if(negInfo != string.Empty)
			{
				// Only added when at least one value is negative.
				returnInfo = returnInfo + "<color=orange>负面状态</color>\n\n" + negInfo;
			}
			
			// passives
			returnInfo += "\n<color=yellow>附加</color>\n\n";
			
			// The passives heading is always appended; a character outside 0 to 5 gets the heading
			// with nothing under it.
			if(character == 0) // lydia
			{
				returnInfo += "<color=green>开局拥有HP手枪\n攻击抵抗</color>";
			}
			else if(character == 1) // kane
			{
				returnInfo += "<color=green>开局拥有撬锁</color>\n<color=red>弱攻击</color>";
			}
			else if(character == 2) // ivy
			{
				returnInfo += "<color=green>治疗效果更好\n开局拥有治疗物品</color>";
			}
			else if(character == 3) // harry
			{
				returnInfo += "<color=green>开局背包更大</color>\n<color=red>无法合成治疗物品</color>";
			}
			else if(character == 4) // hank
			{
				returnInfo += "<color=green>开局拥有霰弹枪</color>\n<color=green>暴击率提高</color>";
			}
			else if(character == 5) // elena
			{
				returnInfo += "<color=green>毒免疫</color>\n<color=red>低暴击率</color>";
			}
			
			return returnInfo;
		}
	}
	
	///////////////////
	// PERKS
	public class Perk
	{
		/// <summary>
		/// Set from the constructor's third argument, the character level the perk is listed with.
		/// </summary>
		public int level;
		public string name = string.Empty;
		public string description = string.Empty;
		/// <summary>
		/// Skill points the perk consumes; GetAvailableSkillPoints sums it over equipped perks.
		/// </summary>
		public int cost = 2;
		
		// stat boosters
		public float health, dmgRes, fireDmg, meleeDmg, explosiveDmg, poisonRes, poisonDmg;
		
		// guns n weapons n shit
		public bool handgun, pistol, pistolC, shotgun, assaultRifle, magnum, grenadeLauncher, knife, fireAxe;
		
		// otc
		public bool painkillers, ointment, ipecac, healing;
		
		// keys n tools
		public bool lockpick, inventory;
		
		// other effects
		public bool lucky;
		
		/// <summary>
		/// Sets only the text, level and cost; stat and item effects are assigned in Awake by
		/// index.
		/// </summary>
		public Perk(string name, string description, int level, int cost)
		{
			this.name = name;
			this.description = description;
			this.level = level;
			this.cost = cost;
		}
	}
	
	// perk numbers
	public class Perks
	{
		// line one
		public const int GUNNER = 0;
		/// <summary>
		/// Each constant is the index of its entry in the perk array, so that array's order and
		/// these numbers must move together; Awake, GetAvailableSkillPoints and the per-character
		/// lists all index perk with them.
		/// </summary>
		public const int SWINGER = 1;
		public const int PROTECTOR = 2;
		public const int HEALTHY = 3;
		public const int RESILENT = 4;
		public const int KNIFE = 5;
		
		// line two
		public const int SOLDIER = 6;
		public const int BRAWLER = 7;
		public const int DEFENDER = 8;
		public const int RIGOR = 9;
		public const int TOUGH = 10;
		public const int PAINKILLERS = 11;
		public const int OINTMENT = 12;
		public const int IPECAC = 13;
		public const int FIREAXE = 14;
		
		// line three
		public const int HANDGUN = 15;
		public const int SHOTGUN = 16;
		public const int BOOM = 17;
		public const int MARKSMAN = 18;
		public const int FIGHTER = 19;
		public const int SHIELD = 20;
		public const int BOOST = 21;
		public const int IMMORTAL = 22;
		public const int KRAUS = 23;
		public const int ASSAULTRIFLE = 24;
		public const int LUCKY = 25;
		
		// line four
		public const int MAGNUM = 26;
		public const int GRENADELAUNCHER = 27;
		public const int LOCKPICK = 28;
		public const int INVENTORY = 29;
		public const int HEALING = 30;
	}

	///////////////EQUIPPED PERKS
public class PlayerStats
{
/// <summary>
/// Five slots per character, -1 meaning empty; AddPerkToOpenSlot fills them front to back and
/// RemovePerkFromEquip shifts later ones down to keep them packed.
/// </summary>
private int[] lydiaPerksEquipped = { -1, -1, -1, -1, -1 };
private int[] kanePerksEquipped = { -1, -1, -1, -1, -1 };
private int[] ivyPerksEquipped = { -1, -1, -1, -1, -1 };
private int[] harryPerksEquipped = { -1, -1, -1, -1, -1 };
private int[] hankPerksEquipped = { -1, -1, -1, -1, -1 };
private int[] elenaPerksEquipped = { -1, -1, -1, -1, -1 };

/// <summary>
/// Returns the live array, so changes made through it by the add and remove methods alter stored
/// state.
/// </summary>
public int[] GetEquippedPerks(int character)
{
if(character == 0)
{
return lydiaPerksEquipped;
}
else if(character == 1)
{
return kanePerksEquipped;
}
else if(character == 2)
{
return ivyPerksEquipped;
}
else if(character == 3)
{
return harryPerksEquipped;
}
else if(character == 4)
{
return hankPerksEquipped;
}
else if(character == 5)
{
return elenaPerksEquipped;
}

// Other characters (6) have no perks: callers treat null as none.
return null;
}

/// <summary>
/// Checks run in order: enough skill points, level requirement, not already equipped, then the
/// first empty slot among those unlocked. Passing perk -1 fails at the duplicate check while any
/// slot is empty.
/// </summary>
public bool AddPerkToOpenSlot(int character, int perk, int currentLevel, int levelReq, int availableSkillpoints, int cost)
{
if(availableSkillpoints < cost)
{
return false;
}

if(levelReq > currentLevel)
{
return false;
}

int[] equipped = GetEquippedPerks(character);

// Empty slots hold -1, so this loop also rejects -1 as a perk id whenever a slot is free.
for(int i=0; i<equipped.Length; i++)
{
if(equipped[i] == perk) 
{ // already equipped
return false;
}
}

// get perks unlocked so far
int slotsUnlocked = Mathf.FloorToInt(currentLevel / 5);
// Integer division unlocks one slot per five levels: level 12 gives two slots, so only indices 0
// and 1 are searched.
for(int j=0; j < slotsUnlocked; j++)
{
if(equipped[j] == -1)
{
equipped[j] = perk;
return true;
}
}

// Reached when every unlocked slot is already taken.
return false;
}

/// <summary>
/// Clears every slot holding the perk, then packs the rest; returns whether anything was removed.
/// </summary>
public bool RemovePerkFromEquip(int character, int perk)
{
int[] equipped = GetEquippedPerks(character);

bool changes = false;
for(int i=0; i < equipped.Length; i++)
{
if(equipped[i] == perk)
{
equipped[i] = -1;
changes = true;
}
}

// move perks down
if(changes)
{
// Example: [3, 7, 9, -1, -1] with 7 removed becomes [3, -1, 9, -1, -1], then the shift at index 1
// gives [3, 9, -1, -1, -1].
for(int i=0; i < equipped.Length; i++)
{
if(i == equipped.Length - 1) // last element
{
break;
}

// if the one checked is empty but the next one isn't, we organise
if(equipped[i] == -1 && equipped[i + 1] != -1)
{
// Copies each later slot one step down and empties the last one.
for(int j=i; j < equipped.Length; j++)
{
if(j == equipped.Length - 1) // last slot, just empty it
{
equipped[j] = -1;
}
else
{
equipped[j] = equipped[j + 1];
}
}
}
}

return true;
}
else
{
return false;
}
}

/// <summary>
/// Clears the equipped slots of all six characters, as LoadPlayerStats needs before refilling them.
/// </summary>
public void ResetPerksList()
{
for(int i=0; i < 5; i++)
{
lydiaPerksEquipped[i] = -1;
kanePerksEquipped[i] = -1;
ivyPerksEquipped[i] = -1;
harryPerksEquipped[i] = -1;
hankPerksEquipped[i] = -1;
elenaPerksEquipped[i] = -1;
}
}
}

	/// <summary>
	/// Finds the Steam stats object and loads equipped perks before filling in perk effects.
	/// </summary>
	private void Awake()
	{
		steamStats = FindObjectOfType<SteamStatsAndAchievements>();
		LoadPlayerStats();
		
		// perk effects
		perk[Perks.GUNNER].fireDmg = 0.05f;
		perk[Perks.SWINGER].meleeDmg = 0.05f;
		perk[Perks.PROTECTOR].dmgRes = 0.05f;
		perk[Perks.HEALTHY].health = 0.05f;
		perk[Perks.RESILENT].poisonRes = 0.15f;
		perk[Perks.KNIFE].knife = true;
		perk[Perks.SOLDIER].fireDmg = 0.15f;
		perk[Perks.SOLDIER].meleeDmg = -0.25f;
		perk[Perks.BRAWLER].meleeDmg = 0.15f;
		perk[Perks.BRAWLER].fireDmg = -0.25f;
		perk[Perks.DEFENDER].dmgRes = 0.12f;
		perk[Perks.DEFENDER].poisonRes = -0.35f;
		perk[Perks.RIGOR].health = 0.12f;
		perk[Perks.RIGOR].poisonDmg = 0.3f;
		perk[Perks.RIGOR].poisonRes = -0.35f;
		perk[Perks.TOUGH].poisonRes = 0.5f;
		perk[Perks.TOUGH].dmgRes = -0.15f;
		perk[Perks.PAINKILLERS].painkillers = true;
		perk[Perks.OINTMENT].ointment = true;
		perk[Perks.IPECAC].ipecac = true;
		perk[Perks.FIREAXE].fireAxe = true;
		perk[Perks.HANDGUN].handgun = true;
		perk[Perks.SHOTGUN].shotgun = true;
		perk[Perks.BOOM].explosiveDmg = 0.25f;
		perk[Perks.BOOM].fireDmg = -0.05f;
		perk[Perks.MARKSMAN].fireDmg = 0.25f;
		perk[Perks.MARKSMAN].meleeDmg = -0.8f;
		perk[Perks.FIGHTER].meleeDmg = 0.25f;
		perk[Perks.FIGHTER].fireDmg = -0.75f;
		perk[Perks.SHIELD].dmgRes = 0.2f;
		perk[Perks.SHIELD].poisonRes = -0.75f;
		perk[Perks.BOOST].health = 0.2f;
		perk[Perks.BOOST].poisonDmg = 0.5f;
		perk[Perks.BOOST].poisonRes = -0.4f;
		perk[Perks.IMMORTAL].poisonRes = 1f;
		perk[Perks.IMMORTAL].dmgRes = -0.3f;
		perk[Perks.KRAUS].pistolC = true;
		perk[Perks.ASSAULTRIFLE].assaultRifle = true;
		perk[Perks.LUCKY].lucky = true;
		perk[Perks.LUCKY].dmgRes = -0.1f;
		perk[Perks.MAGNUM].magnum = true;
		perk[Perks.GRENADELAUNCHER].grenadeLauncher = true;
		perk[Perks.LOCKPICK].lockpick = true;
		perk[Perks.LOCKPICK].health = -0.05f;
		perk[Perks.INVENTORY].inventory = true;
		perk[Perks.INVENTORY].health = -0.15f;
		perk[Perks.HEALING].healing = true;
		perk[Perks.HEALING].poisonDmg = 0.15f;
	}

	//////PLAYER STATS INIT

public void LoadPlayerStats()
{
// The reset matters because loading adds into the first open slots; stale entries would otherwise
// remain.
playerStats.ResetPerksList();

// Outer loop over characters 0 to 5, inner loop over the five slot keys.
for(int i=0; i < 6; i++) // each char
{
for(int j=0; j < 5; j++) // each perk
{
string prefix = string.Empty;
// The key is one letter per character plus the slot number; these letters must match those in
// SavePlayerStats.
if(i == 0)
{
prefix = "l" + j.ToString();
}
else if(i == 1)
{
prefix = "k" + j.ToString();
}
else if(i == 2)
{
prefix = "i" + j.ToString();
}
else if(i == 3)
{
prefix = "h" + j.ToString();
}
else if(i == 4)
{
prefix = "s" + j.ToString();
}
else if(i == 5)
{
prefix = "e" + j.ToString();
}

if(PlayerPrefs.HasKey(prefix))
{
// Level 999, requirement 0, 999 points and cost 0 pass the level and point checks; saved -1 values
// are rejected as duplicates of an empty slot, and the remaining perks fill slots in order.
playerStats.AddPerkToOpenSlot(i, PlayerPrefs.GetInt(prefix), 999, 0, 999, 0);
}
}
}
}

/// <summary>
/// Writes all five slots of each character, including -1 for empty ones, under the same keys
/// LoadPlayerStats reads.
/// </summary>
public void SavePlayerStats()
{
for(int i=0; i < 6; i++) // each character
{
int[] equipped = playerStats.GetEquippedPerks(i);
for(int j=0; j < equipped.Length; j++) // each perk
{
string prefix = string.Empty;
if(i == 0)
{
prefix = "l" + j.ToString();
}
else if(i == 1)
{
prefix = "k" + j.ToString();
}
else if(i == 2)
{
prefix = "i" + j.ToString();
}
else if(i == 3)
{
prefix = "h" + j.ToString();
}
else if(i == 4)
{
prefix = "s" + j.ToString();
}
else if(i == 5)
{
prefix = "e" + j.ToString();
}

// Writing -1 overwrites any perk left in that key by an earlier save.
PlayerPrefs.SetInt(prefix, equipped[j]);
}
}
}

/// <summary>
/// One slot per five levels: level 4 gives 0, 12 gives 2, 24 gives 4, and 25 gives 5.
/// </summary>
public int GetPerkSlots(int character)
{
int characterLevel = GetLevel(character);

if(characterLevel < 5)
{
return 0;
}
else if(characterLevel < 10)
{
return 1;
}
else if(characterLevel < 15)
{
return 2;
}
else if(characterLevel < 20)
{
return 3;
}
else if(characterLevel < maxLevel)
{
return 4;
}
else
{
return 5;
}
}

/// <summary>
/// Three points per tier up to 12 at levels 20 to 24, then 16 at level 25.
/// </summary>
public int GetMaxSkillPoints(int character)
{
int characterLevel = GetLevel(character);

if(characterLevel < 5)
{
return 0;
}
else if(characterLevel < 10)
{
return 3;
}
else if(characterLevel < 15)
{
return 6;
}
else if(characterLevel < 20)
{
return 9;
}
else if(characterLevel < maxLevel)
{
return 12;
}
else
{
return 16;
}
}

/// <summary>
/// Returns -1 when no Steam stats object was found.
/// </summary>
public int GetXP(int character)
{
if(steamStats == null)
{
return -1;
}

// A character number outside 0 to 5 leaves xp at 0.
int xp = 0;
switch(character)
{
// Each character's XP is its own stat, from 25 up; characters 4 and 5 skip 29, the Nightmare clears
// stat, and the same mapping must be used in AwardXP.
case(0): xp = steamStats.GetStatValue(Stats.STAT_XP_LYDIA); break;
case(1): xp = steamStats.GetStatValue(Stats.STAT_XP_KANE); break;
case(2): xp = steamStats.GetStatValue(Stats.STAT_XP_IVY); break;
case(3): xp = steamStats.GetStatValue(Stats.STAT_XP_HARRY); break;
case(4): xp = steamStats.GetStatValue(Stats.STAT_XP_HANK); break;
case(5): xp = steamStats.GetStatValue(Stats.STAT_XP_ELENA); break;
}

return xp;
}

public void AwardXP(int character, int award, int health)
{
// Guards run in order: no Steam stats, a dead player, the Tutorial scene, an award outside 0 to
// 999, or stored XP already above the last threshold. At exactly 31500 one more award is still
// applied.
if(steamStats == null)
{
return;
}

// dead dont get xp
if(health <= 0) return;

// dont award xp during tutorial
if(SceneManager.GetActiveScene().name=="Tutorial") return;

// check bounds
if(award < 0 || award >= 1000) return;

// check for max xp
if(GetXP(character) > xpReqForLevel[xpReqForLevel.Length - 1]) return;

switch(character)
{
// These stats must match GetXP exactly, or awarded XP would land in a stat that GetXP never
// reads.
case(0): steamStats.IncrementStat(Stats.STAT_XP_LYDIA, award, true); break;
case(1): steamStats.IncrementStat(Stats.STAT_XP_KANE, award, true); break;
case(2): steamStats.IncrementStat(Stats.STAT_XP_IVY, award, true); break;
case(3): steamStats.IncrementStat(Stats.STAT_XP_HARRY, award, true); break;
case(4): steamStats.IncrementStat(Stats.STAT_XP_HANK, award, true); break;
case(5): steamStats.IncrementStat(Stats.STAT_XP_ELENA, award, true); break;
}

// Logged only in development builds.
if(Debug.isDebugBuild) Debug.Log("Awarded " + award + " XP to character " + character);
}

/// <summary>
/// Level only, with the threshold values discarded.
/// </summary>
public int GetLevel(int character)
{
// dummy vars
int prevXPReq = 0; int nextXPReq = 0;

return GetLevel(character, out prevXPReq, out nextXPReq);
}

/// <summary>
/// Walks the table from the top down and takes the first threshold the XP reaches; entry i is level
/// i + 1.
/// </summary>
public int GetLevel(int character, out int prevXPReq, out int nextXPReq)
{
// These stay -1 when GetXP returned -1, which matches no threshold and yields level 1.
prevXPReq = -1;
nextXPReq = -1;

int xp = GetXP(character);

int xpLevel = 0;

// Example: 450 XP matches index 4 (400), giving level 5, with prevXPReq 400 and nextXPReq 650.
for(int i=(xpReqForLevel.Length - 1); i >= 0; i--)
{
if(xp >= xpReqForLevel[i])
{
xpLevel = i;
if(i > 0)
{
prevXPReq = xpReqForLevel[i];
}
else
{
prevXPReq = 0;
}

if(i + 1 < xpReqForLevel.Length)
{
nextXPReq = xpReqForLevel[i + 1];
}
else // max level
{
nextXPReq = -1;
}
break;
}
}

// 31500 XP or more gives level 25 with nextXPReq -1.
return xpLevel + 1;
}

/// <summary>
/// Picks a base amount by enemy number, scales it by difficulty, passes it to AwardXP and returns
/// it.
/// </summary>
public int AwardXPForKill(int character, int difficulty, int enemy, int health)
{
if(steamStats == null)
{
return 0;
}

// dead dont get xp
if(health <= 0) return 0;

// dont award xp during tutorial
if(SceneManager.GetActiveScene().name=="Tutorial") return 0;

int award = 3; // fallback

// The first matching branch wins; enemy numbers not listed keep the fallback of 3.
if(enemy == 6 || enemy == 7 || enemy == 18 || enemy == 19)
{
award = 12;
}
else if(enemy >= 0 && enemy <= 5)
{
award = 5; 
}
else if(enemy >= 20 && enemy <= 23)
{
award = 5;
}
else if(enemy == 24 || enemy == 25)
{
award = 7;
}
else if(enemy >= 8 && enemy <= 13)
{
award = 7;
}
else if(enemy >= 14 && enemy <= 17)
{
award = 7;
}
else if(enemy == 26 || enemy == 27)
{
award = 9;
}
else if(enemy == 28 || enemy == 29)
{
award = 11;
}
else if(enemy == 30 || enemy == 31)
{
award = 14;
}

if(award < 0)
{
award = 0;
}

// Multipliers: easy x1, normal x2, hard x3, very hard x3 plus 3; any other difficulty keeps the
// base.
if(difficulty == 0) // easy
{
award *=  1;
}
else if(difficulty == 1) // normal
{
award *= 2;
}
else if(difficulty == 2) // hard
{
award *= 3;
}
else if(difficulty == 3) // very hard
{
award *= 3;
// Enemy 26 on very hard: 9 * 3 + 3 = 30.
award += 3;
}

// The return is the computed amount even when AwardXP's own checks drop it, such as at the XP cap.
AwardXP(character, award, health);

return award;
}


/// <summary>
/// Fixed base of 15, so easy to very hard gives 15, 30, 45 or 48.
/// </summary>
public int AwardXPForPuzzle(int character, int difficulty, int health)
{
if(steamStats == null)
{
return 0;
}

// dead dont get xp
if(health <= 0) return 0;

// dont award xp during tutorial
if(SceneManager.GetActiveScene().name=="Tutorial") return 0;

int award = 15; // constant

if(difficulty == 0) // easy
{
award *=  1;
}
else if(difficulty == 1) // normal
{
award *= 2;
}
else if(difficulty == 2) // hard
{
award *= 3;
}
else if(difficulty == 3) // very hard
{
award *= 3;
award += 3;
}

AwardXP(character, award, health);

return award;
}

/// <summary>
/// Base 70, so easy to very hard gives 70, 140, 210 or 213.
/// </summary>
public int AwardXPForScenarioClear(int character, int difficulty, int health)
{
if(steamStats == null)
{
return 0;
}

// dead dont get xp
if(health <= 0) return 0;

// dont award xp during tutorial
if(SceneManager.GetActiveScene().name=="Tutorial") return 0;

int award = 70;

if(difficulty == 0) // easy
{
award *=  1;
}
else if(difficulty == 1) // normal
{
award *= 2;
}
else if(difficulty == 2) // hard
{
award *= 3;
}
else if(difficulty == 3) // very hard
{
award *= 3;
award += 3;
}

AwardXP(character, award, health);

return award;
}

/// <summary>
/// Base rises with the wave number and is clamped to 0 to 50 before scaling.
/// </summary>
public int AwardXPForWaveClear(int character, int difficulty, int wave, int health)
{
if(steamStats == null)
{
return 0;
}

// dead dont get xp
if(health <= 0) return 0;

// dont award xp during tutorial
if(SceneManager.GetActiveScene().name=="Tutorial") return 0;

// Wave 10 on hard: (3 + 10) * 3 = 39; wave 60 clamps to 50, so normal gives 100.
int award = 3 + wave;

if(award < 0)
{
award = 0;
}

if(award > 50)
{
award = 50;
}

if(difficulty == 0) // easy
{
award *=  1;
}
else if(difficulty == 1) // normal
{
award *= 2;
}
else if(difficulty == 2) // hard
{
award *= 3;
}
else if(difficulty == 3) // very hard
{
award *= 3;
award += 3;
}

AwardXP(character, award, health);

return award;
}

/// <summary>
/// Returns the shared field array, so a change through it alters that character's list.
/// </summary>
public int[] GetPerkList(int character)
{
if(character == 0)
{
return lydiaPerks;
}
else if(character == 1)
{
return kanePerks;
}
else if(character == 2)
{
return ivyPerks;
}
else if(character == 3)
{
return harryPerks;
}
else if(character == 4)
{
return hankPerks;
}
else if(character == 5)
{
return elenaPerks;
}

// Other characters (6) have no perks: callers treat null as none.
return null;
}

/// <summary>
/// Subtracts the cost of each equipped perk from the level's maximum; at level 12 (6 points) with
/// GUNNER and KNIFE equipped, 2 remain.
/// </summary>
public int GetAvailableSkillPoints(int character)
{
// get max
int skillpoints = GetMaxSkillPoints(character);

// calculate spent
int[] equipped = playerStats.GetEquippedPerks(character);
int spent = 0;
// A character without a slot array has spent nothing.
if(equipped == null) return skillpoints;

for(int i=0; i < equipped.Length; i++)
{
if(equipped[i] == -1) continue;

// add cost
spent += perk[equipped[i]].cost;
}

return skillpoints - spent;
}
}
