using DB.Meta;
using UnityEngine;

public class UIShopContext : BaseContext
{
    public enum ShopEnteredReasonType
    {
        None,
        UpgradeBuying,
        UpgradeSkipDelivery
    }

    public StoreItemType tab { get; private set; }
    public ShopEnteredReasonType reason { get; private set; }

    public static void Show(ContextOwner owner, StoreItemType tab, ShopEnteredReasonType reason, bool animated)
    {
        var shop = owner.Push<UIShopContext>();
        shop.tab = tab;
        shop.reason = reason;
        Debug.Log(string.Format("[Shop] opened on {0} ({1})", tab, reason));
    }
}
