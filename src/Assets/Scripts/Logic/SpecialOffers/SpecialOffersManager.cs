/*
 * Tracks which special store offers are active and which have been shown, and keeps both id lists
 * in SpecialOffersSaveData. Awake loads offer metadata and special store items and subscribes to
 * global events. Initialize runs once, when purchases become available: it creates the discount
 * algorithm and calls RefreshOffers. RefreshOffers drops active offers that no longer qualify,
 * activates new qualifying ones that were never shown and starts their timers, then saves and
 * queues a banner event. Validate strips offers whose open conditions fail after loading or a
 * server sync, and a purchase retires its offer and refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB;
using DB.Globals;
using DB.Meta;
using DB.Meta.Extensions;
using DB.Meta.SmallSerializables;
using SaveData;
using DI;
using MivatroDatabase;
using Shop.SpecialOffers;
using UnityEngine;
using Utils.CustomEvents;

public class SpecialOffersManager : MonoBehaviour
{
    /// <summary>
    /// Store items of type Special, filtered once in Awake; this is the set that Validate and
    /// RefreshOffers walk.
    /// </summary>
    private List<StoreItemMetaMivatro> m_specialStoreItems;
    /// <summary>
    /// All offer metadata rows, which are linked to store items through shopItemId.
    /// </summary>
    private List<SpecialOfferMeta> m_spOfferItems;

    /// <summary>
    /// Set only by Initialize; it gates refreshes on race restart, banner spawning and
    /// GetFirstReadyBanner.
    /// </summary>
    private bool m_initialized;
    private BaseModel m_model;
    private TimeTracker m_timeTracker;
    private PlayerManager m_playerManager;
    private SaveDataProxy m_saveDataProxy;
    /// <summary>
    /// Null until Initialize runs, and CalcDiscountPercent depends on it.
    /// </summary>
    private SpecialOfferDiscountAlgorithm m_discountAlgorithm;

    private GlobalParams.SpecialOffersParams specOffersParams => GlobalParams.instance.specOffers;

    public List<StoreItemMetaMivatro> GetStoreSpecialItems()
    {
        return m_specialStoreItems;
    }

    private StoreItemMetaMivatro FindSpecialStoreItem(int id)
    {
        return m_specialStoreItems.Find(s => s.id == id);
    }

    public List<SpecialOfferMeta> GetSpecialOfferItems()
    {
        return m_spOfferItems;
    }

    /// <summary>
    /// Builds the TimeTracker key for an item's banner timer; an item named X gives
    /// Banner_StoreItem_X.
    /// </summary>
    public static string GetBannerTimerName(StoreItemMetaMivatro item)
    {
        return "Banner_StoreItem_" + item.name;
    }

    public SpecialOffersSaveData offersSaveData
    {
        // Fetched through the proxy on each access. Callers edit the id lists it holds in place
        // and persist them with Save.
        get { return m_saveDataProxy.Get<SpecialOffersSaveData>(); }
    }

    public bool IsReady()
    {
        return m_initialized;
    }

    /// <summary>
    /// The lists are filled and events are wired here, so Validate in Start and any early event
    /// find the data ready.
    /// </summary>
    private void Awake()
    {
        m_model = DependencyInjector.Resolve<BaseModel>();
        m_timeTracker = DependencyInjector.Resolve<TimeTracker>();
        m_playerManager = DependencyInjector.Resolve<PlayerManager>();
        m_saveDataProxy = DependencyInjector.Resolve<SaveDataProxy>();

        m_spOfferItems = m_model.QueryAll<SpecialOfferMeta>();
        m_specialStoreItems = m_model.QueryAll<StoreItemMetaMivatro>().FindAll(item => item.itemType == StoreItemType.Special);
            
        GlobalEventSystem.GlobalEventSystem<PlayerDataHasAppliedFromServerEvent>.EventHappened += this.OnSynchronized;
        GlobalEventSystem.GlobalEventSystem<PurchasesNowAvailable>.EventHappened += this.OnPurchasesAvailable;
        GlobalEventSystem.GlobalEventSystem<PurchaseSuccessfulEvent>.EventHappened += OnPurchaseSuccessfulEvent;
        GlobalEventSystem.GlobalEventSystem<GameStateViewReadyEvent>.EventHappened += OnGameStateViewReady;
    }

    private void Start()
    {
        Validate();
    }

    private void OnDestroy()
    {
        GlobalEventSystem.GlobalEventSystem<PlayerDataHasAppliedFromServerEvent>.EventHappened -= this.OnSynchronized;
        GlobalEventSystem.GlobalEventSystem<PurchasesNowAvailable>.EventHappened -= this.OnPurchasesAvailable;
        GlobalEventSystem.GlobalEventSystem<PurchaseSuccessfulEvent>.EventHappened -= OnPurchaseSuccessfulEvent;
        GlobalEventSystem.GlobalEventSystem<GameStateViewReadyEvent>.EventHappened -= OnGameStateViewReady;
    }

    private void OnSynchronized(PlayerDataHasAppliedFromServerEvent playerDataDownloadedFromServerEvent)
    {
        Validate();
    }

    /// <summary>
    /// For each special item that is shown or active and has open conditions, the first failing
    /// condition removes the item's timer and removes its id from both lists. This method does not
    /// call Save itself.
    /// </summary>
    private void Validate()
    {
        var shownOffersIdsRef = offersSaveData.shownOffersIds;
        var actualOffersIdsRef = offersSaveData.actualOffersIds;

        foreach (var item in m_specialStoreItems)
        {
            if (shownOffersIdsRef.Contains(item.id) || actualOffersIdsRef.Contains(item.id))
            {
                SpecialOfferMeta offerMeta = GetAssociatedOfferMeta(item);
                if (offerMeta != null && !offerMeta.openConditions.IsNullOrEmtpy())
                {
                    foreach (var condition in offerMeta.openConditions)
                    {
                        if (!condition.IsSatisfied(m_playerManager, m_saveDataProxy))
                        {
                            string timerName = item.GetTimerName();
                            if (m_timeTracker.DoesTimerExist(timerName))
                            {
                                m_timeTracker.RemoveTimer(timerName);
                            }
                            if (shownOffersIdsRef.Contains(item.id))
                            {
                                shownOffersIdsRef.Remove(item.id);
                            }
                            if (actualOffersIdsRef.Contains(item.id))
                            {
                                actualOffersIdsRef.Remove(item.id);
                            }
                            // One failing condition is enough, so the remaining conditions for
                            // this item are skipped.
                            break;
                        }
                    }
                }
            }
        }
    }

    private void OnGameStateViewReady(GameStateViewReadyEvent ev)
    {
        // Offers are re-evaluated at each race restart, but only after Initialize has run.
        if (IsReady() && ev.stateType == typeof (RaceRestartState))
        {
            RefreshOffers();
        }
    }

    private void OnPurchasesAvailable(PurchasesNowAvailable ev)
    {
        // Initialize does its work only once, so later events of this type do nothing.
        Initialize();
    }

    public SpecialOfferMeta GetAssociatedOfferMeta(StoreItemMetaMivatro shopItem)
    {
        return shopItem != null ? GetAssociatedOfferMeta(shopItem.id) : null;
    }

    public SpecialOfferMeta GetAssociatedOfferMeta(int shopItemId)
    {
        return m_spOfferItems.Find(o => o.shopItemId == shopItemId);
    }

    public List<StoreItemMetaMivatro> GetSortedAvailableOffersAsStoreItems()
    {
        SpecialOffersSaveData saveData = this.offersSaveData;
        List<StoreItemMetaMivatro> availableOffers = new List<StoreItemMetaMivatro>(saveData.actualOffersIds.Count);

        // Walks the active list backwards, so the ids that RefreshOffers appended most recently
        // come first; ids with no matching special store item are skipped.
        for(int i = saveData.actualOffersIds.Count - 1; i >= 0; i--)
        {
            int actualOfferId = saveData.actualOffersIds[i];
            StoreItemMetaMivatro shopItem = FindSpecialStoreItem(actualOfferId);
            if (shopItem != null)
            {
                availableOffers.Add(shopItem);
            }
        }

        return availableOffers;
    }

    public bool IsOfferAvailable(StoreItemMetaMivatro shopItem)
    {
        // Dynamic checks, such as an owned car or mechanic or an expired time, can hide an offer
        // whose id is still in the active list.
        if (!CheckOfferAvailabilityDynamicConditions(shopItem))
        {
            return false;
        }
        return offersSaveData.actualOffersIds.Contains(shopItem.id);
    }

    /// <summary>
    /// Returns true if any other active id maps to an offer of the same category; the current
    /// offer's own id is ignored.
    /// </summary>
    private bool HasMoreActualSameCategoryOffers(SpecialOfferMeta currentOffer, List<int> actualOffersIds)
    {
        if (actualOffersIds.IsNullOrEmtpy())
        {
            return false;
        }

        foreach (var actualOfferId in actualOffersIds)
        {
            if (actualOfferId != currentOffer.shopItemId)
            {
                SpecialOfferMeta offerMeta = GetAssociatedOfferMeta(actualOfferId);
                if (offerMeta != null && offerMeta.category == currentOffer.category)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private bool CheckOfferAvailabilityDynamicConditions(StoreItemMetaMivatro shopItem)
    {
        if (shopItem == null)
        {
            return false;
        }

        // A car offer stops being available once the player owns that car.
        if (shopItem.IsSpecialOfferCar() && CarServiceManager.IsCarOwned(shopItem.carId))
        {
            return false;
        }

        if (shopItem.IsSpecialOfferMechanic())
        {
            CarMechanicMetaMivatro mechanic = UpgradeService.FindMechanicFromStoreItem(shopItem);
            int mechanicId = mechanic != null ? mechanic.id : -1;    
            // A mechanic offer is unavailable if its mechanic cannot be resolved, if there is no
            // upgrade service instance, or if the mechanic is already owned.
            if (mechanic == null || UpgradeService.instance == null || UpgradeService.instance.IsMechanicOwned(mechanicId))
            {
                return false;
            }
        }

        if (shopItem.IsTimeOver())
        {
            return false;
        }
        
        return true;
    }

    private bool CheckSingletonOfferAvailabilityConditions(SpecialOfferMeta offerMeta, List<int> actualOffersIds)
    {
        // Only singleton offers are limited to one active offer per category.
        if (!offerMeta.IsSingletonOffer())
        {
            return true;
        }

        return !HasMoreActualSameCategoryOffers(offerMeta, actualOffersIds);
    }

    public bool CheckOfferAvailabilityInitialConditions(StoreItemMetaMivatro shopItem, List<int> actualOffersIds, bool enableLog = false)
    {
        if (!CheckOfferAvailabilityDynamicConditions(shopItem))
        {
            return false;
        }

        SpecialOfferMeta offerMeta = GetAssociatedOfferMeta(shopItem);
        if (offerMeta == null)
        {
            return false;
        }

        if (!CheckSingletonOfferAvailabilityConditions(offerMeta, actualOffersIds))
        {
            return false;
        }

        // Open conditions gate only activation. An offer already in the active list skips them
        // here and stays active, and only Validate removes it for failed conditions.
        if (!offerMeta.openConditions.IsNullOrEmtpy())
        {
            var isActualOffer = !actualOffersIds.IsNullOrEmtpy() && actualOffersIds.Contains(shopItem.id);
            if (!isActualOffer)
            {
                foreach (var condition in offerMeta.openConditions)
                {
                    if (!condition.IsSatisfied(m_playerManager, m_saveDataProxy))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    public int CalcDiscountPercent(StoreItemMetaMivatro shopItem)
    {
        return m_discountAlgorithm.CalcDiscountPercent(shopItem);
    }

    /// <summary>
    /// The body runs once. m_initialized is set before RefreshOffers, so the IsReady checks inside
    /// the refresh pass.
    /// </summary>
    private void Initialize()
    {
        if (!IsReady())
        {            
            m_initialized = true;
            m_discountAlgorithm = new SpecialOfferDiscountAlgorithm(m_model);

            Debug.Log("[SOM] Initialized");

            RefreshOffers();
        }
    }

    private void SpawnBannerForNextShow()
    {
        if (!IsReady())
        {
            return;
        }

        StoreItemMetaMivatro offer = GetFirstReadyBanner();
        if (offer != null)
        {
            GameEvent_SpecialOffer specialOfferEvent = new GameEvent_SpecialOffer();
            specialOfferEvent.Init(offer);
            GameNotifyManager.instance.AddGameEvent(specialOfferEvent);
        }
    }

    /// <summary>
    /// The active list is edited during the loop, so singleton checks for later items see offers
    /// activated earlier in the same pass. For example, of two singleton offers in one category,
    /// the first one activated blocks the second.
    /// </summary>
    private void RefreshOffers()
    {
        var save = this.offersSaveData;
        var actualOffersIds = save.actualOffersIds;
        var shownOffersIds  = save.shownOffersIds;

        bool enableLog = false;

        foreach (var specialOffer in m_specialStoreItems)
        {
            if (actualOffersIds.Contains(specialOffer.id))
            {
                if (!CheckOfferAvailabilityInitialConditions(specialOffer, actualOffersIds, enableLog))
                {
                    // An active offer that fails loses its banner and timeout timers but stays in
                    // shownOffersIds, so the else branch will not activate it again.
                    actualOffersIds.Remove(specialOffer.id);
                    RemoveBannerTimer(specialOffer);
                    specialOffer.RemoveTimoutTimer();
                }
            }
            else
            {
                if (CheckOfferAvailabilityInitialConditions(specialOffer, actualOffersIds, enableLog))
                {
                    // новый офер хочет показаться в банере, но уже был показан ранее
                    if (shownOffersIds.Contains(specialOffer.id))
                    {
                        continue;
                    }

                    shownOffersIds.Add(specialOffer.id); 
                    actualOffersIds.Add(specialOffer.id);

                    // A zero duration lets the banner of the new offer become due without any
                    // waiting period.
                    SetupBannerTimer(specialOffer, 0);

                    // The timeout timer is started only when none exists yet, so a countdown that
                    // is already running is not reset.
                    if (specialOffer.HasTimeout() && !specialOffer.DoesTimerExist())
                    {
                        specialOffer.StartTimeOutTimer();
                    }
                }
            }
        }

        save.Save();

        // Runs after saving, so the banner is chosen from the updated active list.
        SpawnBannerForNextShow();
    }

    private static string GetOffersString(List<int> actualOffersIdsRef)
    {
        return string.Join(",", actualOffersIdsRef.ConvertAll(i => i.ToString()).ToArray());
    }

    /// <summary>
    /// Among active offers whose banner timer has run out, picks the one whose timer finished
    /// longest ago. Offers with a timeout are skipped once their remaining time is within the
    /// banner hide time; with bannerHideTimeMinutes of 10, an offer with 5 minutes left gets no
    /// banner.
    /// </summary>
    private StoreItemMetaMivatro GetFirstReadyBanner()
    {        
        if (!CheckInitialized())
        {
            return null;
        }

        StoreItemMetaMivatro result = null;
        // Starting at -1 lets any elapsed time of zero or more win the first comparison.
        long earliestFinishTime = -1;
        long bannerHideTime = specOffersParams.bannerHideTimeMinutes * TimeTracker.TIME_MINUTE;
        
        foreach (var offerId in offersSaveData.actualOffersIds)
        {
            StoreItemMetaMivatro offer = FindSpecialStoreItem(offerId);
            if (offer == null)
            {
                continue;
            }

            if (offer.HasTimeout() && offer.GetTimeoutLeft() <= bannerHideTime)
            {
                continue;
            }

            string timerName = GetBannerTimerName(offer);
            if (m_timeTracker.GetTimeLeft(timerName) <= 0)
            {
                long timePassed = m_timeTracker.GetTimePassed(timerName);
                if (timePassed > earliestFinishTime)
                {
                    result = offer;
                    earliestFinishTime = timePassed;
                }
            }
        }

        return result;
    }

    public void SafeRestartBannerTimer(StoreItemMetaMivatro item)
    {
        if (offersSaveData.actualOffersIds.Contains(item.id))
        {
            // Only active offers get the restart delay; an inactive offer loses its banner timer
            // instead.
            long duration = specOffersParams.bannerRestartTimeMinutes * TimeTracker.TIME_MINUTE;
            SetupBannerTimer(item, duration);
        }
        else
        {
            RemoveBannerTimer(item);
        }
    }

    private void SetupBannerTimer(StoreItemMetaMivatro item, long duration)
    {
        string timerName = GetBannerTimerName(item);
        m_timeTracker.SetupTimer(timerName, duration);
    }

    private void OnPurchaseSuccessfulEvent(PurchaseSuccessfulEvent ev)
    {
        StoreItemMetaMivatro item = ev.info.storeItem;
        if (item == null)
        {
            return;
        }

        var save = offersSaveData;

        // A bought offer leaves the active list and is marked as shown, so RefreshOffers will not
        // activate it again.
        save.actualOffersIds.Remove(item.id);
        save.shownOffersIds.AddOnce(item.id);
        save.Save();

        RemoveBannerTimer(item);

        // The refresh can let another offer of the same singleton category become active now that
        // the slot is free.
        RefreshOffers();
    }
        
    public void RemoveBannerTimer(StoreItemMetaMivatro item)
    {
        string timerName = GetBannerTimerName(item);
        // The existence check ensures that a timer which is absent is never removed.
        if (m_timeTracker.DoesTimerExist(timerName))
        {
            m_timeTracker.RemoveTimer(timerName);
        }
    }

    private bool CheckInitialized()
    {
        if (!IsReady())
        {
            return false;
        }
        return true;
    }
}
