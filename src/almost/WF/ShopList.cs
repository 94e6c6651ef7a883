/*
 * Lists the shop's products in a recycled scroll list, exposed as a section with a title and
 * music. The list is rebuilt from the product unlock shop list each time the component is enabled
 * and the scroller is initialized. Each row shows a price and buy button only when the product can
 * be bought, and a blacked-out "NOT AVAILABLE" entry otherwise. Buying a product spends cash and
 * adds the item through messages, then redraws the visible rows.
 */
using Com.TheFallenGames.OSA.Core;
using com.ootii.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using frame8.Logic.Misc.Other.Extensions;

namespace almost.WF
{  
    public class ShopListAdapter : Com.TheFallenGames.OSA.Core.OSA<Com.TheFallenGames.OSA.CustomParams.BaseParamsWithPrefab, ShopItemHolder>, ISection
    {
        public string title;
        public string music;
        /// <summary>
        /// Provides the shop list, the purchasability check and the cash balance used below.
        /// </summary>
        public MR mr;
        public int levelDecrement;

        public string Title { get { return title; } }

        public string Music { get { return music; } }

        public Com.TheFallenGames.OSA.DataHelpers.SimpleDataHelper<ProductItem> Data { get; private set; }


        /// <summary>
        /// Toggling the GameObject runs OnEnable again, so the shop list is rebuilt every time the
        /// section is shown.
        /// </summary>
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        #region OSA implementation
        protected override void Start()
        {
            base.Start();

        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Waits for the Initialized event, or fills at once when the scroller is already
            // initialized.
            Initialized += PopulateList;

            if (IsInitialized)
                PopulateList();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void PopulateList()
        {
            // Removing the handler before filling keeps repeated enables from stacking
            // subscriptions.
            Initialized -= PopulateList;

            // Initialize our Data helper
            Data = new Com.TheFallenGames.OSA.DataHelpers.SimpleDataHelper<ProductItem>(this);

            // This automatically refreshes the adapter and displays the items
            SetItems(
                mr.productUnlock.GetProductShopList()
                );
        }


        /// <summary>
        /// Holders are reused for different indices, so nothing item-specific is bound at creation.
        /// </summary>
        protected override ShopItemHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new ShopItemHolder();
            instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);
            return instance;
        }

        protected override void UpdateViewsHolder(ShopItemHolder holder)
        {
            // The index belongs to whatever item the recycled holder currently shows, so the model
            // is read fresh on every update.
            var model = Data[holder.ItemIndex];

            holder.previewImage.sprite = model.sprite;
            // Purchasable rows get a full-colour preview, the formatted price and a live button;
            // other rows hide the button and tint the preview black.
            if (mr.productUnlock.CanPurchaseProduct(model) == true)
            {
                holder.buyButton.gameObject.SetActive(true);
                holder.priceText.text = WFHelp.FormatedCashString(model.PurchasePrice);
                // Clearing old listeners first is needed because a recycled holder still carries
                // the click handler of the item it showed before, which would fire as well.
                holder.buyButton.onClick.RemoveAllListeners();
                holder.buyButton.onClick.AddListener(
                    () => OnPurchaseItem(holder, model)
                    );
                holder.titleText.text = model.ItemName;
                holder.previewImage.color = Color.white;
            }
            else
            {
                holder.titleText.text = "NOT AVAILABLE";
                holder.buyButton.gameObject.SetActive(false);
                holder.previewImage.color = Color.black;

            }
        }

        private void OnPurchaseItem(ShopItemHolder holder, ProductItem productItem)
        {
            // The comparison is strict: with cash 100 and price 100 the purchase is refused and
            // the notification is shown.
            if (mr.Data.cash > productItem.PurchasePrice)
            {
                MessageDispatcher.SendMessage(this, "onSpendMoney", productItem.PurchasePrice);
                MessageDispatcher.SendMessage(productItem, "onAddItem", 1);

                // TimesBought is raised on the model directly after the spend and add messages are
                // sent.
                productItem.TimesBought += 1;
            }
            else
            {
                MessageDispatcher.SendMessage(this, "showNotification", "Not Enough Cash Money!");
            }
            // Runs on both paths, so visible rows are redrawn from the models' current state after
            // any purchase attempt.
            Data.NotifyListChangedExternally();
        }

        #endregion

        #region Public data modification methods
        public void AddItemsAt(int index, IList<ProductItem> items)
        {
            Data.InsertItems(index, items);
        }

        public void RemoveItemsFrom(int index, int count)
        {
            Data.RemoveItems(index, count);
        }

        public void SetItems(IList<ProductItem> items)
        {
            Data.ResetItems(items);
        }
        #endregion
    }

    /// <summary>
    /// Child paths are relative to the row prefab root and must match it exactly.
    /// </summary>
    public class ShopItemHolder : BaseItemViewsHolder
    {
        public Text titleText;
        public Image previewImage;
        public Text priceText;
        public Button buyButton;
        public override void CollectViews()
        {
            base.CollectViews();
            root.GetComponentAtPath("TitleText", out titleText);
            root.GetComponentAtPath("Product/Preview", out previewImage);
            root.GetComponentAtPath("Buy", out buyButton);
            root.GetComponentAtPath("Buy/PriceText", out priceText);
        }
    }

}
