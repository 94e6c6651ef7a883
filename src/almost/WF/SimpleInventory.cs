/*
 * Keeps the player's item stacks, one per WFItem. It registers itself in MR and WFDB when enabled.
 * "onAddItem" and "onRemoveItem" messages carry the item as sender and an int quantity as data.
 * The list is written to VSS under "WF_INVENTORY" on "onGameSave", and read back on
 * "onGameLoaded", after which "onInventoryReady" is announced. InventoryItemWF keeps the item's id
 * next to its reference, so a missing reference can be looked up again through WFDB.
 */
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace almost.WF
{
    [CreateAssetMenu]
    public class SimpleInventory : MonoBehaviour
    {
        public List<InventoryItemWF> inventory = new List<InventoryItemWF>();
        public MR mr;

        private void OnEnable()
        {
            // Other code finds this instance through mr.inventory or WFDB.inventory only after
            // this component has been enabled.
            mr.inventory = this;
            WFDB.inventory = this;
            MessageDispatcher.AddListener("onGameLoaded", OnLoaded);
            MessageDispatcher.AddListener("onGameSave", OnSave);
            MessageDispatcher.AddListener("onAddItem", OnAddItem);
            MessageDispatcher.AddListener("onRemoveItem", OnRemoveItem);
        }


        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onGameLoaded", OnLoaded);
            MessageDispatcher.RemoveListener("onGameSave", OnSave);
            MessageDispatcher.RemoveListener("onAddItem", OnAddItem);
            MessageDispatcher.RemoveListener("onRemoveItem", OnRemoveItem);
        }

        void OnRemoveItem(IMessage rMessage)
        {
            // The sender must be the WFItem itself; any other sender becomes null. The data must
            // be a boxed int.
            var item = rMessage.Sender as WFItem;
            int quantity = (int)rMessage.Data;
            Remove(item, quantity);
        }

        void OnAddItem(IMessage rMessage)
        {
            var item = rMessage.Sender as WFItem;
            int quantity = (int)rMessage.Data;
            Add(item, quantity);
        }
	
        public void OnSave(IMessage message)
        {
            VSS.Set("WF_INVENTORY", inventory);
        }

        public void OnLoaded(IMessage message)
        {
            // Replaces the whole list with the stored one. If the key is missing, the list becomes
            // empty.
            inventory = VSS.Get("WF_INVENTORY", new List<InventoryItemWF>());
            MessageDispatcher.SendMessage(this, "onInventoryReady", this, 0f);
        }
	
        public void Add(WFItem item, int quantity)
        {
            // Matches through the Item property, which may resolve a stack's reference from WFDB
            // by id during the search.
            var invItem = inventory.FirstOrDefault(itm => itm.Item == item);
            if (invItem != null)
            {
                invItem.quantity += quantity;
            }
            else
            {
                invItem = new InventoryItemWF(item, quantity);
                inventory.Add(invItem);
            }
            
            // Sent both for a new stack and for a larger existing stack, with the stack as data.
            MessageDispatcher.SendMessage(this, "onNewItemAdded", invItem, 0f);
        }
	
        public void Remove(WFItem item, int quantity)
        {
            var invItem = inventory.FirstOrDefault(itm => itm.Item == item);
            if (invItem != null)
            {
                // A stack that drops to zero or below is removed; 3 minus 5 leaves −2, so the
                // stack goes. An unknown item does nothing, and a negative quantity increases the
                // stack.
                invItem.quantity -= quantity;
                if (invItem.quantity <= 0)
                {
                    inventory.Remove(invItem);
                }
            }
        }

        /// <summary>
        /// Drops the whole stack whatever its quantity. This overload does not match by item.
        /// </summary>
        public void Remove(InventoryItemWF inventoryItem)
        {
            if (inventory.Contains(inventoryItem))
            {
                inventory.Remove(inventoryItem);
            }
        }

        public virtual int Quantity(WFItem item)
        {
            var invItem = inventory.FirstOrDefault(itm => itm.Item == item);
            if (invItem != null)
            {
                return invItem.quantity;
            }

            return 0;
        }
        public virtual int Quantity(string id)
        {
            // Matches the stored id directly, with no WFDB lookup.
            var invItem = inventory.FirstOrDefault(itm => itm.id == id);
            if (invItem != null)
            {
                return invItem.quantity;
            }

            return 0;
        }
    }

    [System.Serializable]
    public class InventoryItemWF
    {
        public string id;
        public int quantity;
        /// <summary>
        /// The reference is saved with Odin's serializer, and the id is kept separately as a
        /// fallback.
        /// </summary>
        [OdinSerialize] private WFItem item;

        /// <summary>
        /// Leaves id null and quantity 0.
        /// </summary>
        public InventoryItemWF()
        {
            
        }
        public InventoryItemWF(WFItem itm, int quantity)
        {
            id = itm.ID;
            item = itm;
            this.quantity = quantity;
        }

        public WFItem Item
        {
            get
            {
                // Looks the item up only when the reference is missing and an id exists. The
                // result is cached for later reads.
                if (item == null && !string.IsNullOrEmpty(id))
                    item = WFDB.GetItem<WFItem>(id);
                return item;
            }

        }
    }



}
