/*
 * A special-offer banner that fills the offer's localized name and its discount text, and closes
 * through Back.
 */
using DI;
using MivatroDatabase;
using TMPro;

namespace UI.Context
{
    public class UISpecialOfferBannerContext : BaseContext
    {
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI discountText;

        public void Link(StoreItemMetaMivatro storeItem)
        {
            UIUtils.SetTextLocTag(nameText, "#store_item_" + storeItem.name);
            int discount = DependencyInjector.Resolve<SpecialOffersManager>().CalcDiscountPercent(storeItem);
            // The discount text is hidden unless the discount is positive.
            UIUtils.SetActive(discountText, discount > 0);
            // The text is formatted even when hidden, so it always holds the latest value.
            UIUtils.SetTextLocTagFormat(discountText, "#ui_special_offer_discount", discount);
        }

        public void CloseButton()
        {
            Back();
        }
    }
}
