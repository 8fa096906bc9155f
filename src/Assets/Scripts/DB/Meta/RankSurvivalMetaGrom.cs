/*
 * A named rank record with the reward GrantRankReward hands out.
 */
using DB.Meta.SmallSerializables;

namespace DB.Meta
{
    public class RankSurvivalMetaGrom : IDbItem
    {
        public int id { get; set; }
        public string name { get; set; }
        public DropReward reward { get; set; }
    }
}
