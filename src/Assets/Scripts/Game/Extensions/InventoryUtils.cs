/*
 * Static helpers that turn string ids into inventory items and back. FindItem looks item metadata
 * up in the BaseModel and caches hits, and Create uses it, falling back to container metadata, to
 * pick the InventoryItem subclass. Other helpers map car-part and booster enums to and from id
 * strings, expand drop rewards into item lists, spend inventory fuel through FuelService, and
 * decide whether an item passes an inventory filter.
 */
using System.Collections.Generic;
using UnityEngine;
using DI;
using DB;
using DB.Enums;
using DB.Meta;
using DB.Meta.SmallSerializables;
using UI;

public static class InventoryUtils
{
    /// <summary>
    /// Eight colors indexed by item level minus one; see GetItemLevelColor for the clamping.
    /// </summary>
    private static readonly Color[] s_itemLevelColors =
    {
        new Color(0.627451f, 0.627451f, 0.627451f),
        new Color(0.6039216f, 1f, 0.2313726f),
        new Color(0.003921569f, 0.7215686f, 1f),
        new Color(0.4980392f, 0.2196078f, 0.9921569f),
        new Color(0.9882353f, 0.07843138f, 0f),
        new Color(1,0.7843137f,0.1686275f),
        new Color(0.4980392f, 0.2196078f, 0.9921569f),
        new Color(0.9882353f, 0.07843138f, 0f)
    };

    /// <summary>
    /// Cache of metadata found by FindItem, keyed by string id; only successful lookups are stored,
    /// and nothing removes entries.
    /// </summary>
    private static readonly Dictionary<string, InventoryMetaGrom> s_itemMetaGroms = new Dictionary<string, InventoryMetaGrom>();

    public static Color GetItemLevelColor(int level)
    {
        // Levels outside 1..8 are clamped: level 0 or below uses the first color, level 3 uses
        // index 2, level 12 uses the last.
        var levelIndex = Mathf.Clamp(level - 1, 0, s_itemLevelColors.Length - 1);
        return s_itemLevelColors[levelIndex];
    }

    public static InventoryItemType GetItemType(string stringId)
    {
        var item = FindItem(stringId);
        // Ids with no metadata report InventoryItemType.None.
        return item != null ? item.type : InventoryItemType.None;
    }

    public static InventoryMetaGrom FindItem(string stringId)
    {
        // Ids rejected by IsNullOrEmtpy return null without querying the model.
        if (stringId.IsNullOrEmtpy())
            return null;

        if (s_itemMetaGroms.ContainsKey(stringId))
            return s_itemMetaGroms[stringId];

        // On a cache miss every InventoryMetaGrom is queried and scanned in order; the first with
        // an equal stringId is cached and returned. A miss is not cached, so each lookup of an
        // unknown id repeats the full scan.
        var baseModel = DependencyInjector.Resolve<BaseModel>();
        var items = baseModel.QueryAll<InventoryMetaGrom>();

        foreach (var item in items)
        {
            if (item.stringId == stringId)
            {
                s_itemMetaGroms[stringId] = item;
                return item;
            }
        }

        return null;
    }

    public static bool IsCartPartRandomId(string stringId)
    {
        // True only when the id begins with "car_part_#", the form of a car part whose concrete id
        // is chosen later.
        return stringId.IndexOf("car_part_#") == 0;
    }

    public static int ExtractCarPartLevel(string stringId)
    {
        // The level is the text after the last underscore: "car_part_#_3" gives 3. With no
        // underscore, or when that text is not an integer as in "car_part_#", the level defaults
        // to 1.
        var separatorIndex = stringId.LastIndexOf('_');
        if (separatorIndex != -1)
        {
            ++separatorIndex;
            if (int.TryParse(stringId.Substring(separatorIndex, stringId.Length - separatorIndex), out var result))
                return result;
        }
        return 1;
    }

    public static string GenerateRandomCarPartId(string stringId)
    {
        if(IsCartPartRandomId(stringId))
        {
            // A random car-part id is replaced by what InventoryIDs produces for its level; any
            // other id passes through unchanged.
            return InventoryIDs.GetCarPartRandomStringId(ExtractCarPartLevel(stringId));
        }
        return stringId;
    }

    public static bool IsBoosterRandomId(string stringId)
    {
        return stringId.IndexOf("booster_#") == 0;
    }

    public static string GenerateRandomBoosterId(string stringId)
    {
        // Ids starting with "booster_#" are replaced by an id from
        // InventoryIDs.GetBoosterRandomStringId; other ids come back as given.
        return IsBoosterRandomId(stringId) ? InventoryIDs.GetBoosterRandomStringId() : stringId;
    }

    public static string GenerateRandomIfNeed(string id)
    {
        // Car-part resolution runs first, then booster resolution on its output; an id of neither
        // form is returned unchanged.
        id = GenerateRandomCarPartId(id);
        id = GenerateRandomBoosterId(id);
        return id;
    }

    public static InventoryItem Create(string stringId, int count)
    {
        // Type resolution order: inventory metadata first, then container metadata; an id found in
        // neither keeps None and becomes a plain InventoryItem.
        var itemType = InventoryItemType.None;
        var meta = FindItem(stringId);
        if (meta != null)
        {
            itemType = meta.type;
        }
        else
        {
            var container = ContainerUtils.FindContainerMetaGrom(stringId);
            if(container != null)
            {
                itemType = InventoryItemType.Container;
            }
        }
        return Create(itemType, stringId, count);
    }

    public static InventoryItem Create(InventoryItemType inventoryItemType, string stringId, int count)
    {
        // Each listed type gets its own subclass; None and any other type fall through to the base
        // InventoryItem.
        switch (inventoryItemType)
        {
            case InventoryItemType.CarDrawing: return new InventoryItemCarDrawing(stringId, count);
            case InventoryItemType.CarPart: return new InventoryItemCarPart(stringId, count);
            case InventoryItemType.Fuel: return new InventoryItemFuel(stringId, count);
            case InventoryItemType.Booster: return new InventoryItemBooster(stringId, count);
            case InventoryItemType.Container: return new InventoryItemContainer(stringId, count);
        }
        return new InventoryItem(stringId, count);
    }

    public static InventoryItemContainer CreateContainer(ContainerMetaGrom containerMetaGrom)
    {
        // Null metadata gives null rather than an item.
        return containerMetaGrom != null ? CreateContainer(containerMetaGrom.stringId) : null;
    }

    public static InventoryItemContainer CreateContainer(string containerStringId)
    {
        // Count 1, with the container type looked up from the id by the InventoryItemContainer
        // constructor.
        return new InventoryItemContainer(containerStringId, 1);
    }

    public static InventoryItemContainer CreateContainer(string containerStringId, ContainerType type)
    {
        // Count 1 with the given type, skipping the lookup from the id.
        return new InventoryItemContainer(containerStringId, type, 1);
    }

    public static int GetCarId(string stringId)
    {
        int carId;
        // "car_drawing_12" gives 12. An id lacking the prefix, or whose text after removing every
        // "car_drawing_" is not an integer, gives -1.
        return !stringId.IsNullOrEmtpy() && stringId.Contains("car_drawing_") && int.TryParse(stringId.Replace("car_drawing_", string.Empty), out carId) ? carId : -1;
    }

    public static bool ItemPredicate<T>(this InventoryItem item, System.Predicate<T> predicate) where T : InventoryItem
    {
        // An item that is not a T yields false without invoking the predicate.
        var it = item as T;
        if (it != null && predicate.Invoke(it))
        {
            return true;
        }
        return false;
    } 

    public static UpgradeName GetCarUpgradeType(string stringId)
    {
        // Tested with Contains in the order below, so the first matching category wins:
        // "car_part_turbo_3" gives Turbo. Ids matching none, or rejected by IsNullOrEmtpy, give
        // None.
        if (!stringId.IsNullOrEmtpy())
        {
            if (stringId.Contains("car_part_antiroll"))
                return UpgradeName.AntiRoll;

            if (stringId.Contains("car_part_crankshaft"))
                return UpgradeName.Crankshaft;

            if (stringId.Contains("car_part_dampers"))
                return UpgradeName.Dampers;

            if (stringId.Contains("car_part_differential"))
                return UpgradeName.Differential;

            if (stringId.Contains("car_part_ecu"))
                return UpgradeName.Ecu;

            if (stringId.Contains("car_part_exhaust"))
                return UpgradeName.Exhaust;

            if (stringId.Contains("car_part_gearbox"))
                return UpgradeName.Gearbox;

            if (stringId.Contains("car_part_pistons"))
                return UpgradeName.PistonBlock;

            if (stringId.Contains("car_part_turbo"))
                return UpgradeName.Turbo;

            if (stringId.Contains("car_part_wheels"))
                return UpgradeName.Wheels;

            if (stringId.Contains("car_part_clutch"))
                return UpgradeName.Clutch;
        }

        return UpgradeName.None;
    }

    public static string GetCarPartIconName(UpgradeName upgradeType)
    {
        return GetCarPartCategoryName(upgradeType);
    }

    public static string GetCarPartStrinId(UpgradeName upgradeType, int upgradeLevel)
    {
        // Prefix plus level: Turbo with level 3 gives "car_part_turbo_3". For a type with no
        // category the prefix is just "_".
        return GetCarPartPrefix(upgradeType) + upgradeLevel;
    }

    public static string GetCarPartCategoryName(UpgradeName upgradeType)
    {
        // These names are the substrings GetCarUpgradeType searches for, so the two map back and
        // forth; types not listed give an empty string.
        switch (upgradeType)
        {
            case UpgradeName.AntiRoll       : return "car_part_antiroll";
            case UpgradeName.Crankshaft     : return "car_part_crankshaft";
            case UpgradeName.Dampers        : return "car_part_dampers";
            case UpgradeName.Differential   : return "car_part_differential";
            case UpgradeName.Ecu            : return "car_part_ecu";
            case UpgradeName.Exhaust        : return "car_part_exhaust";
            case UpgradeName.Gearbox        : return "car_part_gearbox";
            case UpgradeName.PistonBlock    : return "car_part_pistons";
            case UpgradeName.Turbo          : return "car_part_turbo";
            case UpgradeName.Wheels         : return "car_part_wheels";
            case UpgradeName.Clutch         : return "car_part_clutch";
        }
        return string.Empty;
    }

    public static string GetCarPartPrefix(UpgradeName upgradeType)
    {
        return GetCarPartCategoryName(upgradeType) + "_";
    }

    public static string GetBoosterStringId(BoosterType boosterType)
    {
        // Inverse of GetBoosterType; types not listed give an empty string.
        switch (boosterType)
        {
            case BoosterType.AntiKnockout       : return "booster_knockout_anti";
            case BoosterType.CleanRideTouch     : return "booster_cleanride_touch";
            case BoosterType.MoreTime           : return "booster_time";
            case BoosterType.NitroRecovery      : return "booster_nitro";
            case BoosterType.NitroRecovery2     : return "booster_nitro2";
            case BoosterType.RPM                : return "booster_rpm";
            case BoosterType.IncreasedDamageToRivals : return "booster_increased_damage";
            case BoosterType.SlowDownRivals     : return "booster_slowdown";
        }
        return string.Empty;
    }

    public static BoosterType GetBoosterType(string stringId)
    {
        // Unlike the car-part lookup, booster ids must match exactly; any other value, including
        // one with a suffix, gives None.
        if (!stringId.IsNullOrEmtpy())
        {
            if(stringId == "booster_knockout_anti")
            {
                return BoosterType.AntiKnockout;
            }
            if (stringId == "booster_cleanride_touch")
            {
                return BoosterType.CleanRideTouch;
            }
            if (stringId == "booster_time")
            {
                return BoosterType.MoreTime;
            }
            if (stringId == "booster_nitro")
            {
                return BoosterType.NitroRecovery;
            }
            if (stringId == "booster_nitro2")
            {
                return BoosterType.NitroRecovery2;
            }
            if (stringId == "booster_rpm")
            {
                return BoosterType.RPM;
            }
            if (stringId == "booster_increased_damage")
            {
                return BoosterType.IncreasedDamageToRivals;
            }
            if (stringId == "booster_slowdown")
            {
                return BoosterType.SlowDownRivals;
            }
        }

        return BoosterType.None;
    }

    public static List<InventoryItem> GenerateItems(DropReward dropReward, bool isPreview)
    {
        // Gold becomes an item with id "hard" and coins one with id "soft", each only when the
        // amount is positive, typed through Create. A null reward gives an empty list, never null.
        var items = new List<InventoryItem>();
        if(dropReward != null)
        {
            if(dropReward.dropGold.amount > 0)
            {
                items.Add(Create("hard", dropReward.dropGold.amount));
            }
            if(dropReward.dropCoins.amount > 0)
            {
                items.Add(Create("soft", dropReward.dropCoins.amount));
            }
            // The drop-items overload may return null, hence the check before adding.
            var derivedItems = GenerateItems(dropReward.dropItems, isPreview);
            if (!derivedItems.IsNullOrEmtpy())
            {
                items.AddRange(derivedItems);
            }
        }
        return items;
    }
    public static List<InventoryItem> GenerateItems(DropItems dropItems, bool isPreview)
    {
        // Returns null, not an empty list, when there is nothing to drop; callers must handle
        // that.
        if (dropItems == null || dropItems.isEmpty)
            return null;
        var items = new List<InventoryItem>();

        if (!string.IsNullOrEmpty(dropItems.containerId))
        {
            // The container, if any, goes first, then the car part, then the plain items in their
            // listed order.
            var container = CreateContainer(dropItems.containerId);
            items.Add(container);
        }

        if(!dropItems.carPart.isEmpty)
        {
            // Create with CarPart returns an InventoryItemCarPart, so the cast holds.
            var carPart = Create(InventoryItemType.CarPart, dropItems.carPart.carPartId, dropItems.carPart.count) as InventoryItemCarPart;
            // In preview the car part keeps its random id so the reward can be shown unresolved;
            // otherwise GenerateIfRandom is called on it.
            if (!isPreview)
                carPart.GenerateIfRandom();
            items.Add(carPart);
        }
        if (!dropItems.items.IsNullOrEmtpy())
        {
            foreach(var dropItem in dropItems.items)
            {
                // Null or empty entries are skipped; the rest are typed through the metadata
                // lookup in Create.
                if(dropItem != null && !dropItem.isEmpty)
                {
                    var item = Create(dropItem.stringId, dropItem.count);
                    items.Add(item);
                }
            }
        }
        return items;
    }

    public static List<InventoryItem> ExtractInventoryItems(List<DropReward> dropRewards)
    {
        var items = new List<InventoryItem>();
        // Only the dropItems part of each reward is used, so gold and coins are left out, and
        // random car parts are resolved because preview is false.
        foreach(var dropReward in dropRewards)
        {
            if(dropReward != null && dropReward.dropItems != null && !dropReward.dropItems.isEmpty)
            {
                var generatedItems = GenerateItems(dropReward.dropItems, false);
                if(generatedItems != null && generatedItems.Count > 0)
                {
                    items.AddRange(generatedItems);
                }
            }
        }

        return items;
    }

    public static List<InventoryItem> GenerateFallbackItems()
    {
        // A one-element list holding InventoryItem.Fallback.
        return new List<InventoryItem>() { InventoryItem.Fallback };
    }

    public static int GetPrice(string stringId)
    {
        var invGrom = FindItem(stringId);
        // -1 signals an id with no metadata.
        return invGrom != null ? invGrom.costValue : -1;
    }

    public static bool TryRestoreFuelFromInventory(ContextOwner owner, bool showDialogIsFull = true)
    {
        // Returns true only when a unit of fuel was spent from the inventory and added through
        // FuelService. A missing service, full fuel or a failed Spend all give false; only the
        // full case can show a dialog.
        var fuelService = DependencyInjector.Resolve<FuelService>();
        if (fuelService == null)
        {
            return false;
        }

        if (fuelService.isFuelFull)
        {
            if (showDialogIsFull)
            {
                UIModalWindowContext.Show(owner, "#ui_fuel_full_caption", "#ui_fuel_full_description", "#ui_ok", null);
            }
        }
        else if (Inventory.instance.Spend("fuel", 1))
        {
            // Spend must succeed before fuel is added, so an empty inventory never adds fuel.
            fuelService.ChangeFuel(1, false);
            return true;
        }

        return false;
    }

    public static bool TryRestoreFuelFromInventoryWithSpendDialog(ContextOwner owner, System.Action spendCancelCallback = null, bool showDialogIsFull = true)
    {
        var fuelService = DependencyInjector.Resolve<FuelService>();
        if (fuelService == null)
            return false;

        if (fuelService.isFuelFull)
        {
            if (showDialogIsFull)
            {
                UIModalWindowContext.Show(owner, "#ui_fuel_full_caption", "#ui_fuel_full_description", "#ui_ok", null);
            }
        }
        else
        {
            var inventory = Inventory.instance;
            var item = inventory.GetItem("fuel");
            // A missing fuel item counts as zero.
            var count = item != null ? item.count : 0;

            // With fuel in the inventory a confirm dialog is shown and the method returns true at
            // once, so true means the dialog was shown, not that fuel was spent. Spending happens
            // only in the confirm callback, which calls Spend again, so fuel is added only if the
            // item is still there then.
            if (count > 0)
            {
                UIModalWindowContext.Show(owner, "#ui_fuel_spend_caption", "#ui_fuel_spend_description", "#ui_ok", "#ui_cancel", () =>
                {
                    if (inventory.Spend("fuel", 1))
                    {
                        fuelService.ChangeFuel(1, false);
                    }
                },
				spendCancelCallback);
                return true;
            }
        }

        return false;
    }

    public static bool IsFiltered(InventoryItem item, InventoryFilterType filterType)
    {
        if (item == null)
            return false;

        // All accepts every non-null item before any type check.
        if (filterType == InventoryFilterType.All)
            return true;

        // Car parts are compared by upgrade level against the filter's integer value, so for a car
        // part the filter values act as levels and it never reaches the type cases below.
        if (item is InventoryItemCarPart carPart)
            return carPart.upgradeLevel == (int)filterType;

        switch (filterType)
        {
            case InventoryFilterType.CarDrawings:
                return item.type == InventoryItemType.CarDrawing;
            case InventoryFilterType.Boosters:
                return item.type == InventoryItemType.Booster;
            case InventoryFilterType.Fuel:
                return item.type == InventoryItemType.Fuel;
        }

        // Filters other than those listed reject every item that is not a car part.
        return false;
    }
}
