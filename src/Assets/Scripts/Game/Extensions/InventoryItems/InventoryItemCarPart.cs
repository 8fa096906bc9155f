/*
 * Holds a car part stack with the upgrade type, level and random flag parsed from its id;
 * activating it only shows an informational dialog.
 */
using DB.Enums;
using DB.Meta;
using UnityEngine;

public class InventoryItemCarPart : InventoryItem 
{
    public UpgradeName upgradeType;
    public int upgradeLevel;
    public bool isRandom;

    public InventoryItemCarPart()
    {
        type = InventoryItemType.CarPart;
    }

    public InventoryItemCarPart(string stringId, int count)
    {
        type = InventoryItemType.CarPart;
        this.count = count;
        this.stringId = stringId;
        upgradeType = InventoryUtils.GetCarUpgradeType(stringId);
        upgradeLevel = InventoryUtils.ExtractCarPartLevel(stringId);
        isRandom = InventoryUtils.IsCartPartRandomId(stringId);
    }

    public override Sprite GetIcon()
    {
        // Drops the last two characters of the id before the icon lookup, so a seven-character id
        // looks up its first five; an id shorter than two characters makes Substring throw.
        var id = stringId.Substring(0, stringId.Length - 2);
        return InventoryItemIcons.GetSprite(id);
    }

    public override void Activate(ContextOwner owner) 
    {
        UIModalWindowContext.Show(owner, "#ui_car_parts_farm_title", "#ui_car_parts_farm_message", "#ui_ok", null);
    }

    public void GenerateIfRandom()
    {
        if (isRandom)
        {
            isRandom = false;
            // Only the upgrade type is re-read from the new id, while upgradeLevel keeps its
            // value.
            stringId = InventoryUtils.GenerateRandomIfNeed(stringId);
            upgradeType = InventoryUtils.GetCarUpgradeType(stringId);
        }
    }
}
