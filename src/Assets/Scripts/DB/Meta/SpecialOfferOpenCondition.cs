using SaveData;

namespace DB.Meta
{
    public class SpecialOfferOpenCondition
    {
        public int minLevel { get; set; }
        // the offer opens only after this one has been shown (0: no such need)
        public int shownOfferId { get; set; }

        public bool IsSatisfied(PlayerManager playerManager, SaveDataProxy saveDataProxy)
        {
            if (playerManager.level < minLevel)
            {
                return false;
            }
            return shownOfferId == 0 || saveDataProxy.Get<SpecialOffersSaveData>().shownOffersIds.Contains(shownOfferId);
        }
    }
}
