/*
 * Market screen that pairs the market's stock (Primary) with a shopping cart (Secondary), shows
 * the account balance and switches the right-hand panel between the current cart and a past order.
 * OnShow picks up the Market singleton, sets up the order details and opens the cart view.
 * ShowOrderHistory and LoadOrder swap the panel contents using OrderData from the history list.
 * The balance label refreshes on enable and on each OnCashChanged event while enabled.
 */
using UnityEngine;
using Opsive.Shared.Events;
using UnityEngine.UI;

namespace almost
{
    public class MarketApp : InventoryApp
    {
        public Market market { get; set; }


        public MarketOrderDetailsUI orderDetails;
        public Text accBalance;

        public InventoryContainerUI history;
        public InventoryContainer historyContainer;
        public OrderHistoryList historyList;

        public Text orderTitle;

        protected override void OnEnable() {
            base.OnEnable();
            // A global event, unlike the per-object favourites listener, so a cash change from
            // anywhere updates the label; the shop argument is ignored and cash is read from Main.
            EventHandler.RegisterEvent<Shop>( "OnCashChanged", UpdateBalance );
            UpdateBalance( null );
        }
        protected override void OnDisable() {
            base.OnDisable();
            EventHandler.UnregisterEvent<Shop>( "OnCashChanged", UpdateBalance );
        }

        protected override void RegisterListeners() {
            base.RegisterListeners();
            EventHandler.RegisterEvent<InventoryItem>( gameObject, "AddToFavorites", AddToFavorites );
        }

        protected override void UnRegisterListeners() {
            base.UnRegisterListeners();
            EventHandler.UnregisterEvent<InventoryItem>( gameObject, "AddToFavorites", AddToFavorites );
        }
        public override void OnShow( App app, object paramData ) {
            // A repeat call while already shown returns early, so the cart view and order details
            // are not rebuilt.
            if ( IsShown ) {
                return;
            }

            market = Singleton<Market>.Instance;
            base.OnShow( app, paramData );

            orderDetails.Setup( this );
            ShowCart();
            UpdateBalance( null );
        }

        public override void GetInventories( GameObject player ) {
            var p = player.GetComponent<PlayerInventory>();
            if ( p != null ) {
                Primary = Singleton<Market>.Instance.Inventory;
                // The cart container is assigned once and kept across shows; LoadOrder replaces
                // its contents, not the container.
                if ( Secondary == null )
                    Secondary = Singleton<Market>.Instance.ShoppingCart;
            }
            // Set even without a PlayerInventory; the cart panel ignores category filtering.
            secondary.ignoreCats = true;
        }

        public void AddToFavorites( InventoryItem ii ) {
            market.AddToFavorites( ii );

        }
        public void ShowCart() {
            history.gameObject.SetActive( false );
            secondary.gameObject.SetActive( true );

            secondary.Setup( gameObject, Secondary );
            historyList.Setup( this, Singleton<OrderSystem>.Instance.completeOrders );
            orderTitle.text = "CURRENT ORDER";
        }

        public void ShowOrderHistory( OrderData data ) {
            history.ignoreCats = true;

            history.gameObject.SetActive( true );

            // The single historyContainer is reused for each past order by pointing it at that
            // order's inventory before setup.
            historyContainer.inventory = data.inventory;
            history.Setup( gameObject, historyContainer );

            secondary.gameObject.SetActive( false );
            orderTitle.text = "PREVIOUS ORDER";
        }

        public void LoadOrder( OrderData data ) {

            // The cart container takes the order's inventory, then ShowCart rebuilds the cart view
            // from it.
            Secondary.inventory = data.inventory;
            history.gameObject.SetActive( false );
            secondary.gameObject.SetActive( true );
            secondary.RefreshInventory();

            ShowCart();
        }


        void UpdateBalance( Shop shop ) {
            accBalance.text = "ACC BALANCE: $" + Singleton<Main>.Instance.Cash.ToString();
        }
    }
}
