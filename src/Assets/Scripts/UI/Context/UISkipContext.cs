/*
 * Base screen for skipping a wait, either by paying gold or by watching a rewarded ad, with the
 * details supplied by an ISkipInfoProvider in m_skip. OnActivate injects the services and
 * subscribes to gold and VIP changes, which reset a throttle on recomputing the gold cost.
 * UpdateSubviews refreshes the timer, the cost and the ad button. m_skip is never assigned here,
 * so it must be set before UpdateSubviews or either button handler runs.
 */
using DI;
using UnityEngine;
using TMPro;
using DB.Meta;
using Utils.Timers;
using Ads;
using UI.Context;
using UI.Skips.Impl;
using UnityEngine.UI;

public class UISkipContext : BaseContext
{
    public TextMeshProUGUI timer;

    [Header("Gold")]
    public TextMeshProUGUI skipGoldCost;

    [Header("Ads")]
    public Button skipWithAdButton;
    public TextMeshProUGUI skipWithAdCaption;

    [Dependency]
    protected AdsManager m_ads;

    [Dependency]
    protected DB.BaseModel m_model;

    [Dependency]
    protected MoneyManager m_moneyManager;

    [Dependency]
    protected VIPService m_vipService;

    /// <summary>
    /// Throttles the gold-cost recalculation, using the period from the global ads settings.
    /// </summary>
    private RareUpdate m_goldSkipUpdate;

    protected ISkipInfoProvider m_skip;

    public override ContextPreferredOrder preferredDisplayOrder
    {
        get
        {
            return ContextPreferredOrder.Default;
        }
    }

    public override void OnActivate()
    {
        base.OnActivate();

        DependencyInjector.MakeDependenciesInjected(this);
        m_goldSkipUpdate = new RareUpdate(DB.Globals.GlobalParams.instance.ads.goldSkipUpdatePeriod);
        m_moneyManager.OnGoldChanged += OnGoldChanged;
        m_vipService.VIPLevelChangedEvent += OnVIPChanged;
    }

    public override void OnDeactivate()
    {
        m_moneyManager.OnGoldChanged -= OnGoldChanged;
        m_vipService.VIPLevelChangedEvent -= OnVIPChanged;
        // Also drops the ad handler in case an ad is still pending when the screen closes.
        m_ads.RewardedAdResultEvent -= OnAdResult;
        base.OnDeactivate();
    }

    private void OnGoldChanged(int gold)
    {
        m_goldSkipUpdate.Reset(-1);
    }

    private void OnVIPChanged(VIPLevelsMetaGrom newLevel, VIPLevelsMetaGrom oldLevel)
    {
        m_goldSkipUpdate.Reset(-1);
    }

    protected void UpdateSubviews(float dt)
    {
        UIUtils.SetTimerText(timer, m_skip.GetSkipTimerValue());

        // A dt of 0 forces the cost to be recomputed straight away; any other dt only recomputes
        // when the throttle is ready.
        if (dt == 0 || m_goldSkipUpdate.IsReady(dt))
        {
            int cost = m_skip.CalculateSkipCost();
            skipGoldCost.text = cost.FormatCash();
        }

		int minutes = m_skip.GetAdSkipTimeInMinutes ();
        UIUtils.SetTextLocTagFormat(skipWithAdCaption, m_skip.SkipWithAdCaptionLocKey, minutes);
        if (skipWithAdButton != null)
        {
            var ready = m_ads.IsRewardedVideoAdReady();
            // The ad button and its captions are greyed out whenever no rewarded video is ready.
            skipWithAdButton.interactable = ready;
            HighlightTexts(skipWithAdButton, ready);
        }
    }

    private static void HighlightTexts(Button btn, bool enabled)
    {
        var texts = btn.GetComponentsInChildren<TextMeshProUGUI>();
        foreach (var text in texts)
        {
            UIUtils.SetInteractibleColor(text, enabled);
        }
    }

    private void OnAdResult(CustomShowAdResult res)
    {
        // The handler unsubscribes itself, so each button press produces at most one reward, and
        // only for a finished ad.
        m_ads.RewardedAdResultEvent -= OnAdResult;
        if (res == CustomShowAdResult.Finished)
        {
            m_skip.ProcessAdShow();
        }
    }

    public virtual void OnSkipWithADButton()
    {
        // The handler is subscribed before the ad is shown so a result raised during the show is
        // not missed; if the show fails, it is removed again.
        m_ads.RewardedAdResultEvent += OnAdResult;
        if (!m_ads.ShowRewardedVideoAd())
        {
            m_ads.RewardedAdResultEvent -= OnAdResult;
        }
    }

    public void OnSkipWithGoldButton()
    {
        // The cost is recomputed at click time, so a stale label does not decide the price; if
        // gold is short, the hard-currency shop opens.
        int cost = m_skip.CalculateSkipCost();
        if (m_moneyManager.totalGold >= cost)
        {
            m_skip.ProcessSkipWithGold(cost, m_moneyManager);
            owner.UnsafeRemove<UIUpgradeSkipModal>();
            owner.UnsafeRemove<UINoFreeMechanicsPanelContext>();
        }
        else
        {
            ShowShop();
        }
    }

    public virtual void ShowShop()
    {
        UIShopContext.Show(owner, StoreItemType.Hard, UIShopContext.ShopEnteredReasonType.None, true);
    }
}
