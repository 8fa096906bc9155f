/*
 * Queues a request to open the campaign race-chain window from the map screen, optionally marking
 * a stage that was just completed. Init stores the stage and campaign ids, with -1 for the stage
 * meaning none was completed, and drops any context held from an earlier show. StartShow asks the
 * UIMapContext to open the chain and keeps the returned context. IsShowDone polls that context
 * until the window is hidden or stops animating. Stage and campaign ids round-trip through the two
 * integer save fields.
 */
using System.Collections.Generic;
using UI.Context;
using UnityEngine;

public class GameEvent_ShowRaceChainWindow : GameNotifyEvent
{
    private BaseChainContext m_raceChainContext;
    private int m_campaignId = -1;
    private int m_completedStageId = -1;

    public GameEvent_ShowRaceChainWindow()
    {
    }

    public bool IsStageCompleted()
    {
        return (m_completedStageId >= 0);
    }

    public void Init(int completedStageId = -1, int campaignId = CampaignsIds.MAIN_CAMPAIGN_ID)
    {
        InnerInit();
        m_raceChainContext = null;
        m_campaignId = campaignId;
        m_completedStageId = completedStageId;
    }

    public override bool IsNeedAddToQueue(System.Collections.ObjectModel.ReadOnlyCollection<GameNotifyEvent> currentQueue, out List<GameNotifyEvent> listToRemove)
    {
        return NeedOnlyMe<GameEvent_ShowRaceChainWindow>(currentQueue, out listToRemove);
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        var saveData = base.GetSaveData();
        saveData.intData1 = m_completedStageId;
        saveData.intData2 = m_campaignId;
        return saveData;
    }

    public override bool RestoreFromData(SaveData.GameEventSaveData dataBlock)
    {
        if (base.RestoreFromData(dataBlock))
        {
            // Init runs only after the base restore succeeds; a failed base restore leaves the
            // fields as they were.
            Init(dataBlock.intData1, dataBlock.intData2);
            return true;
        }
        return false;
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        return (curState == GameNotifyEvent.State.WorldMap) || topContext is UICampaignMapContext;
    }

    public override int GetPriority()
    {
        return 10000;
    }

    public override bool StartShow()
    {
        var owner = CurrentContextOwner();
        if (owner != null)
        {
            var topContext = owner.GetTopContextItem(false);
            // IsCanShowNow accepts a campaign map on top, but the window is not opened over it and
            // the show reports failure.
            if (topContext is UICampaignMapContext)
            {
                return false;
            }

            UIMapContext mapContext = owner.Get<UIMapContext>();
            if (mapContext != null)
            {
                m_raceChainContext = mapContext.OpenCampaignRaceChain(m_completedStageId, m_campaignId, false);
                return (m_raceChainContext != null);
            }
        }
        return false;
    }

    public override bool IsShowDone()
    {
        // With no window opened there is nothing to wait for, so the show counts as done.
        if (m_raceChainContext == null)
        {
            return true;
        }
        return (!m_raceChainContext.gameObject.activeInHierarchy) || (!m_raceChainContext.IsAnimating());
    }

    public override string ToString()
    {
        return string.Format("[GameEvent_ShowRaceChainWindow] completed stageId: {0} campaign: {1}", m_completedStageId, m_campaignId);
    }
}
