/*
 * Inherited item actions panel extended with a price label.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MarketItemActionsUI : IIHPersonalActions {
        public Text priceText;

        private int price;
    }
}
