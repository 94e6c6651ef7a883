/*
 * Extends the inventory section with a reference to an order-details panel and adds no behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Opsive.Shared.Events;

namespace almost
{
    public class MarketSection : InventorySection
    {
        public MarketOrderDetailsUI orderDetails;
    }
}
