/// <summary>
/// Converts the player's level 1 and level 2 car parts into cash, or otherwise their owned car
/// drawings, and reports the payout in a localized modal that appears only on the world map.
/// Callers use the static IsNeedAutoSell check to decide whether to queue the event. StartShow
/// repeats the parts test against Inventory.instance and handles parts first, so when both parts
/// and drawings exist, the drawings are left untouched in that show. The event produces no save
/// block, and restoring it reports false.
/// </summary>
public class GameEvent_AutoSellCarParts : GameNotifyEvent
{
    /// <summary>
    /// Cash for each converted level 1 part. StartShow also multiplies it by the returned count to
    /// get the total shown in the message.
    /// </summary>
    private const int m_partLevel1Cashback = 200;
    private const int m_partLevel2Cashback = 500;

    public GameEvent_AutoSellCarParts()
    {
        InnerInit();
    }

    public static bool IsNeedAutoSell(Inventory inventory)
    {
        return IsNeedAutoSellCarParts(inventory) || inventory.IsHaveOwnedCarDrawings();
    }

    private static bool IsNeedAutoSellCarParts(Inventory inventory)
    {
        if (inventory.IsHavePartsWithLevel(1) || inventory.IsHavePartsWithLevel(2))
        {
            return true;
        }
        return false;
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        return (curState == GameNotifyEvent.State.WorldMap);
    }

    public override int GetPriority()
    {
        return 4700;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        return null;
    }

    public override bool RestoreFromData(SaveData.GameEventSaveData dataBlock)
    {
        return false;
    }

    public override bool StartShow()
    {
        if (IsNeedAutoSellCarParts(Inventory.instance))
        {
            int level1Count = CarDrawingsAndPartsUtils.ConvertAllPartsToCash(1, m_partLevel1Cashback);
            int level2Count = CarDrawingsAndPartsUtils.ConvertAllPartsToCash(2, m_partLevel2Cashback);
            // The total is rebuilt from the returned counts and the two constants. For example, 3
            // level 1 parts and 2 level 2 parts give 3*200 + 2*500 = 1600.
            int cash = level1Count * m_partLevel1Cashback + level2Count * m_partLevel2Cashback;
            string message = string.Format(UIUtils.ConvertTagsToTextIcons(LocDB.Get("#ui_upgrades_auto_sale_12_levels")), level1Count, level2Count, cash);
            var modalWindow = UIModalWindowContext.ShowLocalized(CurrentContextOwner(), LocDB.Get("#ui_warning"), message, LocDB.Get("#ui_ok"), null, null, null);
            SetDoneShowTargetGameObject(modalWindow.gameObject);
            return true;
        }
        else if (Inventory.instance.IsHaveOwnedCarDrawings())
        {
            // The per-drawing amount is read once, so the same value drives the conversion and the
            // total in the message. For example, 4 drawings at 250 each report 1000.
            int itemsCompensationCost = CarDrawingsAndPartsUtils.GetOwnedCarDrawingCompensation();
            int drawingsCount = CarDrawingsAndPartsUtils.ConvertAllOwnedDrawingsToCash(itemsCompensationCost);
            string message = string.Format(UIUtils.ConvertTagsToTextIcons(LocDB.Get("#ui_upgrades_auto_sale_owned_drawings")),
                                                        drawingsCount,
                                                        drawingsCount * itemsCompensationCost);

            var modalWindow = UIModalWindowContext.ShowLocalized(CurrentContextOwner(), LocDB.Get("#ui_warning"), message, LocDB.Get("#ui_ok"), null, null, null);
            SetDoneShowTargetGameObject(modalWindow.gameObject);
            return true;
        }

        // Reached when no level 1 or 2 parts and no owned drawings remain, so no window is opened.
        return false;
    }
}
