/*
 * Represents a loot container in the inventory, with its container type either given or looked up
 * from the string id. Opening without an owner generates one container's loot and adds it straight
 * to the inventory; with an owner, opening is handed to ContainerUtils.
 */
using DB;
using DB.Enums;
using DB.Meta.SmallSerializables;
using UI;
using UnityEngine;

public class InventoryItemContainer : InventoryItem
{
    public ContainerType containerType;

    public InventoryItemContainer()
    {
        type = InventoryItemType.Container;
    }

    public InventoryItemContainer(string stringId, ContainerType containerType, int count = 1)
    {
        type = InventoryItemType.Container;
        this.count = count;
        this.containerType = containerType;
        this.stringId = stringId;
    }

    public InventoryItemContainer(string stringId, int count = 1)
    {
        type = InventoryItemType.Container;
        this.count = count;
        containerType = ContainerUtils.GetContainerType(stringId);
        this.stringId = stringId;
    }

    /// <summary>
    /// The icon comes from containerType, so the type given to the three-argument constructor
    /// decides the picture even if it disagrees with stringId.
    /// </summary>
    public override Sprite GetIcon()
    {
        return InventoryItemIcons.GetSprite(InventoryIDs.GetContainerStringId(containerType));
    }

    public override void Activate(ContextOwner owner)
    {
        Open(owner);
    }

    public void Open()
    {
        Open(null);
    }

    public void SilentOpenAll()
    {
        // Opens once per unit of count; count itself is not decremented here.
        for (int i = count; i > 0; i--)
            Open(null);
    }

    public void Open(ContextOwner owner)
    {
        if (owner == null)
        {
            var generatedLoot = ContainerUtils.Generate(stringId, 1);
            if (!generatedLoot.IsEmpty())
            {
                Inventory.instance.AddItems(generatedLoot.GetItems());
            }
        }
        else
        {
            ContainerUtils.OpenContainer(owner, stringId);
        }
    }
}
