/*
 * Destination picker list: Show with a MarketApp fills it with the shops owned by the app's
 * character and shows it, while Show(null) hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class MarketDestinationDetailsUI : ListAdapter<Shop> {
        public MarketApp app { get; set; }

        public void Show(MarketApp marketApp) {
            app = marketApp;
            gameObject.gameObject.SetActive(app != null);

            if (app != null) {
                Data = app.market.GetAllShops(app.os.m_Character);
                RegenerateHolders(); // creates the individual holders
            }
        }
    }
}
