/*
 * The saved inventory and a flag for the starting container. Both setters write the block
 * immediately.
 */
using System.Collections.Generic;
using DI;
using Newtonsoft.Json;

namespace SaveData
{
    public class InventorySaveData
    {
        public bool startingContainerReceived;
        /// <summary>
        /// With TypeNameHandling.Auto, Json.NET writes a $type for any item whose runtime type
        /// differs from InventoryItem, so subclasses load back as themselves.
        /// </summary>
        [JsonProperty(ItemTypeNameHandling = TypeNameHandling.Auto)]
        public List<InventoryItem> items = new List<InventoryItem>();

        public List<InventoryItem> Get()
        {
            // This is the live list, so direct changes to it reach disk only at the next Set or
            // SetStartingContainerReceived.
            return items;
        }

        public void Set(List<InventoryItem> newItems)
        {
            items = newItems;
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
