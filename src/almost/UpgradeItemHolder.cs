/*
 * One row in the upgrade details list. It shows the upgrade's preview and name and greys out owned
 * upgrades that are idle and cannot be switched to. Only rows that can still act become the active
 * row when clicked.
 */
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class UpgradeItemHolder : ItemHolder<UpgradeItem>
    {
        public Image preview;
        public Text itemName;
        public Image selectedImage;

        public override void RefreshViews()
        {
            base.RefreshViews();
            preview.sprite = item.preview;
            itemName.text = item.ItemName;


            // The owning list must be an UpgradeItemDetailsUI whose app has been set by Show.
            StatsApp app = (listAdapter as UpgradeItemDetailsUI).app;

            if (app.shop.structureController.upgradeInventory.Quantity(item) > 0)
            {
                // Grey marks an upgrade that is owned, idle and cannot be switched to; such rows
                // ignore clicks.
                if (!app.shop.structureController.upgradeInventory.IsUpgradeInUse(item) && !item.canSwitchTo)//Does Not Switch and Owned
                {
                    preview.color = Color.gray;
                    selectedImage.color = Color.gray;
                }
            }
        }

        public override void OnSelected(bool isSelected)
        {
            base.OnSelected(isSelected);
            // Selection overrides any grey on the frame; green marks the chosen row.
            selectedImage.color = isSelected ? Color.green : Color.white;
        }

        public void OnClick()
        {
            StatsApp app = (listAdapter as UpgradeItemDetailsUI).app;
            // A click selects the row only if the upgrade is unowned, in use or switchable, which
            // matches the rows that are not greyed.
            if (app.shop.structureController.upgradeInventory.Quantity(item) < 1 || app.shop.structureController.upgradeInventory.IsUpgradeInUse(item) || item.canSwitchTo)
            {
                listAdapter.SetActiveHolder(this);
            }
        }
    }
}
