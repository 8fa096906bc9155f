using DB.Meta.SmallSerializables;

namespace DB.Meta
{
    // id is the player level the reward is for
    public class LevelRewardMetaGrom : IDbItem
    {
        public int id { get; set; }
        public DropReward reward { get; set; }
    }
}
