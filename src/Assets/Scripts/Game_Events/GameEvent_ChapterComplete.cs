/*
 * Queues a chapter-completion notification that opens a reward window once the world map or the
 * campaign map is showing. Init stores the chapter, the stage and an urgency flag that picks
 * priority 0 instead of 4000. The save block carries only the chapter and stage ids, so a restored
 * event always comes back at priority 4000. StartShow pushes the reward window, makes it the
 * target of the done check, and then claims the chapter reward.
 */
using Custom;
using DB.Meta;
using DI;

public class GameEvent_ChapterComplete : GameNotifyEvent
{
    private int m_stageId;
    private int m_chapterId;

    private bool m_highestPriority;

    public GameEvent_ChapterComplete()
    {
    }

    public int chapterId
    {
        get { return m_chapterId; }
    }

    public void Init(int chapterId, int stageId, bool highestPriority)
    {
        m_highestPriority = false;
        m_stageId = stageId;
        m_chapterId = chapterId;
        m_highestPriority = highestPriority;
        InnerInit();
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        return (curState == GameNotifyEvent.State.WorldMap || topContext is UICampaignMapContext);
    }

    public override int GetPriority()
    {
        return m_highestPriority ? 0 : 4000;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        var saveData = base.GetSaveData();
        saveData.intData1 = m_chapterId;
        saveData.intData2 = m_stageId;
        return saveData;
    }

    public override bool RestoreFromData(SaveData.GameEventSaveData dataBlock)
    {
        // Init runs before the base restore, so the ids are set even when the base call returns
        // false.
        Init(dataBlock.intData1, dataBlock.intData2, false);
        return base.RestoreFromData(dataBlock);
    }

    public override bool StartShow()
    {
        var owner = CurrentContextOwner();
        if (owner != null)
        {
            var reward = RewardManager.GetChapterReward(m_chapterId);
            if (reward != null)
            {
                var rewardWindow = owner.Push<UIRewardContext>();
                if (rewardWindow != null)
                {
                    var firstCarForGaraging = CarServiceManager.GetFirstAvailableCar(m_stageId);
                    SetDoneShowTargetGameObject(rewardWindow.gameObject);
                    rewardWindow.LinkChapterReward(reward, firstCarForGaraging);
                    // The claim happens only after the window is pushed and linked. With no owner,
                    // no reward or no window, the method returns false and nothing is claimed.
                    int campaignId = CampaignsIds.ChapterIdToCampaignId(m_chapterId);
                    ChapterManager chapterManager = DependencyInjector.Resolve<ChapterManager>();
                    chapterManager.ClaimRewardForChapterAndClose(campaignId, m_chapterId);
                    return true;
                }
            }
        }
        return false;
    }

    public override string ToString()
    {
        return string.Format("[GameEvent_ChapterComplete: chapterId={0}]", chapterId);
    }
}
