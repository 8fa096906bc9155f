/*
 * An inventory item record: id, string id, item kind and cost value.
 */
using DB.Enums;

namespace DB.Meta
{
    public class InventoryMetaGrom : IDbItem
    {
        public int id { get; set; }
        public string stringId { get; set; }
        public InventoryItemType type { get; set; }
        public int costValue { get; set; }
    }
}
