/*
 * Checkout panel: shows subtotal, shipping, destination and total from Market and drives the
 * complete and cancel buttons. Setup must run first, since it stores the app and player,
 * subscribes to cart, order and picker events, and picks a default destination before the first
 * refresh. OnDisable reverses the subscriptions and closes both pickers. The pickers raise
 * SetShippingOption or SetOrderDestination on the market object, and the handlers here refresh the
 * text and close the picker.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MarketOrderDetailsUI : MonoBehaviour
    {
        public Text subtotalText;
        public Text shippingText;
        public Text destinationText;
        public Text totalText;
        public Image shipLogo;

        public InventoryItemActionButton[] buttons;

        public MarketShippingDetailsUI shippingDetails;
        public MarketDestinationDetailsUI destinationDetails;

        public MarketNotificationV3 notification;

        MarketApp app;
        public GameObject Player { get; set; }

        CustomContentFitter contentFitter;
        GameObject parentObject;

        /// <summary>
        /// Order matters: a destination is ensured before RefreshViews, which reads
        /// DestinationShop.ShopName.
        /// </summary>
        internal void Setup(MarketApp marketApp)
        {
            app = marketApp;
            Player = marketApp.os.m_Character;

            OnSetup();

            SetupActions();
            SetDestinationShop();
            RefreshViews();
        }

        
        protected virtual void OnSetup()
        {
            EventHandler.RegisterEvent<InventoryContainer, InventoryItem>("OnInventoryChanged", OnInventoryChanged);
            EventHandler.RegisterEvent(app.market.gameObject, "OnOrderCanceled", OnOrderCancelled);

            EventHandler.RegisterEvent<ShippingOption>(app.market.gameObject, "SetShippingOption", SetShippingOption);
            EventHandler.RegisterEvent<Shop>(app.market.gameObject, "SetOrderDestination", SetOrderDestination);
            EventHandler.RegisterEvent<string>(app.gameObject, "ShowNotification", ShowNotification);
        }

        /// <summary>
        /// Reads app, so the panel must have been set up before it is disabled.
        /// </summary>
        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent<InventoryContainer, InventoryItem>("OnInventoryChanged", OnInventoryChanged);
            EventHandler.UnregisterEvent(app.market.gameObject, "OnOrderCanceled", OnOrderCancelled);

            EventHandler.UnregisterEvent<ShippingOption>(app.market.gameObject, "SetShippingOption", SetShippingOption);
            EventHandler.UnregisterEvent<Shop>(app.market.gameObject, "SetOrderDestination", SetOrderDestination);
            EventHandler.UnregisterEvent<string>(app.gameObject, "ShowNotification", ShowNotification);

            // close menus
            shippingDetails.Show(null);
            destinationDetails.Show(null);
        }

        protected void SetupActions()
        {
            buttons[0].Setup("COMPLETE ORDER", Purchase);
            buttons[1].Setup("Cancel Order", Cancel);
        }

        void SetDestinationShop()
        {
            if(app.market.DestinationShop == null)
            {
                app.market.SetDefaultShop(Player);
            }
        }

        /// <summary>
        /// Rebuilds every label from Market; the first button keeps Purchase but its label flags an
        /// empty cart. Shipping line example: abrev exp, cost 20, time 30 gives EXP: $20 (DELIVERY
        /// IN 30S).
        /// </summary>
        void RefreshViews()
        {
            if (app.market.Subtotal <= 0)
            {
                buttons[0].Setup("SHOPPING CART EMPTY", Purchase);
            }
            else
            {
                buttons[0].Setup("COMPLETE ORDER", Purchase);
            }

            subtotalText.text = "SUBTOTAL: $" + app.market.Subtotal;
            shippingText.text = (app.market.Shipping.abrev + ": $" + app.market.ShippingCost + " (DELIVERY IN " + app.market.Shipping.time + "S)").ToUpper();

            destinationText.text = app.market.DestinationShop.ShopName;
            totalText.text = "TOTAL: $" + app.market.Total;
            shipLogo.sprite = app.market.Shipping.icon;

            contentFitter?.RefreshSize();
        }

        /// <summary>
        /// A cleared order keeps Market's destination, which may still be null, so one is chosen
        /// again before refreshing.
        /// </summary>
        void OnOrderCancelled()
        {
            SetDestinationShop();
            RefreshViews();
        }

        void OnInventoryChanged(InventoryContainer inventory, InventoryItem inventoryItem)
        {
            RefreshViews();
        }

        /// <summary>
        /// Checks the cart first so an empty cart gets its own message rather than the balance one.
        /// On success, PlaceOrder's ClearOrder has already refreshed this panel through the cancel
        /// and inventory events before app.ShowCart runs.
        /// </summary>
        void Purchase()
        {
            if(app.market.Subtotal <= 0) 
            { 
                notification.Show("Your shopping cart is empty!");
                return; 
            }

            if (!app.market.PlaceOrder())
            {
                notification.Show("Account balance insufficient to complete the purchase!");
                return;
            }
            else
            {
                notification.Show("Order placed!\nThanks for giving us your business!");
                app.ShowCart();
            }
        }

        void ShowNotification(string message)
        {
            notification.Show(message);
        }

        void Cancel() 
        { 
            app.market.ClearOrder();
        }

        /// <summary>
        /// Only the label changes here; Market stores the shop through its own handler of the same
        /// event.
        /// </summary>
        void SetOrderDestination(Shop shop)
        {
            destinationText.text = shop.ShopName;
            destinationDetails.Show(null);
        }

        /// <summary>
        /// Full refresh because shipping cost and total depend on the option; the clicked row sets
        /// Market.Shipping before raising the event.
        /// </summary>
        void SetShippingOption(ShippingOption option)
        {
            RefreshViews(); 
            shippingDetails.Show(null); 
        }

        public void ShowDestinationOptions()
        {
            destinationDetails.Show(app);
        }

        /// <summary>
        /// Calling this while the shipping list is open closes it, since
        /// MarketShippingDetailsUI.Show toggles.
        /// </summary>
        public void ShowShippingOptions()
        {
            shippingDetails.Show(app);
        }
    }
}
