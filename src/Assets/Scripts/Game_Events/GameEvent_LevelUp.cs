/*
 * Holds a player level and, when shown, grants that level's reward, refills fuel if it is not
 * full, and pushes a UIRewardContext describing the reward. The constructor does not call
 * InnerInit, so Init must set the level before use. RestoreFromData rebuilds the event from
 * intData1 through Init. IsCanShowNow both decides timing and records whether the detailed race
 * results screen is on top; CreateRewardWindowAndAddReward later reads that flag to hide the
 * garage button.
 */
using System.Collections.Generic;
using DB;
using DB.Meta;
using UI.Context;
using UnityEngine;
using DB.Meta.SmallSerializables;
using DI;

public class GameEvent_LevelUp : GameNotifyEvent
{
    private int m_level;
    private bool isResultWindow;

    public GameEvent_LevelUp()
    {
    }

    public void Init(int level)
    {
        m_level = level;
        InnerInit();
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        // Reset on every check so that a true value left from an earlier results screen cannot
        // hide the garage button on other screens.
        isResultWindow = false;
        if ( curState == GameNotifyEvent.State.WorldMap || topContext is UICampaignMapContext )
        {
            return true;
        }

        var uiContext = topContext as UIRaceResultsDetailed;
        if (uiContext != null)
        {
            isResultWindow = true;
            // Over the detailed race results screen, the window waits until that screen's
            // animation has finished.
            return uiContext.isAnimationFinished;
        }

        return false;
    }

    public override int GetPriority()
    {
        // Each level gets its own priority. For example, level 12 gives 3012.
        return 3000 + m_level;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        var saveData = base.GetSaveData();
        saveData.intData1 = m_level;
        return saveData;
    }

    public override bool RestoreFromData(SaveData.GameEventSaveData dataBlock)
    {
        Init(dataBlock.intData1);
        return base.RestoreFromData(dataBlock);
    }

    public override bool StartShow()
    {
        var rewardWindow = CreateRewardWindowAndAddReward(m_level);
        if (rewardWindow != null)
        {
            SetDoneShowTargetGameObject(rewardWindow.gameObject);
            return true;
        }
        return false;
    }

    public UIRewardContext CreateRewardWindowAndAddReward(int level)
    {
        List<InventoryItem> items;
        // The reward is granted here, before the owner check. If there is no owner, the reward is
        // still applied but no window is shown.
        DropReward reward = Command.PlayerUpRewardCommand.GrantLevelReward(level, out items);
        if (reward != null)
        {
            // Read before the refill, so the reward window is told whether this level-up topped up
            // the fuel.
            bool isFuelIsNotFull = !DependencyInjector.Resolve<FuelService>().isFuelFull;
            if (isFuelIsNotFull)
            {
                DependencyInjector.Resolve<FuelService>().ChangeFuel(DependencyInjector.Resolve<FuelService>().maxFuel, false);
            }
            var owner = CurrentContextOwner();
            if (owner != null)
            {
                var playerUpWindow = owner.Push<UIRewardContext>();
                playerUpWindow.LinkLevelUpReward(owner, level, reward, items, isFuelIsNotFull);
                if (isResultWindow)
                {
                    playerUpWindow.HideGarageButton();
                }

                return playerUpWindow;
            }
        }
        return null;    //Здесь все пошло не так. По идее левелап без награды - ошибка.
    }

    public override string ToString()
    {
        return string.Format("GameEvent_LevelUp: to level {0}", m_level);
    }
}
