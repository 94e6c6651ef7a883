/*
 * Shows a market row: its stats, its description, whether it is locked by level, a buy button and
 * a favourite tint. Clicking the row flips its expanded flag and broadcasts "ExpandDescription" on
 * container.parentObject. Every row that registered there, this one included, then adopts that
 * value and shows or hides its description. AddToFavorites flips the favourite flag, announces it
 * with "AddToFavorites" and redraws the row.
 */
using System.Linq;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class IIHMarket : InventoryItemHolder
    {
        public Text description;
        public ValueListUI values;
        public GameObject lockedImage;
        public Text price;
        public InventoryItemActionButton buyButton;
        public Image favoriteImage;
        public Color favoriteColor;

        bool isExpanded;
        bool isInitialized;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<bool>(gameObject, "OnHover", OnHover);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<bool>(gameObject, "OnHover", OnHover);
        }

        public override void OnInit(ListAdapter<InventoryItem> listAdapter, InventoryItem item)
        {
            base.OnInit(listAdapter, item);

            // The guard means the ExpandDescription handler is registered only on the first
            // OnInit, even when the holder is initialised again with another item.
            if (isInitialized) return;
            EventHandler.RegisterEvent<bool>(container.parentObject, "ExpandDescription", OnExpand);
            isInitialized = true;
        }

        public override void RefreshViews()
        {
            base.RefreshViews();

            // Only item values with showInStats set are listed.
            values.SetItems((item.Item as ShopItem).itemValues.Where(x => x.showInStats == true).ToList());

            // The description Text is optional here, and is skipped when unassigned.
            if (description)
                description.text = (item.Item as ShopItem).Description.ToUpper();

            // The item is locked when its unlock level is above the player's level. For example,
            // unlock level 5 at player level 3 shows "OUT OF STOCK" and a "LVL 5" button with a
            // null callback, so clicking the button does nothing.
            if (item.Item.UnlockLevel > Singleton<Main>.Instance.Level)
            {
                lockedImage.SetActive(true);
                price.text = "OUT OF STOCK";
                buyButton.Setup("LVL " + (item.Item as ShopItem).unlockLevel, null);
            }
            else
            {
                if (lockedImage != null)
                    lockedImage.SetActive(false);

                price.text = "ADD TO CART";
                buyButton.Setup("$" + (item.Item as ShopItem).Price, AddToCart);
            }

            // Favourites are tinted white, and everything else takes favoriteColor.
            favoriteImage.color = item.IsFavorite ? Color.white : favoriteColor;
        }

        void AddToCart()
        {
            // One click moves exactly one unit.
            EventHandler.ExecuteEvent(container.parentObject, "MoveItem", item, 1);
        }

        public override void OnClick()
        {
            // The local flag is flipped before the broadcast. OnExpand then sets the same value on
            // every registered row, so all rows share one expanded state.
            isExpanded = !isExpanded;
            EventHandler.ExecuteEvent(container.parentObject, "ExpandDescription", isExpanded);
            base.OnClick();
        }

        void OnExpand(bool expand)
        {
            isExpanded = expand;
            // A row whose description text equals its name text leaves the description's
            // visibility unchanged.
            if (itemName.text == description.text) return;
            description.gameObject.SetActive(isExpanded);
        }

        void OnHover(bool isHover) {
            
        }

        public void AddToFavorites()
        {
            item.IsFavorite = !item.IsFavorite;
            EventHandler.ExecuteEvent(container.parentObject, "AddToFavorites", item);
            RefreshViews();
        }
    }
}
