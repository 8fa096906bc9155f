/*
 * Lets any upgrade expose its underlying UpgradeMetaGrom record.
 */
namespace DB.Meta
{
    public interface IUpgrade
    {
        UpgradeMetaGrom baseUpgradeData { get; }
    }
}
