/*
 * A reward to grant: gold, coins and items, each created empty by default, plus actual gold, coin
 * and experience values.
 */
namespace DB.Meta.SmallSerializables
{
    public class DropReward
    {
        public DropCurrency dropGold { get; set; } = new DropCurrency();
        public DropCurrency dropCoins { get; set; } = new DropCurrency();
        public DropItems dropItems { get; set; } = new DropItems();
        public int actualGold { get; set; }
        public int actualCoins { get; set; }
        public int actualExperience { get; set; }
    }
}
