/*
 * Shipping picker list that toggles: Show hides it whenever it is already active, whatever the
 * argument, and otherwise shows all of the market's shipping options when given an app.
 */
using UnityEngine;

namespace almost
{
    public class MarketShippingDetailsUI : ListAdapter<ShippingOption> {
        public MarketApp app { get; set; }

        public void Show(MarketApp marketApp) {
            app = marketApp;

            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.gameObject.SetActive(app != null);

                if (app != null)
                {
                    Data = app.market.shippingOptions;
                    RegenerateHolders(); // creates the individual holders
                }
            }
        }
    }
}
