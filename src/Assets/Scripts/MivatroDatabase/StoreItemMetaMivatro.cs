using DB;
using DB.Meta;

namespace MivatroDatabase
{
    public class StoreItemMetaMivatro : IDbItem
    {
        public int id { get; set; }
        public string name { get; set; }
        public StoreItemType itemType { get; set; }
        public int carId { get; set; }
        public float price { get; set; }
        // the regular store item an offer is cheaper than (0: none)
        public int regularItemId { get; set; }
        public int timeoutMinutes { get; set; }
    }
}
