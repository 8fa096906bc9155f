namespace DB.Meta
{
    // id is the chapter id (see CampaignsIds)
    public class RaceChainMetaGrom : IDbItem
    {
        public int id { get; set; }
        public int bossId { get; set; }
    }
}
