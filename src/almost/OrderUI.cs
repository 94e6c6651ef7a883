/*
 * Shows the status of one tracked order and a row of queue markers for the active orders. A newly
 * placed order is shown only if none is tracked, an update for another order switches to it, and a
 * ready order stops being tracked and its status view is hidden. Queue markers are refreshed after
 * each of these.
 */
using UnityEngine;
using UnityEngine.UI;

using Opsive.Shared.Events;

namespace almost
{
    public class OrderUI : Singleton<OrderUI>
    {
        OrderData currentOrder;

        public OrderStatusItem orderStatus;

        public GameObject[] queueHolders;

        protected void OnEnable()
        {
            EventHandler.RegisterEvent<OrderData>("OnOrderPlaced", OnOrderPlaced);
            EventHandler.RegisterEvent<OrderData>("OnOrderUpdate", OnOrderUpdate);
            EventHandler.RegisterEvent<OrderData>("OnOrderReady", OnOrderReady);
        }
        
        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<OrderData>("OnOrderPlaced", OnOrderPlaced);
            EventHandler.UnregisterEvent<OrderData>("OnOrderUpdate", OnOrderUpdate);
            EventHandler.UnregisterEvent<OrderData>("OnOrderReady", OnOrderReady);
        }

        public void OnOrderPlaced(OrderData order)
        {
            if(currentOrder == null)
            {
                currentOrder = order;
                orderStatus.gameObject.SetActive(true);
                orderStatus.OnInit(null, order);            
            }

            EnableQueuedItems();
        }

        public void OnOrderUpdate(OrderData order)
        {
            if(currentOrder != order)
            {
                currentOrder = order;
                orderStatus.SetActive(true);
                orderStatus.OnInit(null, order);
                EnableQueuedItems();
            }

            // Fill fraction, e.g. 15 of 60 elapsed gives 0.25.
            orderStatus.progress = order.elapsedTime / order.orderTime;
            orderStatus.RefreshViews();
        }

        public void OnOrderReady(OrderData order)
        {
            if(currentOrder == order)
            {
                currentOrder = null;
                orderStatus.SetActive(false);
            }

            EnableQueuedItems();
        }


        /// <summary>
        /// Turns on one marker per active order from the start, e.g. 5 markers and 2 orders light
        /// the first two; orders beyond the markers get none.
        /// </summary>
        void EnableQueuedItems()
        {
            var count = OrderSystem.Instance.activeOrders.Count;

            for (int i = 0; i < queueHolders.Length; i++)
            {
                queueHolders[i].SetActive(i < count);
            }
        }
    }
}
