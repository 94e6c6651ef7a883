/*
 * Details panel for one upgrade category. Show lists the category's upgrades and preselects the
 * active one, or the first when none is active. When the active index changes, the chosen
 * upgrade's preview, values, requirements, price and action button are filled in. Purchase charges
 * cash, adds the upgrade and uses it. Use applies the upgrade, closes the panel and refreshes the
 * stats app's upgrade slots.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Inventory;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class UpgradeItemDetailsUI : ListAdapter<UpgradeItem>
    {
        public StatsApp app { get; set; }
        public Image preview;
        public Text itemName, description, price;
        public CustomContentFitter fitter;
        public InventoryItemActionButton buyButton, cancelButton;
        public ValueListUI values;
        public RequirementListUI requirements;

        /// <summary>
        /// Fetched in Awake; the panel itself is shown and hidden through gameObject activation.
        /// </summary>
        CanvasGroup cg;
        Category cat;
        /// <summary>
        /// The upgrade currently shown; Purchase and Use act on it.
        /// </summary>
        UpgradeItem item;

        private void Awake()
        {
            cg = GetComponent<CanvasGroup>();
            // Starts hidden until a slot opens it.
            Show(false);
        }

        public void Show(StatsApp app, Category category)
        {
            this.app = app;
            cat = category;
            Show(true);
            //get specific upgradeItems that are under that amenity category
            List<UpgradeItem> upgradeItems = app.shop.structureController.upgradeDB.GetCategoryItems(cat).Cast<UpgradeItem>().ToList();
            // Binds the category's upgrades as rows, which UpgradeItemHolder reads through this
            // adapter's app.
            SetItems(upgradeItems);
            UpgradeItem activeItem = app.shop.structureController.upgradeInventory.GetActiveUpgradeForCat(cat);
            // With no active upgrade, the category's first item is preselected, so the category
            // must not be empty.
            if (activeItem == null) activeItem = app.shop.structureController.upgradeDB.GetCategoryItems(cat)[0] as UpgradeItem;
            SetActiveIndex(GetItemIndex(activeItem));
            RefreshView();
        }

        public void Show(bool isShow)
        {
            gameObject.SetActive(isShow);
        }

        protected virtual void RefreshView()
        {
            // Keeps the panel hidden if no category has been chosen yet.
            bool showContent = cat != null;
            if (!showContent)
            {
                Show(false);
                return;
            }
            Show(true);
        }

        public override void OnActiveChanged(int index)
        {
            base.OnActiveChanged(index);
            // The holder at the new index supplies the upgrade to describe.
            var holder = holders[index];
            UpgradeItem item = holder.item;
            ShowItemDetails(item);
        }

        private void ShowItemDetails(UpgradeItem item)
        {
            this.item = item;
            preview.sprite = item.preview;
            itemName.text = item.ItemName;
            description.text = item.Description;
            values.SetItems(item.itemValues);
            requirements.SetItems(item.itemRequirements);
            price.text = "$" + item.Price.ToString();

            // Owned items: unused and switchable gives USE; unused and not switchable gives a
            // button with no action.
            if (app.shop.structureController.upgradeInventory.Quantity(item) > 0)
            {
                // An owned upgrade that is not in use offers USE only if it allows switching.
                if (!app.shop.structureController.upgradeInventory.IsUpgradeInUse(item))
                {
                    if (item.canSwitchTo)
                        buyButton.Setup("USE", Use);
                    else
                        buyButton.Setup("DEMOLISHED", null);
                }
                else
                {
                    buyButton.Setup("IN USE", null);
                }
            }
            else
            {
                // Buying needs an unlock level strictly below the player's level: with unlock
                // level 3, level 3 shows UNAVAILABLE and level 4 shows BUY.
                if (item.unlockLevel < Main.Instance.Level)
                    buyButton.Setup("BUY", Purchase);
                else
                    buyButton.Setup("UNAVAILABLE", null);
            }

            // Rebound on every refresh; the cancel button only hides the panel.
            cancelButton.Setup("CANCEL", () => Show(false));
        }

        private void Purchase()
        {
            // The cost must not exceed the cash: a price of 100 with exactly 100 cash goes through
            // and leaves 0.
            if (item.price > Main.Instance.Cash)
            {
                EventHandler.ExecuteEvent("ShowAlert", "You broke, son! Not enough cash to complete the purchase!");
                return;
            }

            Main.Instance.Cash -= item.price;
            // Adds the upgrade to the shop's upgrade inventory before Use, so it counts as owned
            // when it is applied.
            app.shop.structureController.upgradeInventory.Add(item, 1, 1);
            Use();
        }

        private void Use()
        {
            // The structure controller applies the upgrade; the UI is updated afterwards.
            app.shop.structureController.OnUseUpgrade(app.shop.structureController, item);
            // Re-renders the button for the new owned and in-use state before the panel closes.
            ShowItemDetails(item);
            Show(false);
            // Rebuilds the category slots so they show the newly active upgrade.
            app.RefreshUpgradeSections();
        }
    }
}
