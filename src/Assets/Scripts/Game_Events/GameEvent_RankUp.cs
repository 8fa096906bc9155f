/*
 * Holds a survival rank the player reached. When the race chain screen is on top, it grants that
 * rank's reward and pushes a UIRewardContext that shows the localized rank name. Init must be
 * called with the rank meta before use. Saving stores only the rank id in intData1, and
 * RestoreFromData looks the meta up again through BaseModel. Unlike the level-up event, fuel is
 * not refilled here; the window is only told whether fuel was full.
 */
using System.Collections.Generic;
using DB;
using DB.Meta;
using UnityEngine;
using DB.Meta.SmallSerializables;
using DI;

public class GameEvent_RankUp : GameNotifyEvent
{
    private RankSurvivalMetaGrom m_rankMeta;

    public GameEvent_RankUp()
    {
    }

    public void Init(RankSurvivalMetaGrom rankMeta)
    {
        m_rankMeta = rankMeta;
        InnerInit();
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        return (topContext is UIRaceChainContext);
    }

    public override int GetPriority()
    {
        // The priority is offset by the rank id. For example, rank id 3 gives 4503.
        return 4500 + m_rankMeta.id;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        var saveData = base.GetSaveData();
        saveData.intData1 = m_rankMeta.id;
        return saveData;
    }

    public override bool RestoreFromData(SaveData.GameEventSaveData dataBlock)
    {
        var model = DependencyInjector.Resolve<BaseModel>();

        // Only the id is persisted, so the full meta is fetched again from the model before Init
        // stores it.
        RankSurvivalMetaGrom meta = model.GetById<RankSurvivalMetaGrom>(dataBlock.intData1);
        Init(meta);

        return base.RestoreFromData(dataBlock);
    }

    public override bool StartShow()
    {
        var rewardWindow = CreateRewardWindowAndAddReward(m_rankMeta);
        if (rewardWindow != null)
        {
            SetDoneShowTargetGameObject(rewardWindow.gameObject);
            return true;
        }
        return false;
    }

    public UIRewardContext CreateRewardWindowAndAddReward(RankSurvivalMetaGrom rankMeta)
    {
        List<InventoryItem> items;

        // The reward is granted before the owner check. If there is no owner, the reward is still
        // applied and null is returned.
        DropReward reward = Command.PlayerUpRewardCommand.GrantRankReward(rankMeta, out items);
        if (reward != null)
        {
            bool isFuelIsNotFull = !DependencyInjector.Resolve<FuelService>().isFuelFull;
            var owner = CurrentContextOwner();
            if (owner != null)
            {
                var playerUpWindow = owner.Push<UIRewardContext>();
                playerUpWindow.LinkRankUpReward(owner, LocDB.Get(rankMeta.name), reward, items, isFuelIsNotFull);
                return playerUpWindow;
            }
        }
        return null;    //Здесь все пошло не так. По идее левелап без награды - ошибка.
    }

    public override string ToString()
    {
        // Formats the meta object itself, so the resulting text depends on that type's ToString.
        return string.Format("GameEvent_RankUp: to rank {0}", m_rankMeta);
    }
}
