/*
 * Holds a fuel stack whose constructors set the type without parsing the id; activating it hands
 * off to InventoryUtils to try restoring fuel from the inventory.
 */
using DB;
using DB.Enums;
using UI;

public class InventoryItemFuel : InventoryItem
{
    public InventoryItemFuel()
    {
        type = InventoryItemType.Fuel;
    }

    public InventoryItemFuel(string stringId, int count)
    {
        type = InventoryItemType.Fuel;
        this.count = count;
        this.stringId = stringId;
    }

    public override void Activate(ContextOwner owner)
    {
        InventoryUtils.TryRestoreFuelFromInventory(owner);
    }
}
