/*
 * Represents one inventory stack: an id string, a type, a count that never drops below zero, a
 * seen flag and a gacha chance. Add, Remove and Replace all change the count through its clamping
 * setter. Subclasses override the icon and activation behaviour, while the base Activate only
 * credits soft or hard currency through MoneyManager.
 */
using DB;
using DB.Meta;
using DB.Enums;
using UnityEngine;

public class InventoryItem : IViewableItemBase
{
    public InventoryItemType type;
    public string stringId;
    public bool seen;

    private int m_count = 1;

    public int count
    {
        get { return m_count; }
        // Negative values clamp to 0, so Remove(5) on a count of 3 leaves 0, not -2.
        set { m_count = Mathf.Max(0, value); }
    }
    private float m_gachaChance;

    public InventoryItem()
    {
        type = InventoryUtils.GetItemType(stringId);
    }

    public InventoryItem(string stringId, int count)
    {
        this.stringId = stringId;
        this.count = count;
        type = InventoryUtils.GetItemType(stringId);
    }

    /// <summary>
    /// Only Soft and Hard get an id here; any other type leaves stringId null.
    /// </summary>
    public InventoryItem(InventoryItemType itemType, int count)
    {
        type = itemType;
        this.count = count;

        switch (type)
        {
            case InventoryItemType.Soft: stringId = "soft"; break;
            case InventoryItemType.Hard: stringId = "hard"; break;
        }
    }

    public override string ToString()
    {
        return string.Format(
            "InventoryItem type: {0}:, id: {1}, count: {2}"
            , type
            , stringId
            , count);
    }
    public void SetGachaChance(float gachaChance)
    {
        // Capped only from above, so negative values pass through unchanged.
        m_gachaChance = Mathf.Min(100f, gachaChance);
    }
    public float GetGachaCance()
    {
        return m_gachaChance;
    }
    public virtual Sprite GetIcon()
    {
        return InventoryItemIcons.GetSprite(stringId);
    }

    public virtual IViewableItemCard GetCard()
    {
        return InventoryPools.GetItem();
    }

    public virtual Sprite GetBackground()
    {
        return null;
    }

    /// <summary>
    /// Soft counts go to money and Hard counts to gold; every other type does nothing here unless a
    /// subclass overrides this.
    /// </summary>
    public virtual void Activate(ContextOwner owner)
    {
        switch (type)
        {
            case InventoryItemType.Soft:
                MoneyManager.instance.AddMoney(count);
                break;
            case InventoryItemType.Hard:
                MoneyManager.instance.AddGold(count);
                break;
        }
    }

    /// <summary>
    /// Copies only the id, type and count, leaving the seen state and gacha chance as they were; a
    /// null item changes nothing.
    /// </summary>
    public virtual void Replace(InventoryItem item)
    {
        if (item != null)
        {
            stringId = item.stringId;
            type = item.type;
            count = item.count;
        }
    }

    public virtual void Add(int count)
    {
        this.count += count;
    }

    public virtual void Remove(int count)
    {
        this.count -= count;
    }

    public virtual bool IsOver()
    {
        // Because the setter clamps at 0, this is true exactly when the count is 0.
        return count <= 0;
    }

    public virtual bool RemoveAndGetIsOver(int count)
    {
        Remove(count);
        return IsOver();
    }

    public bool IsEnough(float targetCount)
    {
        return count >= targetCount;
    }

    public void SetSeenState(bool seen)
    {
        this.seen = seen;
    }

    public void MarkAsNotSeen()
    {
        SetSeenState(false);
    }

    public void MarkAsSeen()
    {
        SetSeenState(true);
    }

    public string GetLocalizedShortDescription(int count = -1)
    {
        // A negative argument means the stored count is used, while passing 0 shows x0.
        if(count < 0)
            count = m_count;

        string key = string.Empty;
        switch (type)
        {
            case InventoryItemType.Booster:
                key = "#ui_gacha_filter_boosters";
                break;
            case InventoryItemType.CarDrawing:
                key = "#ui_gacha_filter_car_drawings";
                break;
            case InventoryItemType.CarPart:
                key = "#ui_gacha_filter_car_parts";
                break;
            case InventoryItemType.Container:
                key = "#ui_containers";
                break;
            case InventoryItemType.Fuel:
                key = "#ui_gacha_filter_fuel";
                break;
        }
        // Types without a key, such as Soft and Hard, yield an empty string; a Fuel item with
        // count 2 gives its uppercased localized label followed by x2.
        if (!string.IsNullOrEmpty(key))
            return string.Format("{0} x{1}", LocDB.Get(key).ToUpper(), count);
        return string.Empty;
    }

    /// <summary>
    /// A single shared instance, so changing its count through Add or Remove affects every caller
    /// that uses it.
    /// </summary>
    public static readonly InventoryItem Fallback = new InventoryItem(InventoryItemType.Soft, 1250);
}
