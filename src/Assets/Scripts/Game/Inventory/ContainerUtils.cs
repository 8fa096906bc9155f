/*
 * Turns inventory containers into loot. Generate spends containers and draws random drops from the
 * container data, and OpenContainer adds those drops to the inventory and lists them in a modal
 * window. Container data is looked up by string id in BaseModel on each call.
 * ActualizeContainerStates brings the inventory's containers in line with that data.
 */
using System.Collections.Generic;
using DB;
using DB.Enums;
using DB.Meta;
using DI;
using UnityEngine;

public static class ContainerUtils
{
    /// <summary>
    /// Holds drawn items in draw order; GetItems hands out the internal list itself, so changing
    /// that list changes the loot.
    /// </summary>
    public class GeneratedLoot
    {
        private readonly List<InventoryItem> m_items = new List<InventoryItem>();

        public void Add(InventoryItem item)
        {
            m_items.Add(item);
        }

        public bool IsEmpty()
        {
            return m_items.Count == 0;
        }

        public List<InventoryItem> GetItems()
        {
            return m_items;
        }
    }

    // Containers that the data no longer knows cannot be opened: drop them; the others take their type from the data.
    public static void ActualizeContainerStates()
    {
        foreach (var item in Inventory.instance.Get(InventoryItemType.Container))
        {
            var meta = FindContainerMetaGrom(item.stringId);
            if (meta == null)
            {
                Debug.LogWarning("[Inventory] Unknown container removed: " + item.stringId);
                Inventory.instance.RemoveAbsolute(item);
            }
            else if (item is InventoryItemContainer container)
            {
                // Only InventoryItemContainer items carry a type; other container items are left
                // as they are.
                container.containerType = meta.type;
            }
        }
    }

    public static string MakePrePackContainerNameForChapter(int chapterId, int count)
    {
        // Example: chapter 5001 and count 3 give the container prefix, then prepack_5001, then the
        // separator, then 3.
        return InventoryIDs.CONTAINER_PREFIX + "prepack_" + chapterId + InventoryIDs.SEPARATOR + count;
    }

    public static ContainerType GetContainerType(string stringId)
    {
        var meta = FindContainerMetaGrom(stringId);
        // A container with no data reports None.
        return meta != null ? meta.type : ContainerType.None;
    }

    public static ContainerMetaGrom FindContainerMetaGrom(string stringId)
    {
        return DependencyInjector.Resolve<BaseModel>().Get<ContainerMetaGrom>(meta => meta.stringId == stringId);
    }

    // Spends count containers of the inventory and draws their loot (not yet added).
    public static GeneratedLoot Generate(string containerStringId, int count)
    {
        var loot = new GeneratedLoot();
        // If the inventory cannot spend count containers, the loot stays empty.
        if (!Inventory.instance.Spend(containerStringId, count))
        {
            return loot;
        }
        var meta = FindContainerMetaGrom(containerStringId);
        if (meta == null)
        {
            return loot;
        }
        // Each container yields dropsCount draws, so count 2 with dropsCount 3 gives 6 items.
        for (int i = 0; i < count * meta.dropsCount; i++)
        {
            // A uniform pick over all drops; the int Random.Range excludes its upper bound, so the
            // index stays inside the list.
            var drop = meta.drops[Random.Range(0, meta.drops.Count)];
            loot.Add(InventoryUtils.Create(InventoryUtils.GenerateRandomIfNeed(drop.stringId), drop.count));
        }
        return loot;
    }

    public static void OpenContainer(ContextOwner owner, string containerStringId)
    {
        var items = Generate(containerStringId, 1).GetItems();
        // AddItems stacks later drops onto the first one of an id
        var lines = items.ConvertAll(item => item.stringId + " x" + item.count);
        Inventory.instance.AddItems(items);
        UIModalWindowContext.ShowLocalized(owner, LocDB.Get("#ui_container_opened_title"), string.Join("\n", lines), LocDB.Get("#ui_ok"), null, null, null);
    }
}
