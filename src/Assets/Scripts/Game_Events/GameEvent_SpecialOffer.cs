/*
 * Shows a special offer banner for one store item after the game has stayed on the world map or
 * campaign map for at least a second. The timer fields record when that wait began. StartShow
 * checks with SpecialOffersManager that the offer is still available before pushing the banner.
 * Only a shown banner sets m_needResetTimer, which makes Release ask the manager to restart the
 * banner timer for the item.
 */
using System;
using System.Collections.Generic;
using DB.Meta;
using UI.Context;
using UnityEngine;
using DI;
using MivatroDatabase;

public class GameEvent_SpecialOffer : GameNotifyEvent
{
    private const long APPEAR_DELAY_SECONDS = 1L;     //специальное предложение можно задержать при показе на пару секунд.

    private bool m_needResetTimer;

    private StoreItemMetaMivatro m_storeItem;
    private SpecialOffersManager m_offersMgr;

    private DateTime m_timer;
    private bool m_isTimerOn;

    public GameEvent_SpecialOffer()
    {
    }

    public override int GetPriority()
    {
        return 7000;
    }

    public void Init(StoreItemMetaMivatro storeItem)
    {
        m_storeItem = storeItem;
        m_offersMgr = DependencyInjector.Resolve<SpecialOffersManager>();
        InnerInit();
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        if (curState == GameNotifyEvent.State.WorldMap || topContext is UICampaignMapContext)
        {
            DateTime curTime = DateTime.Now;
            if (!m_isTimerOn)
            {
                m_isTimerOn = true;
                m_timer = curTime;
            }

            // Example: the first call at time t starts the timer and returns false at 0 s. A call
            // at t+1.2 s passes and clears the timer, so a later wait starts over. Leaving the map
            // also clears it.
            if ((curTime - m_timer).TotalSeconds >= APPEAR_DELAY_SECONDS)
            {
                m_isTimerOn = false;
                return true;
            }
        }
        else
        {
            m_isTimerOn = false;
        }

        return false;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        return null;
    }

    public override bool StartShow()
    {
        if (!IsSpecialOfferActual())
        {
            return false;
        }

        var banner = CurrentContextOwner().Push<UISpecialOfferBannerContext>();
        banner.Link(m_storeItem);
        SetDoneShowTargetGameObject(banner.gameObject);

        m_needResetTimer = true;
        return true;
    }

    public override bool IsNeedAddToQueue(System.Collections.ObjectModel.ReadOnlyCollection<GameNotifyEvent> currentQueue, out List<GameNotifyEvent> listToRemove)
    {
        listToRemove = null;
        // Offers match by store item reference, so a second event for an item already in the queue
        // is rejected and nothing is removed.
        var sameSpecialOffer = GameNotifyEvent.FindFirstInQueue<GameEvent_SpecialOffer>(currentQueue, (GameEvent_SpecialOffer item) => {return (item.m_storeItem == this.m_storeItem);});
        return (sameSpecialOffer == null);
    }

    private bool IsSpecialOfferActual()
    {
        return m_offersMgr.IsOfferAvailable(m_storeItem);
    }

    public override void Release()
    {
        base.Release();
        if (m_needResetTimer)
        {
            m_offersMgr.SafeRestartBannerTimer( m_storeItem);
        }
    }

    public override string ToString()
    {
        return string.Format("GameEvent_SpecialOffer: {0}", m_storeItem != null ? m_storeItem.name : "null");
    }
}
