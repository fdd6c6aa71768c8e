/*
 * Game-wide constant tables: region codes with a matching name array, build flags, audio tuning
 * values, and integer ids for control schemes, cosmetics, status levels, sounds, difficulties,
 * scenarios and characters, followed by per-weapon stat values. Most classes hold only const
 * members, so callers read them as ClassName.MEMBER with no instance, and the compiler copies each
 * value into the code that uses it. RegionNum is the exception: its name array is an instance
 * field. The only logic is the pairing between RegionNum's constants and the index positions of
 * regionName.
 */
using UnityEngine;

//Region constants
public class RegionNum
{
    /// <summary>
    /// Each constant equals the index of its short code in regionName. For example,
    /// RegionNum.EUROPE is 4, and regionName[4] is "eu". BEST_PING is 0, which pairs with the
    /// "none" entry.
    /// </summary>
    public const int BEST_PING = 0;
    public const int ASIA = 1; //asia
    public const int AUSTRALIA = 2; //au
    public const int CANADA = 3; //cae
    public const int EUROPE = 4; //eu
    public const int INDIA = 5; //in
    public const int JAPAN = 6; //jp
    public const int SOUTH_AMERICA = 7; //sa
    public const int SOUTH_KOREA = 8; //kr
    public const int USEAST = 9; //us
    public const int USWEST = 10; //usw

    /// <summary>
    /// The array has 11 entries, indexed 0 to 10, in the same order as the constants above. A new
    /// region needs both a new constant and an entry at that index, or the lookups shift. This is a
    /// non-static field, so reading it takes a RegionNum instance, and each instance allocates its
    /// own copy of the array.
    /// </summary>
    public string[] regionName = new string[]
    {
        "none", //0
        "asia", //1
        "au", //2
        "cae", //3
        "eu", //4
        "in", //5
        "jp", //6
        "sa", //7
        "kr", //8
        "us", //9
        "usw", //10
    };
}

public class GameInfo
{
    /// <summary>
    /// Because these are const, changing DEMO or gameVersion only affects code that is recompiled
    /// against the new value.
    /// </summary>
    public const bool DEMO = false;
    public const string gameVersion = "5.10PCTNN";
    public const float GLOBAL_AUDIO_SCALE = 3f;
}

public class Constants 
{
    /// <summary>
    /// These are plain floats with no logic here, so their meaning comes from the code that reads
    /// them.
    /// </summary>
    public const float AUDIOFALLOFF = 4.5f;
    public const float AUDIOSTART = 0.1f;
}

public class ControlTypes
{
    /// <summary>
    /// The two control schemes are told apart only by these integers, 0 and 1.
    /// </summary>
    public const int MODERN_TANK = 0;
    public const int CLASSIC_TANK = 1;
}

public class Cosmetic
{
    /// <summary>
    /// The four ids run from 0 to 3 with no gaps.
    /// </summary>
    public const int DEFAULT = 0;
    public const int HEALTHDETECT = 1;
    public const int DANGERDETECT = 2;
    public const int TREASUREDETECT = 3;
}

public class HealthIndex
{
    /// <summary>
    /// The five levels run from 0 for POISON to 4 for FINE, so their numeric order matches the
    /// order in which they are declared.
    /// </summary>
    public const int POISON = 0;
    public const int DANGER = 1;
    public const int CAUTION = 2;
    public const int WARNING = 3;
    public const int FINE = 4;
}

public class DangerIndex
{
    /// <summary>
    /// DangerIndex and TreasureIndex both use 0 and 1, so an integer alone does not show which of
    /// the two tables it came from.
    /// </summary>
    public const int DANGER = 0;
    public const int SAFE = 1;
}

public class TreasureIndex
{
    public const int FOUND = 0;
    public const int NOTFOUND = 1;
}

public class Sounds
{
    /// <summary>
    /// The sound ids run from 0 to 25 with no gaps or repeats. A new sound would take 26 to stay
    /// distinct from the others.
    /// </summary>
    public const int PUNCH = 0;
    public const int KNIFE = 1;
    public const int HANDGUNFIRE = 2;
    public const int PISTOLFIRE = 3;
    public const int MAGNUMFIRE = 4;
    public const int SHOTGUNFIRE = 5;
    public const int ARFIRE = 6;
    public const int HANDGUNRELOAD = 7;
    public const int PISTOLRELOAD = 8;
    public const int MAGNUMRELOAD = 9;
    public const int SHOTGUNRELOAD = 10;
    public const int ARRELOAD = 11;
    public const int PLAYERHIT = 12;
    public const int ZOMBIEHIT = 13;
    public const int EMPTYGUN = 14;
    public const int AIMGUN = 15;
    public const int CRITICAL = 16;
    public const int STRIKEHIT = 17;
    public const int ZOMBIEEAT = 18;
    public const int VOMIT = 19;
    public const int GRENADEFIRE = 20;
    public const int GRRELOAD = 21;
    public const int POWERUPDAMAGE = 22;
    public const int POWERUPCREDITS = 23;
    public const int BARRICADE = 24;
    public const int BROKENWEAPON = 25;
} 

public class Difficulty
{
    public const int NORMAL = 0;
    public const int HARD = 1;
    public const int BIOHAZARD = 2;
    public const int NIGHTMARE = 3;
    /// <summary>
    /// INVALID is 99, well outside the 0 to 3 range of the real difficulties, so it cannot be
    /// mistaken for one of them.
    /// </summary>
    public const int INVALID = 99;
}

public class Scenario
{
 	/// <summary>
 	/// The scenario ids run from 0 to 18 with no gaps, which makes 19 scenarios including the three
 	/// PRISON entries.
 	/// </summary>
 	public const int TUTORIAL = 0;
	public const int OUTBREAK = 1;
    public const int CHASMAL = 2;
    public const int MIASMA = 3;
    public const int ENKINDLE = 4;
    public const int LAB = 5;
    public const int LYCEUM = 6;
    public const int SUNKEN = 7;
    public const int TORRID = 8;
    public const int INFERNO = 9;
    public const int DEPTHS = 10;
    public const int GARAGE = 11;
    public const int TRIAGE = 12;
    public const int CAPTIVE = 13;
    public const int CARE = 14;
    public const int CLEAR = 15;
    public const int PRISON1 = 16;
    public const int PRISON2 = 17;
    public const int PRISON3 = 18;
}

public class Character
{
	/// <summary>
	/// The seven character ids run from 0 to 6.
	/// </summary>
	public const int MASON = 0;
    public const int ALENDRA = 1;
    public const int ETHAN = 2;
    public const int QUIES = 3;
    public const int STAN = 4;
    public const int KASS = 5;
    public const int NORA = 6;
}

public class Weapon
{
    /// <summary>
    /// Every PISTOL, SHOTGUN, MAGNUM, AR and GR *_PIERCE value below is between 1 and 3, so none of
    /// them is above this cap.
    /// </summary>
    public const int MAXIMUM_BULLET_PIERCE = 3;
    public const float MELEE_FIRE_COOLDOWN = 1.2f;
    /// <summary>
    /// MELEE has no DURABILITY constant, unlike KNIFE, AXE and PICK. None of the melee entries has
    /// a clip, reload, ammo, range or pierce value.
    /// </summary>
    public const int MELEE_DAMAGE = 25;
    public const float MELEE_KNOCKBACK = 45f;
    public const int MELEE_CRITICAL = 0;
    public const float KNIFE_FIRE_COOLDOWN = 1.2f;
    public const int KNIFE_DAMAGE = 80;
    public const float KNIFE_KNOCKBACK = 35f;
    public const int KNIFE_DURABILITY = 20;
    public const int KNIFE_CRITICAL = 10;
    public const float AXE_FIRE_COOLDOWN = 1.5f;
    public const int AXE_DAMAGE = 130;
    public const float AXE_KNOCKBACK = 45f;
    public const int AXE_DURABILITY = 10;
    public const int AXE_CRITICAL = 12;
    public const float PICK_FIRE_COOLDOWN = 1.7f;
    public const int PICK_DAMAGE = 150;
    public const float PICK_KNOCKBACK = 45f;
    public const int PICK_DURABILITY = 10;
    public const int PICK_CRITICAL = 20;
    /// <summary>
    /// Each ranged weapon repeats the same set of fields under its own prefix: MAX_CLIP,
    /// FIRE_COOLDOWN, RELOAD_COOLDOWN, COMPATIBLE_AMMO, DAMAGE, KNOCKBACK, RANGE, PIERCE and
    /// CRITICAL. A new variant should define the whole set.
    /// </summary>
    public const int PISTOL_MAX_CLIP = 9;
    public const float PISTOL_FIRE_COOLDOWN = 0.7f;
    public const float PISTOL_RELOAD_COOLDOWN = 2.5f;
    /// <summary>
    /// Weapons in the same family share one COMPATIBLE_AMMO id. PISTOL, PISTOLB, PISTOLC and
    /// HANDGUN use 2, the shotguns use 9, MAGNUM uses 12, the ARs use 16 and the GRs use 38.
    /// </summary>
    public const int PISTOL_COMPATIBLE_AMMO = 2;
    public const int PISTOL_DAMAGE = 135;
    public const float PISTOL_KNOCKBACK = 4f;
    public const float PISTOL_RANGE = 2.5f;
    public const int PISTOL_PIERCE = 1;
    public const int PISTOL_CRITICAL = 40;
    public const int PISTOLB_MAX_CLIP = 23;
    public const float PISTOLB_FIRE_COOLDOWN = 0.2f;
    public const float PISTOLB_RELOAD_COOLDOWN = 2.5f;
    public const int PISTOLB_COMPATIBLE_AMMO = 2;
    public const int PISTOLB_DAMAGE = 65;
    public const float PISTOLB_KNOCKBACK = 1.4f;
    public const float PISTOLB_RANGE = 2f;
    public const int PISTOLB_PIERCE = 1;
    public const int PISTOLB_CRITICAL = 20;
    public const int PISTOLC_MAX_CLIP = 13;
    public const float PISTOLC_FIRE_COOLDOWN = 1.5f;
    public const float PISTOLC_RELOAD_COOLDOWN = 3.5f;
    public const int PISTOLC_COMPATIBLE_AMMO = 2;
    public const int PISTOLC_DAMAGE = 110;
    public const float PISTOLC_KNOCKBACK = 6f;
    public const float PISTOLC_RANGE = 2.5f;
    public const int PISTOLC_PIERCE = 2;
    public const int PISTOLC_CRITICAL = 10;
    public const int HANDGUN_MAX_CLIP = 15;
    /// <summary>
    /// Only HANDGUN, SHOTGUN, MAGNUM, AR and GRA define a MAX_CLIP_COMBINED_SIZE. The B and C
    /// variants and GRB do not.
    /// </summary>
    public const int HANDGUN_MAX_CLIP_COMBINED_SIZE = 50;
    public const float HANDGUN_FIRE_COOLDOWN = 0.55f;
    public const float HANDGUN_RELOAD_COOLDOWN = 2.5f;
    public const int HANDGUN_COMPATIBLE_AMMO = 2;
    public const int HANDGUN_DAMAGE = 100;
    public const float HANDGUN_KNOCKBACK = 3.25f;
    public const float HANDGUN_RANGE = 2f;
    public const int HANDGUN_PIERCE = 1;
    public const int HANDGUN_CRITICAL = 50;
    public const int SHOTGUN_MAX_CLIP = 8;
    public const int SHOTGUN_MAX_CLIP_COMBINED_SIZE = 20;
    public const float SHOTGUN_FIRE_COOLDOWN = 1f;
    public const float SHOTGUN_RELOAD_COOLDOWN = 2.5f;
    public const int SHOTGUN_COMPATIBLE_AMMO = 9;
    public const int SHOTGUN_DAMAGE = 400;
    public const float SHOTGUN_KNOCKBACK = 19f;
    public const float SHOTGUN_RANGE = 1.05f;
    public const int SHOTGUN_PIERCE = 2;
    public const int SHOTGUN_CRITICAL = 30;
    public const int SHOTGUNB_MAX_CLIP = 5;
    public const float SHOTGUNB_FIRE_COOLDOWN = 1.1f;
    public const float SHOTGUNB_RELOAD_COOLDOWN = 2f;
    public const int SHOTGUNB_COMPATIBLE_AMMO = 9;
    public const int SHOTGUNB_DAMAGE = 60;
    public const float SHOTGUNB_KNOCKBACK = 5.25f;
    public const float SHOTGUNB_RANGE = 1.2f;
    public const int SHOTGUNB_PIERCE = 3;
    public const int SHOTGUNB_CRITICAL = 40;
    public const int MAGNUM_MAX_CLIP = 6;
    public const int MAGNUM_MAX_CLIP_COMBINED_SIZE = 12;
    public const float MAGNUM_FIRE_COOLDOWN = 1.3f;
    public const float MAGNUM_RELOAD_COOLDOWN = 3f;
    public const int MAGNUM_COMPATIBLE_AMMO = 12;
    public const int MAGNUM_DAMAGE = 500;
    public const float MAGNUM_KNOCKBACK = 8f;
    public const float MAGNUM_RANGE = 2.4f;
    public const int MAGNUM_PIERCE = 3;
    /// <summary>
    /// At 1000, MAGNUM_CRITICAL is far above every other CRITICAL value in this class, the next
    /// highest being HANDGUN_CRITICAL at 50.
    /// </summary>
    public const int MAGNUM_CRITICAL = 1000;
    public const int AR_MAX_CLIP = 20;
    public const int AR_MAX_CLIP_COMBINED_SIZE = 120;
    /// <summary>
    /// AR_FIRE_COOLDOWN is the smallest fire cooldown here at 0.1, a seventh of
    /// PISTOL_FIRE_COOLDOWN at 0.7.
    /// </summary>
    public const float AR_FIRE_COOLDOWN = 0.1f;
    public const float AR_RELOAD_COOLDOWN = 3f;
    public const int AR_COMPATIBLE_AMMO = 16;
    public const int AR_DAMAGE = 150;
    public const float AR_KNOCKBACK = 1.3f;
    public const float AR_RANGE = 2f;
    public const int AR_PIERCE = 1;
    public const int AR_CRITICAL = 20;
    public const int ARB_MAX_CLIP = 7;
    public const float ARB_FIRE_COOLDOWN = 0.5f;
    public const float ARB_RELOAD_COOLDOWN = 2.5f;
    public const int ARB_COMPATIBLE_AMMO = 16;
    public const int ARB_DAMAGE = 200;
    public const float ARB_KNOCKBACK = 4f;
    public const float ARB_RANGE = 2.8f;
    public const int ARB_PIERCE = 2;
    public const int ARB_CRITICAL = 40;
    public const int GRA_MAX_CLIP = 6;
    public const int GRA_MAX_CLIP_COMBINED_SIZE = 18;
	public const float GRA_FIRE_COOLDOWN = 1.0f;
	public const float GRA_RELOAD_COOLDOWN = 3.0f;
    public const int GRA_COMPATIBLE_AMMO = 38;
    public const int GRA_DAMAGE = 325;
    public const float GRA_KNOCKBACK = 4f;
    public const float GRA_RANGE = 2f;
    public const int GRA_PIERCE = 1;
    public const int GRA_CRITICAL = 20;
    public const int GRB_MAX_CLIP = 6;
	public const float GRB_FIRE_COOLDOWN = 1.5f;
	public const float GRB_RELOAD_COOLDOWN = 4.0f;
    public const int GRB_COMPATIBLE_AMMO = 38;
    /// <summary>
    /// GRB shares ammo id 38 with GRA but has higher damage (600 against 325), half the range (1
    /// against 2) and a longer reload cooldown (4.0 against 3.0).
    /// </summary>
    public const int GRB_DAMAGE = 600;
    public const float GRB_KNOCKBACK = 4f;
    public const float GRB_RANGE = 1f;
    public const int GRB_PIERCE = 1;
	public const int GRB_CRITICAL = 20;
}
