/*
 * Sets the contract for an item card view. Set fills the card from an item and its owner, and then
 * the card takes counts, a drop chance and filter checks. Release frees it at the end.
 */
using UnityEngine;

public interface IViewableItemCard
{
    void Set(IViewableItemBase item, ContextOwner owner);
    Transform GetTransform();
    Transform GetMainView();
    string GetStringId();
    void SetCount(int value);
    void SetCountActive(bool value);
    void SetDropChance(int percent);
    bool IsFiltered(InventoryFilterType filterType);
    void Release();
}
