/*
 * Upgrade states, from Locked to Installed in declaration order.
 */
namespace DB.Meta
{
    public enum CarUpgradeState
    {
        Locked,
        Unlocked,
        Collected,
        InProcess,
        Processed,
        Installed
    }
}
