/*
 * Inventory of upgrades in which an entry's payload holds a single bool marking it as the upgrade
 * in use for its category; an empty payload reads as false.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using System.Linq;
using UnityEngine;
using I2.Loc;
using Opsive.Shared.Inventory;

namespace almost
{
    public class UpgradeInventory : InventoryContainer
    {
        #region Payload Data

        public bool IsUpgradeInUse(BI item)
        {
            InventoryItem invItem = Inventory.FirstOrDefault(itm => itm.Item == item);

            if (invItem != null)
            {
                return invItem.GetPayload<bool>();
            }

            return false;
        }

        public void SetInUse(BI item, bool isInUse)
        {
            InventoryItem invItem = Inventory.FirstOrDefault(itm => itm.Item == item);

            if (invItem != null)
            {
                // Clears the first entry in the same category that is currently flagged, which can
                // be this entry itself, before setting the new flag, so only one upgrade per
                // category stays active when changes go through here.
                InventoryItem activeInventoryItem = Inventory.FirstOrDefault(itm => itm.Item.category == invItem.Item.category && itm.GetPayload<bool>());

                if (activeInventoryItem != null)
                {
                    activeInventoryItem.SetPayload<bool>(false);
                }

                invItem.SetPayload<bool>(isInUse);
            }
        }

        public UpgradeItem GetActiveUpgradeForCat(Category category)
        {
            InventoryItem activeInventoryItem = Inventory.FirstOrDefault(itm => itm.Item.category == category && itm.GetPayload<bool>());

            if(activeInventoryItem != null)
            {
                return (activeInventoryItem.Item as UpgradeItem);
            }

            return null;
        }

        public bool HasHigherLevelUpgrade(UpgradeItem item)
        {
            // True when any entry in the same category has a higher unlock level than the given
            // upgrade.
            InventoryItem invItem = Inventory.FirstOrDefault(it => it.Item.category == item.category && it.item.UnlockLevel > item.UnlockLevel);

            if (invItem != null)
            {
                return true;
            }
            return false;
        }

        public ShopItem RequirementNotMet(InventoryItem inventoryItem)
        {
            // Returns the first required item this inventory holds none of, or null when all are
            // present; the entry's item must be an UpgradeItem.
            foreach(ItemRequirement ir in (inventoryItem.Item as UpgradeItem).itemRequirements)
            {
                if(Quantity(ir.Item) < 1)
                {
                    return ir.Item;
                }
            }
            return null;
        }

        #endregion
    }
}
