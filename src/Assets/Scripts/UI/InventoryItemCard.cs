/*
 * Displays one inventory item as a UI card: icon, background, count, name and description badges,
 * plus extras for car drawings, car parts, boosters and containers. Set copies the item's data
 * into fields and builds the name and description strings. UpdateState then redraws every badge
 * from those fields, so it can be called again later, as OnClick does after activating the item.
 * Release returns the card to InventoryPools instead of destroying it.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using Enums = DB.Enums;
using DB.Meta;
using DB.Meta.SmallSerializables;
using DI;
using UnityEngine.UI;

public class InventoryItemCard : MonoBehaviour, IViewableItemCard
{
	public Image backImage;
	public Image icon;

	[Header("Item Info")]
	public bool hideCountLessThan2;
	public TextBadge countBadge;
	public TextBadge nameBadge;
	public TextBadge descriptionBadge;
	public TextBadge description2Badge;
	public TextBadge dropChanceBadge;
	[HideInInspector][Header("Custom")]
	public Enums.InventoryItemType type;
	public GameObject notifier;

	/// <summary>
	/// Holds the count last passed to SetCount; UpdateState formats and shows it.
	/// </summary>
	protected int m_count = 0;

	protected InventoryItem m_item;
    protected ContextOwner m_owner;

    [Header("Car Drawings")]
    public GameObject collectedNotifier;
    /// <summary>
    /// Car id taken from a car drawing item. UpdateState reads it only when type is CarDrawing, so
    /// for other types it may still hold an earlier item's id.
    /// </summary>
    private int m_carId;

    [Header("Car Part")]
    public UpgradeLevelBadge upgradeLevelBadge;

    [Header("Container")]
    public bool showContainerName;

    private string m_nameString;
    private string m_descriptionString;

    public int count
    {
        get { return m_count; }
    }

    public InventoryItem inventoryItem
    {
        get { return m_item; }
    }

    public Transform GetTransform()
    {
        return transform;
    }

	public virtual void Release()
    {
        InventoryPools.PutItem(this);
    }

	public virtual void Set(InventoryItem item)
	{
        Set(item, null);
	}

    public bool IsFiltered(InventoryFilterType filterType)
    {
        // Items with a zero or negative count never pass a filter.
        return inventoryItem.count > 0 && InventoryUtils.IsFiltered(inventoryItem, filterType);
    }

    public virtual void Set(IViewableItemBase viewableItem, ContextOwner owner)
    {
        // A null item returns before any field changes, so the card keeps showing its previous
        // item. A non-InventoryItem argument makes the cast throw.
        InventoryItem item = (InventoryItem)viewableItem;
        if (item == null)
        {
            return;
        }
        m_owner = owner;
        m_item = item;
        type = m_item.type;
        UIUtils.SetActive(notifier, !m_item.seen);
        SetImage(m_item.GetIcon());
        SetCount(m_item.count);
        SetBackground(m_item.GetBackground());

        // Cleared on every Set, so a card that is set again carries no name or description from
        // its earlier item.
        m_nameString = null;
        m_descriptionString = null;

        // Stays false for types the switch does not list, and for listed types whose object is not
        // the expected subclass. Those items are logged but still drawn.
        bool isValidItem = false;
        switch (item.type)
        {
            case Enums.InventoryItemType.CarDrawing:
                var carDrawingItem = item as InventoryItemCarDrawing;
                if (carDrawingItem != null)
                {
                    isValidItem = true;
                    m_carId = carDrawingItem.carId;
                    m_nameString = CarDrawingsAndPartsUtils.GetCarName(m_carId);
                    if (descriptionBadge != null)
                    {
                        m_descriptionString = LocDB.Get("#ui_car_drawing_description");
                    }
                }
                break;
            case Enums.InventoryItemType.CarPart:
                var carPartItem = item as InventoryItemCarPart;
                if (carPartItem != null)
                {
                    isValidItem = true;
                    if (upgradeLevelBadge != null)
                    {
                        upgradeLevelBadge.Set(carPartItem.upgradeLevel);
                    }
                    if (descriptionBadge != null)
                    {
                        m_descriptionString = LocDB.Get("#ui_car_parts_description");
                    }
                }
                break;
            case Enums.InventoryItemType.Booster:
                var boosterItem = item as InventoryItemBooster;
                if (boosterItem != null)
                {
                    isValidItem = true;
                    var boosterType = boosterItem.boosterType;

                    // Only these two booster types get a short name. For any other type the empty
                    // string hides the name badge in UpdateState.
                    var boosterTypeToNameMap = new Dictionary<Enums.BoosterType, string>
                    {
                        { Enums.BoosterType.NitroAdd, "x2" },
                        { Enums.BoosterType.NitroRecovery2, "x4" }
                    };

                    m_nameString = boosterTypeToNameMap.ContainsKey(boosterType) ? boosterTypeToNameMap[boosterType] : string.Empty;

                    if ( descriptionBadge != null )
                    {
                        var model = DependencyInjector.Resolve<BaseModel>();
                        // The description comes from the first BoosterMetaGrom of the same type.
                        // If none exists, the description stays null and its badge is hidden.
                        var query = model.QueryAll<BoosterMetaGrom>();
                        var boosterMetaGrom = query.Find(booster => booster.type == boosterType);
                        if (boosterMetaGrom != null)
                        {
                            m_descriptionString = boosterMetaGrom.GetDescription();
                        }
                    }
                }
                break;
            case Enums.InventoryItemType.Container:
                var containerItem = item as InventoryItemContainer;
                if (containerItem != null)
                {
                    isValidItem = true;
                    // With showContainerName off the name stays null, so the name badge is hidden.
                    m_nameString = showContainerName ? containerItem.containerType.ToString() : m_nameString;
                }
                break;
            case Enums.InventoryItemType.Fuel:
                isValidItem = true;
                if (descriptionBadge != null)
                {
                    m_descriptionString = LocDB.Get("#ui_fuel_description");
                }
                break;

            case Enums.InventoryItemType.Soft:
            case Enums.InventoryItemType.Hard:
                isValidItem = true;
                break;
        }

        if (!isValidItem)
        {
            LogErrorItem(item);
        }
        
        UpdateState();
	}

    void LogErrorItem(InventoryItem item)
    {
       Debug.LogErrorFormat("[Inventory] Invalid inventory item: {0} with type: {1}", item.stringId, item.type);
    }

	public virtual void SetImage(Sprite sprite)
	{
		if (icon != null)
		{
			icon.sprite = sprite;
		}
	}

	public virtual void SetBackground(Sprite sprite)
	{
		if (backImage != null)
		{
			backImage.sprite = sprite;
		}
	}
	
	public virtual void SetCount(int value)
	{
		m_count = value;
	}

	public virtual void UpdateState()
	{
        // These start hidden on every redraw; only the car drawing branch turns the collected
        // notifier back on.
        UIUtils.SetActive(collectedNotifier, false);
        UIUtils.SetActive(descriptionBadge, false);
        UIUtils.SetActive(description2Badge, false);
        UIUtils.SetActive(dropChanceBadge, false);

        var countText = m_count.ToString();
        UIUtils.SetActive(upgradeLevelBadge, type == Enums.InventoryItemType.CarPart);
        switch (type)
        {
            case Enums.InventoryItemType.CarDrawing:
                // Example: 3 drawings of a car whose maximum is 10 show as "3/10".
                countText = string.Format("{0}/{1}", m_count, CarDrawingsAndPartsUtils.GetDrawingsMaxCount(m_carId));
                UIUtils.SetActive(collectedNotifier, CarDrawingsAndPartsUtils.IsCollected(m_carId));
                break;
            case Enums.InventoryItemType.CarPart:
                if (description2Badge != null)
                {
                    description2Badge.Set("1-5", true);
                }
                break;
        }
        if (countBadge != null)
        {
            countBadge.Set(countText, true);
            // With hideCountLessThan2 set, counts of 0 and 1 are written but the badge is hidden.
            if (m_count < 2 && hideCountLessThan2)
            {
                countBadge.SetActive(false);
            }
        }

        if (nameBadge != null)
        {
            nameBadge.Set(m_nameString, true);
            // A null or empty name hides the badge instead of showing blank text.
            nameBadge.SetActive(!m_nameString.IsNullOrEmtpy());
        }
        if (descriptionBadge != null)
        {
            descriptionBadge.Set(m_descriptionString, true);
            descriptionBadge.SetActive(!m_descriptionString.IsNullOrEmtpy());
        }
	}

    /// <summary>
    /// Only writes the percent text, so 25 becomes "25%". It does not change whether the badge is
    /// active, and UpdateState hides the badge on each redraw.
    /// </summary>
    public virtual void SetDropChance(int percent)
    {
        if (dropChanceBadge != null)
        {
            dropChanceBadge.Set(string.Format("{0}%", percent), true);
        }
    }

    private bool m_showCount = true;
	public void SetCountActive( bool value )
	{
		m_showCount = value;
		
		countBadge.SetActive(m_showCount);
	}

	public virtual void OnClick()
	{
		if (m_item != null)
		{
			// Activation uses the owner passed to Set. The redraw reuses the cached count and
			// strings instead of reading them again from the item.
			m_item.Activate(m_owner);
			UpdateState();
		}
	}

	public virtual Transform GetMainView()
	{
		return icon.transform;
	}

	public virtual Transform GetCaption()
	{
		return null;
	}

	public virtual string GetStringId()
	{
		// Null when no item has been set.
		return m_item != null ? m_item.stringId : null;
	}
}
