/*
 * Fills an items viewer with reward items. Story and chapter rewards are generated here from their
 * reward data. Level-up and rank-up items arrive already generated and are linked together with
 * the owner.
 */
using System.Collections.Generic;
using DB.Meta;
using DB.Meta.SmallSerializables;
using UnityEngine;

public class RewardPanel : MonoBehaviour
{
    public ItemsViewer itemsViewer;

    public void Release()
    {
        itemsViewer.Clear();
    }

    public void LinkGameStoryReward(GameStoryReward reward)
    {
        itemsViewer.Fill(InventoryUtils.GenerateItems(reward.reward, true));
    }

    public void LinkChapterReward(ChapterRewardMeta reward, PlayerCarMetaGrom carReward)
    {
        itemsViewer.Fill(InventoryUtils.GenerateItems(reward.reward, true));
    }

    public void LinkLevelUpReward(ContextOwner owner, int level, DropReward dropReward, List<InventoryItem> generatedItems)
    {
        itemsViewer.Link(owner, generatedItems);
    }

    public void LinkRankUpReward(ContextOwner owner, DropReward dropReward, List<InventoryItem> generatedItems)
    {
        itemsViewer.Link(owner, generatedItems);
    }
}
