/*
 * A story reward record: an id and the DropReward to grant.
 */
using DB.Meta.SmallSerializables;

namespace DB.Meta
{
    public class GameStoryReward : IDbItem
    {
        public int id { get; set; }
        public DropReward reward { get; set; }
    }
}
