/*
 * A car record; drawingsCount is how many drawings CarDrawingsAndPartsUtils requires to obtain the
 * car.
 */
namespace DB.Meta
{
    public class PlayerCarMetaGrom : IDbItem
    {
        public int id { get; set; }
        public string name { get; set; }
        public int level { get; set; }
        public int stageId { get; set; }
        public int drawingsCount { get; set; }
    }
}
