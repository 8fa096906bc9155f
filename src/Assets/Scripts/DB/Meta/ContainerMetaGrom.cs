using System.Collections.Generic;
using DB.Enums;
using DB.Meta.SmallSerializables;

namespace DB.Meta
{
    // Opening one container draws dropsCount items, each one of drops at random.
    public class ContainerMetaGrom : IDbItem
    {
        public int id { get; set; }
        public string stringId { get; set; }
        public ContainerType type { get; set; }
        public int dropsCount { get; set; }
        public List<DropItem> drops { get; set; }
    }
}
