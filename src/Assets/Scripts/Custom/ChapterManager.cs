/*
 * Keeps the last closed chapter id per campaign in ChapterSaveData and works out from it where the
 * main campaign stands. Closing a chapter grants its RewardManager reward once, then saves.
 */
using System;
using DB;
using DB.Meta;
using DI;
using SaveData;
using UnityEngine;

namespace Custom
{
    public class ChapterManager
    {
        private ChapterSaveData save
        {
            // Fetched from the injected SaveDataProxy on every access.
            get { return DependencyInjector.Resolve<SaveDataProxy>().Get<ChapterSaveData>(); }
        }

        // the main campaign's chapter the player plays now
        public int GetLastUnlockedChapterId()
        {
            int campaignId = CampaignsIds.MAIN_CAMPAIGN_ID;
            int lastClosed;
            if (!save.lastClosedChapterIds.TryGetValue(campaignId, out lastClosed))
            {
                return campaignId + 1;
            }
            // Capped at the campaign's last chapter: with 12 closed and 12 the last, it returns
            // 12, not 13.
            return Math.Min(lastClosed + 1, GetLastChapterId(campaignId));
        }

        public int GetLastChapterId(int campaignId)
        {
            // Stays -1 when no chain maps to the campaign, and the Math.Min in
            // GetLastUnlockedChapterId then gives -1.
            int lastChapterId = -1;
            foreach (var chain in DependencyInjector.Resolve<BaseModel>().QueryAll<RaceChainMetaGrom>())
            {
                if (CampaignsIds.ChapterIdToCampaignId(chain.id) == campaignId)
                {
                    lastChapterId = Math.Max(lastChapterId, chain.id);
                }
            }
            return lastChapterId;
        }

        public void ClaimRewardForChapterAndClose(int campaignId, int chapterId)
        {
            var chapters = save;
            int lastClosed;
            // Any chapter at or below the stored one counts as closed, so its reward is not
            // granted a second time.
            if (chapters.lastClosedChapterIds.TryGetValue(campaignId, out lastClosed) && chapterId <= lastClosed)
            {
                Debug.Log("[ChapterManager] chapter " + chapterId + " is already closed");
                return;
            }
            var reward = RewardManager.GetChapterReward(chapterId);
            Inventory.instance.AddItems(InventoryUtils.GenerateItems(reward.reward, false));
            chapters.lastClosedChapterIds[campaignId] = chapterId;
            chapters.Save();
            Debug.Log("[ChapterManager] chapter " + chapterId + " closed, its reward claimed");
        }
    }
}
