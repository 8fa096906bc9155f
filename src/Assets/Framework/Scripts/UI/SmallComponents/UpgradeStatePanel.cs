/*
 * Shows the buy, parts, progress or installed controls for one upgrade level of one car and runs
 * the button actions that move it through its states. Link stores the owner context and calls Set,
 * which resolves the upgrade data and cost and calls UpdateState. UpdateState reads the state from
 * UpgradeService, drops every handler, re-adds the ones that state needs and shows one state
 * object through SetVisualState. State, money and inventory events lead back to UpdateState, and
 * the buy handlers start the process through SetUpgradeInProcess, which ends with another
 * UpdateState.
 */
using System;
using System.Collections.Generic;
using DB.Globals;
using DB.Meta;
using DI;
using DynamicModels;
using TMPro;
using UnityEngine;

public class UpgradeStatePanel : MonoBehaviour
{
    public UpgradeModuleCardTemplate upgradeModuleCardTemplate;

    [Space(15)] [Header("Locked")] public GameObject stateLocked;

    [Header("Money")] public GameObject stateBuy;
    public GameObject stateNoMoney;

    [Header("Parts")] public GameObject stateNoParts;
    public GameObject stateBuyParts;

    [Header("Process")] public UpgradeButton stateInProcess;
    public GameObject stateProcessed;
    public GameObject stateInstalled;

    [Space(30)] [Header("Links - Cost/Timer")] public List<TextMeshProUGUI> costTexts;
    public List<TextMeshProUGUI> setupTimerTexts;

    [Header("Links - CarParts")] public List<GameObject> partsBagdes;
    public List<TextMeshProUGUI> partsTexts;

    /// <summary>
    /// Identify the upgrade this panel shows; Set writes them and every service call uses them.
    /// </summary>
    [HideInInspector] public int carId;
    [HideInInspector] public UpgradeName upgradeType;
    [HideInInspector] public int upgradeLevel;

    private CarUpgradeState m_state;
    /// <summary>
    /// State object currently shown; OnDisable clears it so the next SetVisualState redraws.
    /// </summary>
    private GameObject m_visualState;

    /// <summary>
    /// Filled in Awake by MakeDependenciesInjected; only OnBuyClick checks them for null.
    /// </summary>
    [Dependency] private UpgradeService m_carUpgradeService;
    [Dependency] private MoneyManager m_moneyManager;
    [Dependency] private Inventory m_inventory;
    private UpgradeMetaGrom m_upgrade;
    private ContextOwner m_owner;
    /// <summary>
    /// Kept for the button handlers: the counts and m_carPart are refreshed by UpdateStateBuy,
    /// m_cost only by Set.
    /// </summary>
    private int m_requiredPartsCount;
    private int m_halfCount;
    private int m_cost;
    private InventoryItemCarPart m_carPart;

    private void Awake()
    {
        DependencyInjector.MakeDependenciesInjected(this);
    }

    private void OnDisable()
    {
        // Handlers are removed and the cached state cleared so a re-enabled panel starts fresh on
        // the next UpdateState.
        RemoveEvents();

        m_visualState = null;
    }

    private void RemoveEvents()
    {
        // Removing a handler that was never added is a no-op for C# events, so this runs at the
        // start of every UpdateState to keep handlers from stacking.
        m_carUpgradeService.UpgradeCollectedEvent -= OnUpgradeStateChanged;
        m_carUpgradeService.UpgradeStartedEvent -= OnUpgradeStateChanged;
        m_carUpgradeService.UpgradeProcessedEvent -= OnUpgradeStateChanged;
        m_carUpgradeService.UpgradeInstalledEvent -= OnUpgradeInstalled;
        m_carUpgradeService.UpgradeTimerChangeEvent -= OnUpgradeTimerChanged;
        m_moneyManager.OnMoneyChanged -= OnMoneyChanged;
        m_moneyManager.OnGoldChanged -= OnMoneyChanged;
        m_inventory.InventoryItemsChangedEvent -= OnInventoryItemsChanged;
    }

    public void Link(ContextOwner owner, int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        m_owner = owner;

        // Any skip modal open on the owner is removed before the panel is reused.
        m_owner.UnsafeRemove<UIUpgradeSkipModal>();

        // Activating first also makes Unity run Awake if the object started inactive, so the
        // services are injected before Set uses them.
        gameObject.SetActive(true);

        Set(carId, upgradeType, upgradeLevel);
    }

    private void Set(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        this.carId = carId;
        this.upgradeType = upgradeType;
        this.upgradeLevel = upgradeLevel;

        // Upgrade data and cost are resolved once here; later refreshes through UpdateState reuse
        // them.
        m_upgrade = m_carUpgradeService.GetUpgradeByLevel<IUpgrade>(upgradeType, upgradeLevel, carId).baseUpgradeData;

        m_cost = m_carUpgradeService.GetUpgradeCost(m_upgrade, carId);

        UpdateState();
    }

    private void UpdateState()
    {
        m_state = GetCurrentUpgradeState();

        // Only the Unlocked branch fills m_carPart again, so other states leave it null.
        m_carPart = null;

        RemoveEvents();

        // Installed is final, so the state events stay unsubscribed from then on.
        if (m_state != CarUpgradeState.Installed)
        {
            m_carUpgradeService.UpgradeCollectedEvent += OnUpgradeStateChanged;
            m_carUpgradeService.UpgradeStartedEvent += OnUpgradeStateChanged;
            m_carUpgradeService.UpgradeProcessedEvent += OnUpgradeStateChanged;
            m_carUpgradeService.UpgradeInstalledEvent += OnUpgradeInstalled;
        }

        switch (m_state)
        {
            case CarUpgradeState.Locked:
                SetVisualState(stateLocked);
                break;
            case CarUpgradeState.Unlocked:
            case CarUpgradeState.Collected:
                UpdateStateBuy(m_state);
                break;
            case CarUpgradeState.InProcess:
                SetVisualState(stateInProcess.gameObject);
                UpdateStateProcess();
                break;
            case CarUpgradeState.Processed:
                SetVisualState(stateProcessed);
                break;
            case CarUpgradeState.Installed:
                SetVisualState(stateInstalled);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private CarUpgradeState GetCurrentUpgradeState()
    {
        return m_carUpgradeService.GetUpgradeState(carId, upgradeType, upgradeLevel);
    }

    private void HideAllStates()
    {
        UIUtils.SetActive(stateLocked, false);
        UIUtils.SetActive(stateBuy, false);
        UIUtils.SetActive(stateNoMoney, false);
        UIUtils.SetActive(stateNoParts, false);
        UIUtils.SetActive(stateBuyParts, false);
        UIUtils.SetActive(stateInProcess, false);
        UIUtils.SetActive(stateProcessed, false);
        UIUtils.SetActive(stateInstalled, false);
    }

    private void SetVisualState(GameObject visualState)
    {
        // Redraws only when nothing is cached, the state differs, or the cached object is not
        // active in the hierarchy, such as after the panel was hidden.
        if (m_visualState == null || (m_visualState != visualState) || !m_visualState.activeInHierarchy)
        {
            m_visualState = visualState;

            HideAllStates();

            UIUtils.SetActive(visualState, true);
        }
    }

    private void UpdateStateBuy(CarUpgradeState upgradeState)
    {
        GameObject state = null;

        // A Collected upgrade is started right away instead of showing a buy button.
        if (upgradeState == CarUpgradeState.Collected)
        {
            SetUpgradeInProcess();

            upgradeState = GetCurrentUpgradeState();

            if (upgradeState != CarUpgradeState.Collected)
            {
                return; // started: the refresh after the start has shown the new state
            }
        }

        if (upgradeState == CarUpgradeState.Unlocked)
        {
            state = stateBuy;

            m_requiredPartsCount = CarDrawingsAndPartsUtils.GetCarPartsRequiredCount(carId, upgradeType, upgradeLevel);
            m_halfCount = CarDrawingsAndPartsUtils.GetHalfPartsCount(m_requiredPartsCount);
            // Removed before adding so repeated refreshes keep a single handler.
            m_inventory.InventoryItemsChangedEvent -= OnInventoryItemsChanged;
            m_inventory.InventoryItemsChangedEvent += OnInventoryItemsChanged;

            m_carPart = m_inventory.GetCarPart(upgradeType, upgradeLevel);

            var needParts = m_requiredPartsCount > 0;

            // Part badges are shown only when this level needs parts.
            partsBagdes.ForEach(item => UIUtils.SetActive(item, needParts));

            if (needParts)
            {
                var count = m_carPart != null ? m_carPart.count : 0;

                var partsString = string.Format(LocDB.Get("#ui_car_parts_count"), count, m_requiredPartsCount);
                partsTexts.ForEach(item => UIUtils.SetText(item, partsString));

                if (m_carPart != null)
                {
                    // Enough parts allows buying; at least m_halfCount allows paying for the rest
                    // in stateBuyParts; fewer, or no part record, shows stateNoParts.
                    if (m_carPart.IsEnough(m_requiredPartsCount))
                    {
                        state = stateBuy;
                    }
                    else if (m_carPart.IsEnough(m_halfCount))
                    {
                        state = stateBuyParts;
                    }
                    else
                    {
                        state = stateNoParts;
                    }
                }
                else
                {
                    state = stateNoParts;
                }
            }

            // Only the buy state checks coins, fills the cost and time texts and listens for
            // balance changes.
            var needMoney = (state == stateBuy);

            if (needMoney)
            {
                // Short of m_cost the money-less variant is shown, while the texts below are still
                // filled.
                var isEnough = m_cost <= m_moneyManager.totalMoney;

                if (!isEnough)
                {
                    state = stateNoMoney;
                }

                // A balance change re-runs UpdateState, flipping between stateBuy and
                // stateNoMoney.
                m_moneyManager.OnMoneyChanged += OnMoneyChanged;
                m_moneyManager.OnGoldChanged += OnMoneyChanged;

                var timeString = UIUtils.TimeToString(m_upgrade.actualSetupTime);
                var cost = m_cost.FormatCash();

                costTexts.ForEach(item => UIUtils.SetText(item, cost));
                setupTimerTexts.ForEach(item => UIUtils.SetText(item, timeString));
            }
        }

        // For a Collected upgrade the service refused, state is still null here, so every state
        // object is hidden.
        SetVisualState(state);
    }

    private void UpdateStateProcess()
    {
        // Draws the timer at once, then follows the service's timer ticks; remove-then-add keeps
        // one handler.
        OnUpgradeTimerChanged();

        m_carUpgradeService.UpgradeTimerChangeEvent -= OnUpgradeTimerChanged;
        m_carUpgradeService.UpgradeTimerChangeEvent += OnUpgradeTimerChanged;
    }

    private void OnMoneyChanged(int cost)
    {
        UpdateState();
    }

    private void OnInventoryItemsChanged(List<InventoryItem> items)
    {
        UpdateState();
    }

    private void OnUpgradeTimerChanged(float deltaTime = 0)
    {
        var time = m_carUpgradeService.GetSetupTimer(carId, upgradeType, upgradeLevel);

        stateInProcess.SetTimer(time);
    }

    private void OnUpgradeStateChanged(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        // Events for other cars or other upgrade types are ignored; any level of the same type
        // triggers a refresh.
        if (this.carId != carId || this.upgradeType != upgradeType)
            return;

        UpdateState();
    }

    private void OnUpgradeInstalled(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        if (this.carId != carId || this.upgradeType != upgradeType)
            return;

        UpdateState();
    }

    // ReSharper disable once UnusedMember.Local
    public void OnBuyClick()
    {
        // Each failing check returns: already in process, too few parts, no free mechanic (opens
        // the mechanics panel), too few coins (shows the shortfall, e.g. cost 500 with 320 owned
        // shows 180).
        if (m_carUpgradeService == null) return;

        if (m_carUpgradeService.HasUpgradeInProcess(carId, upgradeType, upgradeLevel)) return;

        var needParts = m_requiredPartsCount > 0;

        if (needParts)
        {
            if (m_carPart == null || !m_carPart.IsEnough(m_requiredPartsCount)) return;
        }

        var freeMechanics = UpgradeService.instance.HasFreeMechanics();

        if (!freeMechanics)
        {
            var noFreeMechanicsPanelContext = m_owner.Push<UINoFreeMechanicsPanelContext>();
            noFreeMechanicsPanelContext.Link(m_owner);
            return;
        }

        var needMoney = m_cost > m_moneyManager.totalMoney;

        if (needMoney)
        {
            UIModalWindowContext.ShowFormat(m_owner, "#ui_upgrades_process_upgrades", "#upgrades_needcoinsto_process",
                "#ui_close",
                null, m_cost - m_moneyManager.totalMoney);
            return;
        }

        // Parts are spent only after every check passes; coins are taken later in
        // SetUpgradeInProcess and only if the service accepts the start.
        var spent = (m_inventory.Spend(m_carPart, m_requiredPartsCount));

        if (spent)
        {
            SetUpgradeCollectedAndStartProcess();
        }
    }

    // ReSharper disable once UnusedMember.Local
    // ReSharper disable once UnusedMember.Global
    public void OnBuyNoMoneyClick()
    {
        UIShopContext.Show(m_owner, StoreItemType.Soft, UIShopContext.ShopEnteredReasonType.UpgradeBuying, true);
    }

    public void OnBuyPartsClick()
    {
        // Tries a plain spend first, in case enough parts are already owned.
        var spent = (m_inventory.Spend(m_carPart, m_requiredPartsCount));

        if (spent)
        {
            SetUpgradeCollectedAndStartProcess();

            return;
        }

        if (m_carPart != null)
        {
            // With at least m_halfCount parts, the rest can be bought for gold.
            var isEnough = m_carPart.IsEnough(m_halfCount);

            if (isEnough)
            {
                var price = InventoryUtils.GetPrice(m_carPart.stringId);

                // A price of zero or below stops with an error modal instead of offering the
                // parts.
                if (price <= 0)
                {
                    UIModalWindowContext.Show(m_owner, "#ui_wrong_price_title", "#ui_wrong_price_message", "#ui_ok");
                    return;
                }

                var missingCount = m_requiredPartsCount - m_carPart.count;

                // Missing parts times unit price: 10 required, 7 owned and price 15 give 3 parts
                // for 45 gold.
                var cost = missingCount * price;

                var message = string.Format(LocDB.Get("#ui_car_parts_missing_message"), missingCount);

                UIModalBuyForCashContext.ShowHardWithMessage(cost, m_owner, "#ui_car_parts_missing_title", message, "#ui_ok",
                    "#ui_cancel",
                    () =>
                    {
                        // Runs on confirm: gold is re-read and charged then, and only on success
                        // are the parts added, saved and the panel refreshed; goldBefore is the
                        // balance sent with the analytics event.
                        var moneyManager = DependencyInjector.Resolve<MoneyManager>();
                        var goldBefore = moneyManager.totalGold;
                        var success = moneyManager.SubGold(cost);

                        if (success)
                        {
                            m_carPart.Add(missingCount);
                            m_inventory.Save();
                            UpdateState();

                            DependencyInjector.Resolve<PelvaLixAnalyticsEventHandler>()
                                .SendDetailBuying(carId, upgradeLevel, upgradeType, goldBefore);
                        }
                        else
                        {
                            // error if gold changed between openings
                            UIShopContext.Show(m_owner, StoreItemType.Hard,
                                UIShopContext.ShopEnteredReasonType.UpgradeBuying,
                                true);
                        }
                    }, null, true);

                return;
            }
        }

        // Fewer than m_halfCount parts, or no part record, ends with the farming message.
        UIModalWindowContext.Show(m_owner, "#ui_car_parts_farm_title", "#ui_car_parts_farm_message",
            "#ui_ok");
    }

    // ReSharper disable once UnusedMember.Global
    public void OnSkipProcessClick()
    {
        var carSelection = DynamicModelManager.Get<CarSelection>();
        var skipModal = m_owner.Push<UIUpgradeSkipModal>();
        // The skip modal is linked with the selection's current car id, not carId, and only if one
        // exists.
        if (carSelection.currentCarId != null)
            skipModal.Link(carSelection.currentCarId.Value, upgradeType, upgradeLevel,
                upgradeModuleCardTemplate.transform);
    }

    // ReSharper disable once UnusedMember.Global
    public void OnInstallClick()
    {
        // Only a Processed upgrade can be installed; the installed state is shown directly.
        if (IsUpgradeState(CarUpgradeState.Processed))
        {
            m_carUpgradeService.SetUpgradeInstalled(carId, upgradeType, upgradeLevel);
            SetVisualState(stateInstalled);
        }
    }

    private bool IsUpgradeState(CarUpgradeState carUpgradeState)
    {
        return m_carUpgradeService.IsUpgradeState(carId, upgradeType, upgradeLevel, carUpgradeState);
    }

    private void SetUpgradeCollectedAndStartProcess()
    {
        SetUpgradeInProcess();
    }

    private void SetUpgradeInProcess()
    {
        // Money handlers are removed first so the coin charge below cannot call UpdateState
        // through OnMoneyChanged before the refresh at the end.
        m_moneyManager.OnMoneyChanged -= OnMoneyChanged;
        m_moneyManager.OnGoldChanged -= OnMoneyChanged;

        // Coins are charged only when the service accepts the start.
        if (m_carUpgradeService.SetUpgradeInProcess(carId, upgradeType, upgradeLevel, m_upgrade.actualSetupTime))
        {
            m_moneyManager.SubMoney(m_cost);
        }
        else if (m_state == CarUpgradeState.Collected)
        {
            return; // refused: the Collected refresh that asked goes on; refreshing here would ask again without end
        }

        // From the Collected path a successful start makes this nested UpdateState show InProcess,
        // and the calling UpdateStateBuy then returns at its re-read check.
        UpdateState();
    }
}
