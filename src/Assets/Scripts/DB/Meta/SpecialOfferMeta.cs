using System.Collections.Generic;

namespace DB.Meta
{
    public class SpecialOfferMeta : IDbItem
    {
        public int id { get; set; }
        public int shopItemId { get; set; }
        public int category { get; set; }
        public bool singleton { get; set; }
        public List<SpecialOfferOpenCondition> openConditions { get; set; }

        // only one actual offer of a singleton offer's category at a time
        public bool IsSingletonOffer()
        {
            return singleton;
        }
    }
}
