/*
 * Callers set it up through ShowHardWithMessage, which pushes the window and stores the cost and
 * callbacks. Title and captions are loc keys, while the message is shown as given.
 */
using System;
using DB.Meta;
using TMPro;

// Asks to buy something for gold; OK hands over to the caller, which spends the gold.
public class UIModalBuyForCashContext : BaseContext
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI message;
    public TextMeshProUGUI cost;
    public TextMeshProUGUI okCaption;
    public TextMeshProUGUI cancelCaption;

    private int m_cost;
    private Action m_onOk;
    private Action m_onCancel;
    private bool m_showShopIfShort;

    public static void ShowHardWithMessage(int cost, ContextOwner owner, string titleLocKey, string message, string okLocKey,
        string cancelLocKey, Action onOk, Action onCancel, bool showShopIfShort)
    {
        var modal = owner.Push<UIModalBuyForCashContext>();
        modal.m_cost = cost;
        modal.m_onOk = onOk;
        modal.m_onCancel = onCancel;
        modal.m_showShopIfShort = showShopIfShort;
        UIUtils.SetTextLocTag(modal.title, titleLocKey);
        UIUtils.SetText(modal.message, message);
        UIUtils.SetText(modal.cost, cost.FormatCash());
        UIUtils.SetTextLocTag(modal.okCaption, okLocKey);
        UIUtils.SetTextLocTag(modal.cancelCaption, cancelLocKey);
    }

    public void OnOkClick()
    {
        // The window closes first, so anything opened next shows without it.
        Back();
        // Example: a cost of 50 with 30 gold opens the gold shop and skips onOk when
        // showShopIfShort is set; without it, onOk runs whatever the gold.
        if (m_showShopIfShort && MoneyManager.instance.totalGold < m_cost)
        {
            UIShopContext.Show(owner, StoreItemType.Hard, UIShopContext.ShopEnteredReasonType.None, true);
            return;
        }
        m_onOk.Call();
    }

    public void OnCancelClick()
    {
        Back();
        // Cancel always closes the window and then runs onCancel.
        m_onCancel.Call();
    }
}
