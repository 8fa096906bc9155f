/*
 * Grants the reward for a reached player level or rank: both entry points pass a DropReward to
 * Grant, which turns it into inventory items, adds them to the Inventory and returns the reward.
 */
using System.Collections.Generic;
using DB;
using DB.Meta;
using DB.Meta.SmallSerializables;
using DI;
using UnityEngine;

namespace Command
{
    public static class PlayerUpRewardCommand
    {
        public static DropReward GrantLevelReward(int level, out List<InventoryItem> items)
        {
            var levelReward = DependencyInjector.Resolve<BaseModel>().GetById<LevelRewardMetaGrom>(level);
            return Grant(levelReward != null ? levelReward.reward : null, out items);
        }

        public static DropReward GrantRankReward(RankSurvivalMetaGrom rankMeta, out List<InventoryItem> items)
        {
            return Grant(rankMeta.reward, out items);
        }

        // gold and coins come as cash items, which the inventory hands to MoneyManager
        private static DropReward Grant(DropReward reward, out List<InventoryItem> items)
        {
            items = InventoryUtils.GenerateItems(reward, false);
            // With a null reward, as when no record exists for the level, items are still
            // generated and handed back through items, but none are added and null is returned.
            if (reward != null)
            {
                Inventory.instance.AddItems(items);
                Debug.Log("[Reward] granted " + items.Count + " items");
            }
            return reward;
        }
    }
}
