/*
 * A MonoBehaviour that shows a list of viewable items as cards under container. Link stores the
 * owner and calls Fill, which keeps the list, hides existing InventoryItemCard children, then
 * rebuilds: old cards are released, a card is taken from each item and parented, the stored filter
 * is applied, and the container can hide when empty. ChangeItem updates one card's count or
 * rebuilds, and disabling clears the cards unless dontClearOnDisable is set.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Collections.ObjectModel;

public class ItemsViewer : MonoBehaviour
{
    [Space(10f)]
    public Transform container;
    public bool hideIfEmpty;
    public bool dontClearOnDisable;
    /// <summary>
    /// Cards currently shown, in item order; each is released by Clear.
    /// </summary>
    protected readonly List<IViewableItemCard> m_items = new List<IViewableItemCard>();
    private List<IViewableItemBase> m_inventoryItems;

    private InventoryFilterType m_filterType;

    private ContextOwner m_owner;

    public ReadOnlyCollection<IViewableItemCard> items => m_items.AsReadOnly();

    protected virtual void Init()
    {
        foreach (Transform item in container)
        {
            if (item.GetComponent<InventoryItemCard>() != null)
            {
                UIUtils.SetActive(item, false);
            }
        }
    }

    private static List<IViewableItemBase> Convert(List<InventoryItem> inventoryItems)
    {
        // A null or empty input becomes an empty list, so Fill always gets a list.
        if (inventoryItems.IsNullOrEmtpy())
            return new List<IViewableItemBase>();
        return inventoryItems.ConvertAll((item) => (IViewableItemBase)item);
    }

    public virtual void Link(ContextOwner owner, List<InventoryItem> inventoryItems)
    {
        Link(owner, Convert(inventoryItems));
    }

    public virtual void Link(ContextOwner owner, List<IViewableItemBase> inventoryItems)
    {
        // The owner must be set before Fill, because AddItem passes it to each card.
        m_owner = owner;
        Fill(inventoryItems);
    }

    public virtual void SetCountsActive(bool value)
    {
        foreach (var item in m_items)
        {
            if(item != null)
                item.SetCountActive(value);
        }
    }

    public virtual void Fill(List<InventoryItem> inventoryItems)
    {
        Fill(Convert(inventoryItems));
    }

    public void FillByGachaChances(List<InventoryItem> inventoryItems, bool showCount = true)
    {
        // Pairs cards with items by index, so inventoryItems needs at least as many entries as
        // there are cards; each chance is rounded to an integer.
        for(int i = 0; i < m_items.Count; ++i)
        {
            var card = m_items[i];
            card.SetDropChance(Mathf.RoundToInt(inventoryItems[i].GetGachaCance()));
            card.SetCountActive(showCount);
        }
    }

    public virtual void Fill(List<IViewableItemBase> inventoryItems)
    {
        m_inventoryItems = inventoryItems;
        Init();
        Fill();
    }

    protected virtual void OnDisable()
    {
        if (!dontClearOnDisable)
        {
            Clear();
        }
    }

    protected virtual void Fill()
    {
        Clear();

        UIUtils.SetActive(container, true);

        if (m_inventoryItems != null)
        {
            foreach (var item in m_inventoryItems)
            {
                AddItem(item);
            }

            ApplyCurrentFilter();
        }

        if (hideIfEmpty)
        {
            UIUtils.SetActive(container, (m_items.Count > 0));
        }
    }

    protected virtual IViewableItemCard GetItem(IViewableItemBase item)
    {
        return item.GetCard();
    }

    protected virtual void AddItem(IViewableItemBase item)
    {
        var view = GetItem(item);
        // Items that give no card are skipped and not tracked.
        if (view == null)
            return;
        view.Set(item, m_owner);
        var itemTr = view.GetTransform();
        itemTr.SetParent(container);
        itemTr.SetLocalZ(0.0f);
        itemTr.localScale = Vector3.one;

        m_items.Add(view);
    }

    protected virtual void ReleaseItem(IViewableItemCard item)
    {
        if (item != null)
            item.Release();
    }

    public void Clear()
    {
        m_items.ForEach(ReleaseItem);
        m_items.Clear();
    }

    public void ChangeItem(InventoryItem inventoryItem)
    {
        if (inventoryItem == null)
            return;

        var count = inventoryItem.count;

        // Cards are matched by string id, first match only.
        var itemCard = m_items.Find(target => target.GetStringId() == inventoryItem.stringId);
        if (itemCard == null)
        {
            // An unknown item with a positive count triggers a full rebuild from the stored list;
            // with zero or less it is ignored.
            if (count > 0)
                Fill();
            return;
        }

        itemCard.SetCount(count);

        // A card whose count drops to zero or below is released and removed from the list.
        if (count <= 0)
        {
            ReleaseItem(itemCard);
            m_items.Remove(itemCard);
        }
    }

    private void ApplyCurrentFilter()
    {
        ApplyFilter(m_filterType);
    }

    public void ApplyFilter(InventoryFilterType filterType)
    {
        // The filter is stored as well as applied, so the next Fill reapplies it.
        m_filterType = filterType;
        if (m_items != null)
        {
            foreach (var item in m_items)
            {
                UIUtils.SetActive(item.GetTransform(), item.IsFiltered(m_filterType));
            }
        }

        // container must be a RectTransform for this cast; the layout is rebuilt at once so hidden
        // cards free their space.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)container);
    }
}
