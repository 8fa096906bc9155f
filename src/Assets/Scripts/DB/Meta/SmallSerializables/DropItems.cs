/*
 * The item part of a reward: a container id, a car part and item stacks. It counts as empty only
 * when all three are missing.
 */
using System.Collections.Generic;

namespace DB.Meta.SmallSerializables
{
    public class DropItems
    {
        public string containerId { get; set; }
        public DropCarPart carPart { get; set; } = new DropCarPart();
        public List<DropItem> items { get; set; } = new List<DropItem>();

        public bool isEmpty
        {
            get { return string.IsNullOrEmpty(containerId) && carPart.isEmpty && items.Count == 0; }
        }
    }
}
