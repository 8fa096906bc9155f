/*
 * A shop screen pushed onto a ContextOwner, holding the store tab and entry reason it was opened
 * for.
 */
using DB.Meta;
using UI.Context;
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

    // opened from modal windows too: it shows above them
    public override ContextPreferredOrder preferredDisplayOrder
    {
        get { return ContextPreferredOrder.ModalWindow; }
    }

    public static void Show(ContextOwner owner, StoreItemType tab, ShopEnteredReasonType reason, bool animated)
    {
        var shop = owner.Push<UIShopContext>();
        // Set after Push returns, so OnActivate runs while tab and reason still hold their
        // defaults.
        shop.tab = tab;
        shop.reason = reason;
        Debug.Log(string.Format("[Shop] opened on {0} ({1})", tab, reason));
    }
}
