/*
 * Grants a compensation reward for completed free-race checkpoints and reports the gold, coins,
 * experience and item count in a localized modal shown on the world map. IsNeedCompensate gates
 * queuing: the passed version must equal FROM_VER and FreeRaceManager must report completed
 * checkpoints. StartShow checks the checkpoints again and fetches the compensation rewards. It
 * adds their summed currency through RewardManager and their extracted items to
 * Inventory.instance, then opens the modal.
 */
using DB.Meta.SmallSerializables;
using DI;
using UnityEngine;

public class GameEvent_CompenasateFreeRaces : GameNotifyEvent
{
    private const int FROM_VER = 1057001;
    
    public GameEvent_CompenasateFreeRaces()
    {
        InnerInit();
    }

    public static bool IsNeedCompensate(int fromVersion)
    {
        // This is an exact match, so every other version returns false before FreeRaceManager is
        // consulted.
        if (fromVersion != FROM_VER)
        {
            return false;
        }
        var freeRaceManager = DependencyInjector.Resolve<FreeRaceManager>();

        if (freeRaceManager.IsHaveCompletedChekpoints())
        {
            Debug.Log("Need compensation for free races...");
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
        return 4710;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        return base.GetSaveData();
    }

    public override bool RestoreFromData(SaveData.GameEventSaveData dataBlock)
    {
        return base.RestoreFromData(dataBlock);
    }

    public override bool StartShow()
    {
        var freeRaceManager = DependencyInjector.Resolve<FreeRaceManager>();

        if (!freeRaceManager.IsHaveCompletedChekpoints())
        {
            return false;
        }

        var rewards = freeRaceManager.GetCompensation1571Rewards();
        // A null or empty reward list opens nothing and returns false, even when checkpoints are
        // completed.
        if (rewards != null && (rewards.Count > 0))
        {
            var rewardSummary = FreeRaceManager.GetSummOfDropReward(rewards);
            var items = InventoryUtils.ExtractInventoryItems(rewards);
            int itemsCount = 0;
            // Counts units, not entries. Two items with counts 3 and 1 report 4 in the message.
            items.ForEach((item) => { itemsCount += item.count; });

            RewardManager.AddReward(rewardSummary);
            Inventory.instance.AddItems(items);
            string message = string.Format(UIUtils.ConvertTagsToTextIcons(LocDB.Get("#ui_update_free_race1571_compensate")),
                rewardSummary.actualGold, rewardSummary.actualCoins, rewardSummary.actualExperience, itemsCount);

            var modalWindow = UIModalWindowContext.ShowLocalized(CurrentContextOwner(), LocDB.Get("#ui_warning"), message, LocDB.Get("#ui_ok"), null, null, null);
            SetDoneShowTargetGameObject(modalWindow.gameObject);
            return true;
        }
        return false;
    }
}
