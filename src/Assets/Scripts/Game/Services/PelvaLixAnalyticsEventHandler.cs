/*
 * Provides analytics calls for gacha containers, inventory changes and detail purchases. Each
 * method only writes a Debug.Log line with its arguments, so nothing is sent anywhere.
 */
using DB.Meta;
using UnityEngine;

public class PelvaLixAnalyticsEventHandler
{
    public void SendGachaContainerUsed(string stringId, int count)
    {
        Debug.Log("[Analytics] SendGachaContainerUsed " + stringId + " x" + count);
    }

    public void SendGachaInventoryAdd(string stringId, int count)
    {
        Debug.Log("[Analytics] SendGachaInventoryAdd " + stringId + " x" + count);
    }

    public void SendGachaInventoryRemove(string stringId, int count)
    {
        Debug.Log("[Analytics] SendGachaInventoryRemove " + stringId + " x" + count);
    }

    public void SendDetailBuying(int carId, int upgradeLevel, UpgradeName upgradeType, int goldBefore)
    {
        Debug.Log("[Analytics] SendDetailBuying car " + carId + " " + upgradeType + " level " + upgradeLevel + ", gold before " + goldBefore);
    }
}
