/*
 * Row for one shipping option: shows its name, cost and delivery time, and on click makes it the
 * market's shipping choice.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class ShippingItemHolder : ItemHolder<ShippingOption>
    {
        public Image logo;
        public Text title;
        public Text cost;
        public Text delivery;

        public override void RefreshViews()
        {
            base.RefreshViews();

            logo.sprite = item.icon;

            title.text = item.shippingName.ToUpper();
            // Percentage options add their rate: cost 0.1 on a 200 subtotal reads $20 (10% OF
            // PURCHASE PRICE); flat fees show the dollar amount alone.
            cost.text = "$" + Market.Instance.GetShippingCostForOption(item) + (item.flatFee ? "" : " (" + (int)(item.cost * 100) + "% OF PURCHASE PRICE)");
            delivery.text = Market.Instance.GetDeliverySpeedForOption(item);
        }

        public void OnClick()
        {
            // Set before the event so handlers that refresh prices already see the new option.
            Market.Instance.Shipping = item;
            EventHandler.ExecuteEvent((listAdapter as MarketShippingDetailsUI).app.market.gameObject, "SetShippingOption", item);
        }
    }
}
