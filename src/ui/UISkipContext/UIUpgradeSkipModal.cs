using DB;
using DB.Globals;
using UnityEngine;
using TMPro;
using DB.Meta;
using Utils.Timers;
using DynamicModels;
using UI.Context;
using UI.Skips.Impl;
using DI;
using Ads;
using UnityEngine.UI;
using K2D;

public class UIUpgradeSkipModal : UISkipContext
{
    [Header("Background")]
    public GameObject background;
    public TextMeshProUGUI vipBonusText;

    private CarSelection m_carSelection;

    private UpgradeName m_upgradeType;
    /// <summary>
    /// -1 keeps OnUpgradeProcessed from matching any upgrade before Link sets the real level.
    /// </summary>
    private int m_upgradeLevel = -1;
    private int m_carId;

    [Dependency]
    private UpgradeService m_carUpgradeService;

    private RectTransform m_rectTransform;
    private Vector2 m_anchorMin = Vector2.zero;
    private Vector2 m_anchorMax = Vector2.one;
    private Vector2 m_offsetMin = Vector2.zero;
    private Vector2 m_offsetMax = Vector2.zero;

    public override ContextPreferredOrder preferredDisplayOrder
    {
        get { return ContextPreferredOrder.ModalWindow; }
    }

    public override bool shouldPauseMainRender
    {
        get { return true; }
    }

    void Awake()
    {
        // Keeps the prefab layout so the unresized Link can restore it after a resized one.
        m_rectTransform = GetComponent<RectTransform>();

        if (m_rectTransform != null)
        {
            m_anchorMin = m_rectTransform.anchorMin;
            m_anchorMax = m_rectTransform.anchorMax;
            m_offsetMin = m_rectTransform.offsetMin;
            m_offsetMax = m_rectTransform.offsetMax;
        }
    }

    public override void OnActivate()
    {
        base.OnActivate();

        DependencyInjector.MakeDependenciesInjected(this);
        m_carSelection = DynamicModelManager.Get<CarSelection>();
        m_carUpgradeService.UpgradeProcessedEvent += OnUpgradeProcessed;
        m_carUpgradeService.UpgradeTimerChangeEvent += TickUpdate;
    }

    public override void OnDeactivate()
    {
        m_carUpgradeService.UpgradeProcessedEvent -= OnUpgradeProcessed;
        m_carUpgradeService.UpgradeTimerChangeEvent -= TickUpdate;
        base.OnDeactivate();
    }

    private void OnUpgradeProcessed(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        // Closes only when the shown upgrade finishes. The car is compared against the current
        // selection, not m_carId.
        if (m_carSelection != null && carId == m_carSelection.currentCarId && upgradeType == m_upgradeType && upgradeLevel == m_upgradeLevel)
        {
            owner.UnsafeRemove<UIUpgradeSkipModal>();
        }
    }

    private void TickUpdate(float dt)
    {
        // Timer events can arrive before Link creates m_skip.
        if (m_skip != null)
        {
            UpdateSubviews(dt);
            UpgradeButton.UpdateVIPBonusText(vipBonusText);
        }
    }

    public void Link(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        // Shown on the owner canvas with its background and the prefab anchors and offsets.
        Link(carId, upgradeType, upgradeLevel, owner.canvas.transform, false);
    }
        
    public void Link(int carId, UpgradeName upgradeType, int upgradeLevel, Transform resizedParent)
    {
        // Stretched to fill resizedParent, with the background hidden.
        Link(carId, upgradeType, upgradeLevel, resizedParent, true);
    }

    private void Link(int carId, UpgradeName upgradeType, int upgradeLevel, Transform newParent, bool resizeByParent)
    {
        m_carId = carId;
        m_upgradeType = upgradeType;
        m_upgradeLevel = upgradeLevel;
        // Created before TickUpdate(0), which needs m_skip. The zero dt forces the cost to be
        // filled in right away.
        m_skip = new UpgradeSkipInfoProvider(m_carUpgradeService, m_carId, upgradeType, upgradeLevel);
        TickUpdate(0);

        transform.SetParent(newParent);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        UIUtils.SetActive(background, !resizeByParent);

        m_rectTransform.anchorMin = resizeByParent ? Vector2.zero : m_anchorMin;
        m_rectTransform.anchorMax = resizeByParent ? Vector2.one : m_anchorMax;
        m_rectTransform.offsetMin = resizeByParent ? Vector2.zero : m_offsetMin;
        m_rectTransform.offsetMax = resizeByParent ? Vector2.zero : m_offsetMax;
    }

    public override void OnSkipWithADButton()
    {
        m_skip.ProcessAdShow();
    }

    public override void ShowShop()
    {
        // Same shop as the base class, but tagged with the upgrade-skip entry reason.
        UIShopContext.Show(owner, StoreItemType.Hard, UIShopContext.ShopEnteredReasonType.UpgradeSkipDelivery, true);
    }
}
