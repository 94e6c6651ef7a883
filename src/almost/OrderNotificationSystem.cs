/*
 * Mirrors orders as notification rows driven by global events. An added order appends a row, a
 * ready order removes it, a load replaces all rows, and an update redraws every existing row in
 * place.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class OrderNotificationSystem : ListAdapter<OrderData>
    {
        protected void OnEnable()
        {
            EventHandler.RegisterEvent<OrderData>("OnOrderAdded", OnAdded);
            EventHandler.RegisterEvent<OrderData>("OnOrderReady", OnRemoved);
            EventHandler.RegisterEvent<List<OrderData>>("OnOrdersLoaded", OnLoaded);
            EventHandler.RegisterEvent<List<OrderData>>("OnOrdersUpdated", OnUpdated);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<OrderData>("OnOrderAdded", OnAdded);
            EventHandler.UnregisterEvent<OrderData>("OnOrderReady", OnRemoved);
            EventHandler.UnregisterEvent<List<OrderData>>("OnOrdersLoaded", OnLoaded);
            EventHandler.UnregisterEvent<List<OrderData>>("OnOrdersUpdated", OnUpdated);
        }
        private void OnAdded(OrderData order)
        {
            AddItem(order);
        }
        private void OnRemoved(OrderData order)
        {
            RemoveItem(order);
        }
        private void OnLoaded(List<OrderData> orders)
        {
            SetItems(orders);
        }

        private void OnUpdated(List<OrderData> orders)
        {
            // The list passed in is not read. Only holders already present are redrawn by index,
            // so rows are added or removed only through the other three events.
            for (int i = 0; i < this.holders.Count; i++)
                this.RefreshHolder(i);
        }
    }
}
