/*
 * Renders one upgrade row in an inventory list. RefreshViews runs ordered checks, and the first
 * match sets the label and button: level lock, unmet requirement, owned and in use, owned and
 * idle, buyable, or shown as demolished. Its buttons raise BuyUpgrade or UseUpgrade on the
 * container's parent object, where UpgradesApp registers for those events.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class IIHUpgrade : InventoryItemHolder
    {
        public Text description;
        public ValueListUI values;
        public GameObject lockedImage;
        public Text price;
        public InventoryItemActionButton buyButton;
        /// <summary>
        /// Found on the container's parent object during the first refresh and cached for later
        /// refreshes.
        /// </summary>
        private UpgradesApp app;

        /// Subscribe to the events.
        private void OnEnable()
        {
            EventHandler.RegisterEvent<bool>(gameObject, "OnHover", OnHover);
        }

        /// <summary>
        /// Unsubscribe from the events.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<bool>(gameObject, "OnHover", OnHover);
        }

        /// <summary>
        /// Refresh the views.
        /// </summary>
        public override void RefreshViews()
        {
            // Every shop lookup below goes through this cached app, so the parent object must
            // carry an UpgradesApp.
            if (app == null) app = container.parentObject.GetCachedComponent<UpgradesApp>();
            base.RefreshViews();

            values.SetItems((item.Item as ShopItem).itemValues);

            if (!!description)
            {
                description.text = (item.Item as ShopItem).Description.ToUpper();
            }

            UpgradeItem ui = item.Item as UpgradeItem;

            // The level lock takes priority over every other state. For example, unlock level 5 at
            // player level 3 shows UNAVAILABLE and a "LVL 5" button with no action.
            if (item.Item.UnlockLevel > Main.Instance.Level)
            {
                lockedImage.SetActive(true);
                price.text = "UNAVAILABLE";
                buyButton.Setup("LVL " + (item.Item as ShopItem).unlockLevel.ToString(), null);
                return;
            }

            // The requirement lock applies only when the upgrade is not owned, a requirement is
            // unmet and no higher-level upgrade is held; the label then names the first unmet
            // requirement.
            if (app.shop.structureController.upgradeInventory.Quantity(item.Item) < 1 && app.shop.structureController.upgradeInventory.RequirementNotMet(item) != null && !app.shop.structureController.upgradeInventory.HasHigherLevelUpgrade(item.Item as UpgradeItem))
            {
                lockedImage.SetActive(true);
                price.text = app.shop.structureController.upgradeInventory.RequirementNotMet(item).ItemName.ToUpper();
                buyButton.Setup("REQUIRES", null);
                return;
            }
            if (lockedImage != null) lockedImage.SetActive(false);

            // From here on the upgrade is unlocked; owned upgrades are split by whether they are
            // in use.
            if (app.shop.structureController.upgradeInventory.Quantity(ui) > 0)
            {
                // An owned upgrade in use gets the active background and an inert IN USE button.
                if (app.shop.structureController.upgradeInventory.IsUpgradeInUse(ui))
                {
                    price.text = "OWNED";
                    buyButton.Setup("IN USE", DoNothing);
                    bgrActive.gameObject.SetActive(true);
                    return;
                }
                bgrActive.gameObject.SetActive(false);

                // An owned but idle upgrade can be re-activated only if it allows switching;
                // otherwise it reads as demolished.
                if (ui.canSwitchTo)
                {
                    price.text = "OWNED";
                    buyButton.Setup("ACTIVATE", UseUpgrade);
                }
                else
                {
                    price.text = "OWNED";
                    buyButton.Setup("DEMOLISHED", DoNothing);
                }
                return;
            }

            // An unowned upgrade is for sale unless it cannot be switched to and a higher-level
            // upgrade is already held.
            if (ui.canSwitchTo || !app.shop.structureController.upgradeInventory.HasHigherLevelUpgrade(ui))
            {
                price.text = "UPGRADE AVAILABLE";
                buyButton.Setup("$" + ui.Price.ToString(), BuyUpgrade);
            }
            else
            {
                price.text = "UNAVAILABLE";
                buyButton.Setup("DEMOLISHED", DoNothing);
            }
        }

        private void BuyUpgrade()
        {
            // Raised on the container's parent object rather than handled here, so the owning app
            // controls cash and inventory changes.
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "BuyUpgrade", item);
        }

        private void UseUpgrade()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "UseUpgrade", item);
        }

        /// <summary>
        /// Used where a button needs an action that has no effect.
        /// </summary>
        private void DoNothing() { }


        void OnHover(bool isHover)
        {
            string lvlText = itemName.text;
            bool isLVLText = lvlText == description.text;
        }

    }
}
