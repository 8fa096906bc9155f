/*
 * One level of one upgrade type for one car: rating, setup time, parts needed, cost and specs. As
 * an IUpgrade, it returns itself as its base data.
 */
namespace DB.Meta
{
    public class UpgradeMetaGrom : IUpgrade
    {
        public int carId { get; set; }
        public UpgradeName type { get; set; }
        public int level { get; set; }
        public float rating { get; set; }
        public int actualSetupTime { get; set; }
        public int partsCount { get; set; }
        public int cost { get; set; }
        public CarSpecs specs { get; set; }

        public UpgradeMetaGrom baseUpgradeData
        {
            get { return this; }
        }
    }
}
