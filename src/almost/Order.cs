/*
 * Tracks placed orders: each OnOrderPlaced adds the order to the active list and to a history of
 * the ten newest, and a coroutine checks active orders once a second, raising OnOrderReady and
 * dropping each whose Progress reaches 1. Both lists are saved on OnSave and reloaded on
 * OnGameReady, which restarts processing. OrderData holds one order's destination, timing, items
 * and shipping drone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class OrderSystem : Singleton<OrderSystem>
    {
        public List<OrderData> activeOrders = new List<OrderData>();
        public List<OrderData> completeOrders = new List<OrderData>();
        bool IsProcessing;

        protected void OnEnable()
        {
            EventHandler.RegisterEvent<OrderData>("OnOrderPlaced", AddOrder);
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent("OnGameReady", OnLoaded);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<OrderData>("OnOrderPlaced", AddOrder);
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent("OnGameReady", OnLoaded);
        }

        /// <summary>
        /// History takes new orders at the front and drops the eleventh, keeping the ten newest; an
        /// order already held is not re-added or re-announced.
        /// </summary>
        void AddOrder(OrderData order)
        {
            if (!completeOrders.Contains(order))
            {
                completeOrders.Insert(0, order);
            }

            if(completeOrders.Count > 10)
            {
                completeOrders.RemoveAt(10);
            }

            if (activeOrders.Contains(order)) { return; }

            activeOrders.Add(order);
            EventHandler.ExecuteEvent("OnOrderAdded", order);

            ProcessOrders();
        }

        void RemoveOrder(OrderData order)
        {
            if (!activeOrders.Contains(order)) { return; }
            activeOrders.Remove(order);
        }

        /// <summary>
        /// The flag keeps a single coroutine running; the coroutine clears it once no active orders
        /// remain.
        /// </summary>
        void ProcessOrders()
        {
            if(!IsProcessing)
                StartCoroutine(ProcessOrdersRoutine());
        }

        void OnOrderReady(OrderData order)
        {
            EventHandler.ExecuteEvent("OnOrderReady", order);
            RemoveOrder(order);

        }

        IEnumerator ProcessOrdersRoutine()
        {
            IsProcessing = true;

            while (activeOrders.Count > 0)
            {
                // Runs backwards because OnOrderReady removes entries from the list.
                for (int i = activeOrders.Count - 1; i >= 0; i--)
                {
                    var order = activeOrders[i];

                    if(order.Progress >= 1)
                    {
                        OnOrderReady(order);
                    }
                }

                // OnOrdersUpdated fires after each one-second wait, with the list as it stands
                // then.
                yield return new WaitForSeconds(1f);

                EventHandler.ExecuteEvent("OnOrdersUpdated", activeOrders);                
            }

            IsProcessing = false;
        }

        public void OnSave()
        {
            ASS.Save<List<OrderData>>("", "OS", activeOrders);
            ASS.Save<List<OrderData>>("", "OSC", completeOrders);
        }

        /// <summary>
        /// The current lists serve as default arguments to each load.
        /// </summary>
        public void OnLoaded()
        {
            activeOrders = ASS.Load<List<OrderData>>("", "OS", activeOrders);
            completeOrders = ASS.Load<List<OrderData>>("", "OSC", completeOrders);

            EventHandler.ExecuteEvent("OnOrdersLoaded", activeOrders);

            ProcessOrders();
        }
    }


    // ORDER
    [Serializable]
    public class OrderData
    {
        public string destinationID;

        public float orderTime;
        public float elapsedTime;

        public List<InventoryItem> inventory = new List<InventoryItem>();

        public string shippingID;
        /// <summary>
        /// Cached drone, looked up from shippingID on first read, so a restored order only needs
        /// the ID.
        /// </summary>
        DroneItem shipping;

        public Shop TargetShop { get { return MI.Instance.GetShopByID(destinationID); } }

        /// <summary>
        /// Fraction of delivery time elapsed, e.g. 15 of 60 gives 0.25; the order is ready at 1 or
        /// more.
        /// </summary>
        public float Progress { get { return elapsedTime / orderTime; } }

        public DroneItem Shipping
        {
            get
            {
                if(shipping == null)
                {
                    shipping = DB.Instance.GetItem(shippingID) as DroneItem;
                }
                return shipping;
            }
            set
            {
                shipping = value;

                if(shipping) { shippingID = shipping.ID; }
            }
        }
    }
}
