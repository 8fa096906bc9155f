/*
 * Builds the string identifiers for inventory items: fixed names, numbered container ids, and car
 * part ids made from a type prefix and an upgrade level. Two static tables feed random pickers,
 * one for car part prefixes and one for booster ids. Each picker chooses uniformly with Unity's
 * Random, so its results depend on Unity's global random state.
 */
using UnityEngine;
using DB.Enums;

public static class InventoryIDs
{
	// common ids
	public const string SEPARATOR = "_";
	public const string FUEL = "fuel";
	public const string SOFT = "soft";
	public const string HARD = "hard";

	// container ids
	public const string CONTAINER_PREFIX = "container_";
	public static string GetContainerStringId(ContainerType containerType)
	{
		// The enum is appended as its integer, so a ContainerType whose value is 3 gives
		// "container_3".
		return CONTAINER_PREFIX + (int)containerType;
	}
	// car ids
	public const string CAR_DRAWING_PREFIX = "car_drawing_";

	// parts ids
	public const string CAR_PART_PREFIX = "car_part_";
	
	public const string CAR_PART_ANTIROLL = CAR_PART_PREFIX + "antiroll";
	public const string CAR_PART_CRANKSHAFT = CAR_PART_PREFIX + "crankshaft";
	public const string CAR_PART_DAMPER = CAR_PART_PREFIX + "dampers";
	public const string CAR_PART_DIFFERENTIAL = CAR_PART_PREFIX + "differential";
	public const string CAR_PART_ECU = CAR_PART_PREFIX + "ecu";
	public const string CAR_PART_EXHAUST = CAR_PART_PREFIX + "exhaust";
	public const string CAR_PART_GEARBOX = CAR_PART_PREFIX + "gearbox";
	public const string CAR_PART_PISTONS = CAR_PART_PREFIX + "pistons";
	public const string CAR_PART_TURBO = CAR_PART_PREFIX + "turbo";
	public const string CAR_PART_WHEELS = CAR_PART_PREFIX + "wheels";
	public const string CAR_PART_CLUTCH = CAR_PART_PREFIX + "clutch";

	/// <summary>
	/// Each prefix ends with the separator so that a level can be appended, e.g. "car_part_turbo_"
	/// + 2 gives "car_part_turbo_2".
	/// </summary>
	public const string CAR_PART_ANTIROLL_PREFIX = CAR_PART_PREFIX + "antiroll" + SEPARATOR;
	public const string CAR_PART_CRANKSHAFT_PREFIX = CAR_PART_PREFIX + "crankshaft" + SEPARATOR;
	public const string CAR_PART_DAMPER_PREFIX = CAR_PART_PREFIX + "dampers" + SEPARATOR;
	public const string CAR_PART_DIFFERENTIAL_PREFIX = CAR_PART_PREFIX + "differential" + SEPARATOR;
	public const string CAR_PART_ECU_PREFIX = CAR_PART_PREFIX + "ecu" + SEPARATOR;
	public const string CAR_PART_EXHAUST_PREFIX = CAR_PART_PREFIX + "exhaust" + SEPARATOR;
	public const string CAR_PART_GEARBOX_PREFIX = CAR_PART_PREFIX + "gearbox" + SEPARATOR;
	public const string CAR_PART_PISTONS_PREFIX = CAR_PART_PREFIX + "pistons" + SEPARATOR;
	public const string CAR_PART_TURBO_PREFIX = CAR_PART_PREFIX + "turbo" + SEPARATOR;
	public const string CAR_PART_WHEELS_PREFIX = CAR_PART_PREFIX + "wheels" + SEPARATOR;
	public const string CAR_PART_CLUTCH_PREFIX = CAR_PART_PREFIX + "clutch" + SEPARATOR;

	/// <summary>
	/// The table holds ten prefixes and CAR_PART_WHEELS_PREFIX is not among them, so the random
	/// picker never returns a wheels id.
	/// </summary>
	private static readonly string[] s_carPartPrefixes = new string[]
	{
		CAR_PART_ANTIROLL_PREFIX,
		CAR_PART_CLUTCH_PREFIX,
		CAR_PART_CRANKSHAFT_PREFIX,
		CAR_PART_DAMPER_PREFIX,
		CAR_PART_DIFFERENTIAL_PREFIX,
		CAR_PART_ECU_PREFIX,
        CAR_PART_EXHAUST_PREFIX,
		CAR_PART_GEARBOX_PREFIX,
		CAR_PART_PISTONS_PREFIX,
		CAR_PART_TURBO_PREFIX,
	};

	public static string GetCarPartRandomStringId(int upgradeLevel)
	{
		// The int overload of Random.Range excludes its upper bound, so the index stays within
		// 0..9. The level is appended unchecked, so a level of -1 gives "car_part_ecu_-1".
		return s_carPartPrefixes[Random.Range(0, s_carPartPrefixes.Length)] + upgradeLevel;
	}

	public const string BOOSTER_NITRO_RECOVERY = "booster_nitro";
	public const string BOOSTER_NITRO_RECOVERY2 = "booster_nitro2";
	public const string BOOSTER_RPM = "booster_rpm";
	public const string BOOSTER_MORE_TIME = "booster_time";
	public const string BOOSTER_ANTI_KNOCKOUT = "booster_knockout_anti";
	public const string BOOSTER_CLEAN_RIDE_TOUCH = "booster_cleanride_touch";
	public const string BOOSTER_INCREASED_DAMAGE = "booster_increased_damage";
	public const string BOOSTER_SLOWDOWN = "booster_slowdown";
	/// <summary>
	/// The array lists seven ids and BOOSTER_SLOWDOWN is not among them, so
	/// GetBoosterRandomStringId never returns it.
	/// </summary>
	public static readonly string[] s_boosters = new string[]
	{
		BOOSTER_NITRO_RECOVERY,
        BOOSTER_NITRO_RECOVERY2,
		BOOSTER_RPM,
		BOOSTER_MORE_TIME,
		BOOSTER_ANTI_KNOCKOUT,
		BOOSTER_CLEAN_RIDE_TOUCH,
		BOOSTER_INCREASED_DAMAGE
	};

	public static string GetBoosterRandomStringId()
	{
		// The upper bound is exclusive, so every one of the seven entries can be picked with equal
		// chance.
		return s_boosters[Random.Range(0, s_boosters.Length)];
	}
}
