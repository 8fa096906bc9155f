/*
 * Holds a booster stack with the booster type parsed from its id and a flag for a random booster
 * id, which GenerateIfRandom later resolves to a concrete id.
 */
using DB.Enums;
using UnityEngine;

public class InventoryItemBooster : InventoryItem
{
    public BoosterType boosterType;
    public bool isRandom;
    public InventoryItemBooster()
    {
        type = InventoryItemType.Booster;
    }

    public InventoryItemBooster(string stringId, int count)
    {
        type = InventoryItemType.Booster;
        this.count = count;
        this.stringId = stringId;
        boosterType = InventoryUtils.GetBoosterType(stringId);
        isRandom = InventoryUtils.IsBoosterRandomId(stringId);
    }

    public override void Activate(ContextOwner owner)
    {
        UIModalWindowContext.Show(owner, "#ui_boosters_activate_title", "#ui_boosters_activate_message", "#ui_ok", null);
    }

    public void GenerateIfRandom()
    {
        if (isRandom)
        {
            // The flag is cleared first, so later calls keep the id chosen the first time.
            isRandom = false;
            stringId = InventoryUtils.GenerateRandomIfNeed(stringId);
            boosterType = InventoryUtils.GetBoosterType(stringId);
        }
    }
}
