/*
 * Works out an offer's discount against the regular store item it refers to, using item prices
 * read through BaseModel.
 */
using DB;
using MivatroDatabase;
using UnityEngine;

namespace Shop.SpecialOffers
{
    public class SpecialOfferDiscountAlgorithm
    {
        private readonly BaseModel m_model;

        public SpecialOfferDiscountAlgorithm(BaseModel model)
        {
            m_model = model;
        }

        // how much cheaper the offer is than the regular store item it stands for
        public int CalcDiscountPercent(StoreItemMetaMivatro shopItem)
        {
            var regularItem = m_model.GetById<StoreItemMetaMivatro>(shopItem.regularItemId);
            // A missing regular item, such as id 0 or an unknown id, or a non-positive price gives
            // 0, which also avoids dividing by zero.
            if (regularItem == null || regularItem.price <= 0)
            {
                return 0;
            }
            // A regular price of 10 and an offer price of 7.5 give 25. An offer that costs more
            // than the regular item gives a negative value.
            return Mathf.RoundToInt(100f * (regularItem.price - shopItem.price) / regularItem.price);
        }
    }
}
