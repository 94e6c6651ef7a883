/*
 * Relays upgrade items in an inventory as MessageDispatcher messages. When an inventory reports
 * ready, each UpgradeItem in it goes out as "onUpgraded", then "onUpgradesReady" follows.
 * UpgradeItems added later are relayed the same way. A purchase restore first removes
 * non-consumable upgrades and keeps them aside; a failed restore re-adds them, and a successful
 * one drops the list.
 */
using System.Collections.Generic;
using UnityEngine;
using LordaDex;
using com.ootii.Messages;
using System.Linq;

namespace almost.WF
{
    public class UpgradeManager : Singleton<UpgradeManager>
    {
        #region Varialbles

        SimpleInventory inventory = null;
        List<InventoryItemWF> upgrades = null;

        #endregion

        #region Properties
        
        /// <summary>
        /// Becomes true only after the inventory is stored and both the "onUpgraded" round and
        /// "onUpgradesReady" are sent.
        /// </summary>
        public bool IsReady { get; set; }

        #endregion

        #region Unity methods

        private void OnEnable()
        {
            MessageDispatcher.AddListener("onInventoryReady", OnInventoryReady);
            MessageDispatcher.AddListener("onNewItemAdded", OnAddItem);

            MessageDispatcher.AddListener("restorePurchases", OnRestorePurchases);
            MessageDispatcher.AddListener("onPurchasesRestored", OnPurchasesRestored);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onInventoryReady", OnInventoryReady);
            MessageDispatcher.RemoveListener("onNewItemAdded", OnAddItem);

            MessageDispatcher.RemoveListener("restorePurchases", OnRestorePurchases);
            MessageDispatcher.RemoveListener("onPurchasesRestored", OnPurchasesRestored);
        }

        #endregion

        #region Other methods

        void OnPurchasesRestored(IMessage rMessage)
        {
            // All good? Data is true.
            if ((bool)rMessage.Data == true) upgrades = null;

            // Else add back items.
            else if (upgrades != null)
            {
                foreach (var f in upgrades)
                {
                    // Reached only on a failed restore with a kept list; each entry returns with
                    // its stored quantity.
                    MessageDispatcher.SendMessage(f.Item, "onAddItem", f.quantity, 0);
                }
            }
        }

        void OnRestorePurchases(IMessage rMessage)
        {
            // Get upgrades and remove them from the inventory
            upgrades = inventory.inventory.FindAll(i => i.Item.GetType() == typeof(UpgradeItem) && ((UpgradeItem)i.Item).nonConsumable);
            // Loops over the separate list FindAll returned, so removing entries from the
            // inventory does not disturb it.
            foreach (var i in upgrades)
            {
                inventory.Remove(i);
            }
        }

        void OnInventoryReady(IMessage rMessage)
        {
            // A sender that is not a SimpleInventory leaves this null; CalculateUpgradeValues then
            // sends nothing, yet readiness is still announced.
            inventory = rMessage.Sender as SimpleInventory;
            CalculateUpgradeValues();

            MessageDispatcher.SendMessage("onUpgradesReady", 0);

            IsReady = true;
        }

        void OnAddItem(IMessage rMessage)
        {
            if ((rMessage.Data as InventoryItemWF).Item.GetType() == typeof(UpgradeItem))
            {
                MessageDispatcher.SendMessage(this, "onUpgraded", rMessage.Data as InventoryItemWF, 0);
            }
        }

        void CalculateUpgradeValues()
        {
            if (inventory == null) return;

            // The local list shadows the field, so upgrades kept for a restore stay untouched; the
            // type check is exact and excludes subclasses.
            var upgrades = inventory.inventory.FindAll(i => i.Item.GetType() == typeof(UpgradeItem));

            foreach (var i in upgrades)
            {
                MessageDispatcher.SendMessage(this, "onUpgraded", i, 0);
            }
        }

        #endregion
    }
}
