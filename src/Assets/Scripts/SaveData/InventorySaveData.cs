using System.Collections.Generic;
using DI;

namespace SaveData
{
    public class InventorySaveData
    {
        public bool startingContainerReceived;
        public List<InventoryItem> items = new List<InventoryItem>();

        public List<InventoryItem> Get()
        {
            return items;
        }

        // Stored as plain items; Inventory.FixInventory turns them back into their typed classes.
        public void Set(List<InventoryItem> newItems)
        {
            items = newItems.ConvertAll(item => new InventoryItem(item.type, item.count) { stringId = item.stringId, seen = item.seen });
            Save();
        }

        public void SetStartingContainerReceived()
        {
            startingContainerReceived = true;
            Save();
        }

        private void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
