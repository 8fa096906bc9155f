/*
 * An amount of one currency inside a DropReward.
 */
namespace DB.Meta.SmallSerializables
{
    public class DropCurrency
    {
        public int amount { get; set; }
    }
}
