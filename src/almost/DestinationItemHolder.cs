/*
 * Row for one shop in the destination picker; clicking it sets the market's destination and raises
 * SetOrderDestination on the market object.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{

    public class DestinationItemHolder : ItemHolder<Shop>
    {
        public Text destinationName;

        public override void RefreshViews()
        {
            base.RefreshViews();
            destinationName.text = item.ShopName;
        }

        public void OnClick()
        {
            Market.Instance.DestinationShop = item;
            // Needs its list adapter to be a MarketDestinationDetailsUI, whose app leads to the
            // market object.
            EventHandler.ExecuteEvent((listAdapter as MarketDestinationDetailsUI).app.market.gameObject, "SetOrderDestination", item);
        }
    }
}
