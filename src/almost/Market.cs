/*
 * Central shop state: builds the catalogue of buyable items from the database, holds the cart, the
 * chosen shipping option and destination, and prices the order. The cart container's list is
 * shared with a fresh OrderData, so cart edits flow straight into the pending order. PlaceOrder
 * charges the player, hands that order off via OnOrderPlaced and starts a new one. Shipping and
 * destination changes arrive as events on this GameObject, raised by list rows and by
 * SetDefaultShop. Shipping must be set before ClearOrder runs, since applying it to the order
 * reads its fields.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class Market : Singleton<Market>
    {
        public DataBase db;
        public InventoryContainer inventory;
        public InventoryContainer orderInventory;
        public InventoryContainer favorites;
        public List<ShippingOption> shippingOptions;

        public InventoryContainer Inventory { get { return inventory; } }

        /// <summary>
        /// Pending order; replaced by each ClearOrder, so a placed order keeps its own item list.
        /// </summary>
        OrderData currentOrder;

        private void Start()
        {
            // Must run before ClearOrder, which reads Shipping's fields; the index is what
            // ASS.Load gives for the SHIPPING key, with 2 as its default argument.
            Shipping = shippingOptions[ASS.Load(base.name, "SHIPPING", 2)];

            ClearOrder();

            CreateInventory(db);
            LoadFavorites();
        }

        protected void OnEnable()
        {
            EventHandler.RegisterEvent<Shop>(gameObject, "SetOrderDestination", SetOrderDestination);
            EventHandler.RegisterEvent<ShippingOption>(gameObject, "SetShippingOption", SetOrderShipping);
            EventHandler.RegisterEvent<DataBase>("OnDBReady", CreateInventory);
            EventHandler.RegisterEvent("OnGameReady", OnGameReady);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<Shop>(gameObject, "SetOrderDestination", SetOrderDestination);
            EventHandler.UnregisterEvent<ShippingOption>(gameObject, "SetShippingOption", SetOrderShipping);
            EventHandler.UnregisterEvent<DataBase>("OnDBReady", CreateInventory);
            EventHandler.UnregisterEvent("OnGameReady", OnGameReady);
        }

        /// <summary>
        /// Rebuilds the catalogue from scratch, also on each OnDBReady. Only ShopItems of type Shop
        /// that are not hidden are listed, each added with 100 as the second Add argument and the
        /// stock of a MarketInventoryItem.
        /// </summary>
        void CreateInventory(DataBase db)
        {
            inventory.inventory = new List<InventoryItem>();

            // iterate all items marking them as available in the shop if they are made available
            foreach (var item in db.GetAllItems())
            {
                if (item is ShopItem && (item as ShopItem).type == ShopItem.Type.Shop && !(item as ShopItem).hidden)
                {
                    var ii = new MarketInventoryItem(item);
                    inventory.Add(ii.Item, 100, ii.Quantity);
                }
            }
        }

        /// <summary>
        /// Flags each catalogue entry whose item is held in the favorites container; favourites no
        /// longer in the catalogue are skipped.
        /// </summary>
        void LoadFavorites()
        {
            foreach (var item in favorites.inventory)
            {
                var ii = inventory.GetInventoryItem(item.Item);

                if (ii != null)
                {
                    ii.IsFavorite = true;
                }
            }
        }

        /// <summary>
        /// Reapplies the saved shipping choice once game data is ready, and copies it into the
        /// pending order if one exists.
        /// </summary>
        void OnGameReady()
        {
            Shipping = shippingOptions[ASS.Load(base.name, "SHIPPING", 2)];
            if (currentOrder != null) { SetOrderShipping(Shipping); }
        }

        public ShippingOption Shipping { get; set; }

        /// <summary>
        /// Sum of quantity times price over the cart, e.g. 3 items at 20 plus 1 at 50 gives 110.
        /// </summary>
        public int Subtotal
        {
            get
            {
                var total = 0;
                foreach (var item in ShoppingCart.inventory)
                {
                    total += item.Quantity * item.Item.Price;
                }
                return total;
            }
        }

        public int ShippingCost { get { return GetShippingCostForOption(Shipping); } }

        public int Total
        {
            get
            {
                // An empty cart costs nothing, so no shipping fee is shown or charged for it.
                if (Subtotal == 0) { return 0; };
                return ShippingCost + Subtotal;
            }
        }

        /// <summary>
        /// Flat fees use cost as dollars; otherwise cost is a fraction of the subtotal, truncated:
        /// 0.1 on a subtotal of 205 gives 20.
        /// </summary>
        public int GetShippingCostForOption(ShippingOption option)
        {
            if (option.flatFee) { return (int)option.cost; }
            return (int)(Subtotal * option.cost);
        }

        public string GetDeliverySpeedForOption(ShippingOption option)
        {
            return option.time.ToString();
        }

        // SHOPPING CART
        public InventoryContainer ShoppingCart { get { return orderInventory; } }

        /// <summary>
        /// Starts a new pending order whose inventory is the same list as the cart, reapplies
        /// current shipping and destination, then raises OnOrderCanceled and OnInventoryChanged so
        /// the checkout UI refreshes.
        /// </summary>
        public void ClearOrder()
        {
            currentOrder = new OrderData();
            orderInventory.inventory = new List<InventoryItem>();
            currentOrder.inventory = orderInventory.inventory;

            SetOrderShipping(Shipping);
            SetOrderDestination(DestinationShop);

            EventHandler.ExecuteEvent(gameObject, "OnOrderCanceled");
            EventHandler.ExecuteEvent("OnInventoryChanged", orderInventory, (InventoryItem)null);
        }

        /// <summary>
        /// Returns false and changes nothing when SpendCash rejects Total. On success the order is
        /// broadcast and ClearOrder swaps in a new cart list, so the placed order keeps the items
        /// it was sent with.
        /// </summary>
        public bool PlaceOrder()
        {
            if (Main.Instance.SpendCash(Total))
            {
                currentOrder.inventory = orderInventory.inventory;
                EventHandler.ExecuteEvent("OnOrderPlaced", currentOrder);
                EventHandler.ExecuteEvent("OnShippedOrder", Shipping, Total);
                ClearOrder();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the option's position in shippingOptions and copies its delivery time and drone
        /// into the pending order; needs currentOrder and shipping to be non-null.
        /// </summary>
        void SetOrderShipping(ShippingOption shipping)
        {
            Shipping = shipping;
            var index = shippingOptions.IndexOf(shipping);
            ASS.Save(base.name, "SHIPPING", index);

            currentOrder.orderTime = shipping.time;
            currentOrder.Shipping = shipping.droneItem;
        }

        public Shop DestinationShop { get; set; }

        /// <summary>
        /// Uses the player's current shop if the player owns it, else the first owned shop, so at
        /// least one owned shop is required. Goes through the event so both Market and the checkout
        /// UI see the change.
        /// </summary>
        public void SetDefaultShop(GameObject player)
        {
            var pi = player.GetComponent<PlayerInventory>();

            if (pi.currentShop != null && pi.currentShop.IsOwner(pi))
            {
                EventHandler.ExecuteEvent(gameObject, "SetOrderDestination", pi.currentShop);
                return;
            }

            EventHandler.ExecuteEvent(gameObject, "SetOrderDestination", GetAllShops(player)[0]);
        }

        public List<Shop> GetAllShops(GameObject player)
        {
            var pi = player.GetComponent<PlayerInventory>();
            var owned = MI.Instance.GetOwnedShops(pi);

            return owned;
        }

        /// <summary>
        /// A null shop still clears DestinationShop but leaves the order's destinationID as it was.
        /// </summary>
        void SetOrderDestination(Shop shop)
        {
            DestinationShop = shop;

            if(currentOrder != null && shop != null)
            {
                currentOrder.destinationID = shop.ID;
            }
        }

        /// <summary>
        /// Mirrors ii.IsFavorite into the favorites container: adds one copy if none is held, or
        /// removes the stored entry when unfavourited.
        /// </summary>
        public void AddToFavorites(InventoryItem ii)
        {
            if (ii.IsFavorite)
            {
                if(favorites.Quantity(ii.Item) < 1)
                {
                    favorites.Add(ii.Item, ii.SimpleQuality, 1);
                }
            }
            else
            {
                var i = favorites.GetInventoryItem(ii.Item);
                if (i != null) { favorites.inventory.Remove(i); }
            }
        }
    }

    /// <summary>
    /// Shipping tier: cost is dollars when flatFee is set, otherwise a fraction of the subtotal;
    /// time becomes the order's delivery time and droneItem the drone stored on the order.
    /// </summary>
    [System.Serializable]
    public class ShippingOption
    {
        public string shippingName;
        public string abrev;
        public Sprite icon;

        public float cost;
        public bool flatFee;

        public float time;

        public DroneItem droneItem;
    }

    /// <summary>
    /// Catalogue entry flagged Unlimited with a stock of ten million.
    /// </summary>
    public class MarketInventoryItem : InventoryItem
    {
        public MarketInventoryItem(BI item)
        {
            Item = item;
            Unlimited = true;
            Quantity = 10000000;
        }

        /// <summary>
        /// Returns true until the player's level reaches unlockLevel.
        /// </summary>
        public override bool Locked { get { return (item as ShopItem).unlockLevel > Main.Instance.Level; } set => base.Locked = value; }
    }
}
