/*
 * Met when the player level is at least minLevel: level 5 meets minLevel 5.
 */
using SaveData;

namespace DB.Meta
{
    public class SpecialOfferOpenCondition
    {
        public int minLevel { get; set; }

        public bool IsSatisfied(PlayerManager playerManager, SaveDataProxy saveDataProxy)
        {
            return playerManager.level >= minLevel;
        }
    }
}
