/*
 * A free race checkpoint record with its compensation reward.
 */
using DB.Meta.SmallSerializables;

namespace DB.Meta
{
    public class FreeRaceCheckpointMetaGrom : IDbItem
    {
        public int id { get; set; }
        public DropReward compensation { get; set; }
    }
}
