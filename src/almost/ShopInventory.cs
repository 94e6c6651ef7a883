/*
 * Shop stock container that raises OnWeedChanged for its shop after setup, when the game becomes
 * ready, and after every add or remove, so listeners can recount stock. SetupInventory, which
 * Shop.OnLoaded calls, sets the shop these events carry; until then they pass null. The container
 * id is set to the shop's object name before the base OnLoaded call.
 */
using System;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using UnityEngine;

namespace almost {
    [Serializable]
    public class ShopInventory : InventoryContainer {
        private Shop shop;

        public void SetupInventory(Shop shop) {
            this.shop = shop;
            this.id = shop.name;

            OnLoaded();

            EventHandler.ExecuteEvent<Shop>("OnWeedChanged", shop);
        }

        protected override void OnEnable() {
            base.OnEnable();
            EventHandler.RegisterEvent("OnGameReady", OnGameReady);
        }

        protected override void OnDisable() {
            base.OnDisable();
            EventHandler.UnregisterEvent("OnGameReady", OnGameReady);
        }

        private void OnGameReady() {
            EventHandler.ExecuteEvent<Shop>("OnWeedChanged", shop);
        }

        /// <summary>
        /// Adds each order line with its quality and quantity, then raises OnOrderReceived once for
        /// the whole order.
        /// </summary>
        public void ReceiveOrder(OrderData order) {
            foreach (InventoryItem i in order.inventory) {
                Add(i.Item, i.SimpleQuality, i.Quantity);
            }

            EventHandler.ExecuteEvent<InventoryContainer>("OnOrderReceived", this);
        }

        public override void AddWeed(BI item, float rawQuality, int quantity) {
            base.AddWeed(item, rawQuality, quantity);

            EventHandler.ExecuteEvent<Shop>("OnWeedChanged", shop);
        }

        public override bool RemoveWeed(BI item, int quantity) {
            // OnWeedChanged is raised even when the removal fails, and the base result is passed
            // through unchanged.
            bool success = base.RemoveWeed(item, quantity);

            EventHandler.ExecuteEvent<Shop>("OnWeedChanged", shop);

            return success;
        }
    }
}
