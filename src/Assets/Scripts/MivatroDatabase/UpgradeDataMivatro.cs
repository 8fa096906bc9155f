/*
 * Holder for car specs and upgrade rows, deserialized as one block.
 */
using System.Collections.Generic;
using DB.Meta;

namespace MivatroDatabase
{
    public class UpgradeDataMivatro
    {
        public List<CarSpecs> cars { get; set; }
        public List<UpgradeMetaGrom> upgrades { get; set; }
    }
}
