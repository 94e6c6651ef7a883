/*
 * Spawns a delivery drone for each order, whether newly added or restored from a save, and keeps
 * the list of deliveries waiting to be picked up. Each delivery or pickup event updates that list
 * and broadcasts it through UpdateDeliveryNotifications, so listeners receive the whole current
 * list each time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class DeliveryManager : MonoBehaviour
    {
        public List<DeliveryObject> delivered = new List<DeliveryObject>();

        /// <summary>
        /// Listeners are registered here and removed in OnDisable.
        /// </summary>
        private void OnEnable()
        {
            EventHandler.RegisterEvent<OrderData>("OnOrderAdded", OnOrderAdded);
            EventHandler.RegisterEvent<List<OrderData>>("OnOrdersLoaded", OnOrdersLoaded);
            EventHandler.RegisterEvent<DeliveryObject>("OnDelivery", OnDelivery);
            EventHandler.RegisterEvent<DeliveryObject>("OnDeliveryPickup", OnDeliveryPickup);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<OrderData>("OnOrderAdded", OnOrderAdded);
            EventHandler.UnregisterEvent<List<OrderData>>("OnOrdersLoaded", OnOrdersLoaded);
            EventHandler.UnregisterEvent<DeliveryObject>("OnDelivery", OnDelivery);
            EventHandler.UnregisterEvent<DeliveryObject>("OnDeliveryPickup", OnDeliveryPickup);
        }

        public void OnOrdersLoaded(List<OrderData> orders)
        {
            foreach (var item in orders)
            {
                // Loaded orders go through the same path as new ones, so each order gets its own
                // drone.
                OnOrderAdded(item);
            }
        }

        private void OnOrderAdded(OrderData order)
        {
            GameObject newDrone = Instantiate(order.Shipping.prefab);

            // The shipping prefab must carry a DroneObject component, or this call throws.
            newDrone.GetComponent<DroneObject>().InitDrone(order);
        }

        private void OnDelivery(DeliveryObject delivery)
        {
            // Skips duplicates, so a repeated delivery event does not list the same object twice.
            if (!delivered.Contains(delivery))
            {
                delivered.Add(delivery);
            }

            EventHandler.ExecuteEvent<List<DeliveryObject>>("UpdateDeliveryNotifications", delivered);
        }

        private void OnDeliveryPickup(DeliveryObject delivery)
        {
            if (delivered.Contains(delivery))
            {
                delivered.Remove(delivery);
            }

            // Broadcasts even when the delivery was not in the list.
            EventHandler.ExecuteEvent<List<DeliveryObject>>("UpdateDeliveryNotifications", delivered);
        }
    }
}
