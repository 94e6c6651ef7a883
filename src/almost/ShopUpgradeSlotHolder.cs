/*
 * Renders one upgrade-category slot. It finds the shop's inventory entry in that category whose
 * bool payload is true, then shows that entry's preview and values. When no entry matches, the
 * slot appears empty.
 */
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Inventory;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Inventory;

namespace almost
{
    public class ShopUpgradeSlotHolder : ItemHolder<Category>
    {
        public Text title;
        public Image preview;
        public ValueListUI values;

        /// <summary>
        /// Valid only while the adapter is a ShopUpgradeSection whose Setup has already run.
        /// </summary>
        protected StatsApp app { get => (listAdapter as ShopUpgradeSection).app; }

        public override void RefreshViews()
        {
            base.RefreshViews();
            // The first matching entry wins if several in the category have a true payload.
            InventoryItem upgradeItem = app.shop.structureController.upgradeInventory.inventory.FirstOrDefault(i => i.GetPayload<bool>() && i.Item.category == item);
            title.text = item.categoryName;
            if (upgradeItem != null)
            {
                preview.sprite = upgradeItem.Item.preview;
                values.SetItems((upgradeItem.Item as ShopItem).itemValues);
            }
            else
            {
                //Empty Item
                preview.sprite = null;
                // An empty list clears the value rows instead of leaving the previous slot's
                // values.
                values.SetItems(new List<ItemValue>());
            }
        }

        public void OnClick()
        {
            (listAdapter as ShopUpgradeSection).ShowUpgradeDetails(item);
        }
    }
}
