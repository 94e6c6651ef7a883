/*
 * Lists past orders for a MarketApp: selecting one shows that order's history, and clearing the
 * selection (index -1) shows the cart instead.
 */
using System.Collections.Generic;

namespace almost
{
    public class OrderHistoryList : ListAdapter<OrderData>
    {
        MarketApp app;

        public void Setup(MarketApp app, List<OrderData> data)
        {
            this.app = app;
            // Starts with no row active, before the items are loaded.
            activeIndex = -1;
            SetItems(data);
        }

        public override void OnActiveChanged(int index)
        {
            base.OnActiveChanged(index);
            if (index != -1)
                app.ShowOrderHistory(Data[index]);
            else
                app.ShowCart();
        }
    }

}
