// Stand-in for Opsive's InventoryBase/Inventory: counts item amounts per identifier, holds the character's Item components and the item equipped in each slot; raises the pickup/adjust events on the character.
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using Opsive.Shared.Inventory;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Inventory
{
    public abstract class InventoryBase : StateBehavior
    {
        /// <summary>
        /// This stub only stores the flag; nothing here listens for the character's death or
        /// removes items when it happens.
        /// </summary>
        [SerializeField] protected bool m_RemoveAllOnDeath = true;
        [SerializeField] protected int m_SlotCount = 2;
        protected readonly Dictionary<IItemIdentifier, int> m_Amounts = new Dictionary<IItemIdentifier, int>();
        protected readonly List<Item> m_Items = new List<Item>();
        protected Item[] m_ActiveItems;

        public bool RemoveAllOnDeath { get => m_RemoveAllOnDeath; set => m_RemoveAllOnDeath = value; }
        public int SlotCount { get => m_SlotCount; set { m_SlotCount = value; m_ActiveItems = new Item[value]; } }
        Item[] Active => m_ActiveItems ??= new Item[m_SlotCount];

        public int GetItemIdentifierAmount(IItemIdentifier itemIdentifier) => itemIdentifier != null && m_Amounts.TryGetValue(itemIdentifier, out var n) ? n : 0;
        public IItemIdentifier[] GetAllItemIdentifiers() => m_Amounts.Where(p => p.Value > 0).Select(p => p.Key).ToArray();

        public bool Pickup(IItemIdentifier itemIdentifier, int amount, int slotID) => Pickup(itemIdentifier, amount, slotID, false, false);
        public bool Pickup(IItemIdentifier itemIdentifier, int amount, int slotID, bool immediatePickup, bool forceEquip) => Pickup(itemIdentifier, amount, slotID, immediatePickup, forceEquip, true);
        public virtual bool Pickup(IItemIdentifier itemIdentifier, int amount, int slotID, bool immediatePickup, bool forceEquip, bool notifyOnPickup)
        {
            if (itemIdentifier == null || amount <= 0) return false;
            var capacity = (itemIdentifier as ItemType)?.Capacity ?? int.MaxValue;
            var before = GetItemIdentifierAmount(itemIdentifier);
            var after = (int)System.Math.Min((long)before + amount, capacity);
            if (after == before) return false;
            m_Amounts[itemIdentifier] = after;
            if (notifyOnPickup) EventHandler.ExecuteEvent(gameObject, "OnInventoryPickupItemIdentifier", itemIdentifier, after - before, immediatePickup, forceEquip);
            var item = GetItem(itemIdentifier, slotID);
            if (notifyOnPickup && item != null) EventHandler.ExecuteEvent(gameObject, "OnInventoryPickupItem", item, after - before, immediatePickup, forceEquip);
            EventHandler.ExecuteEvent(gameObject, "OnInventoryAdjustItemIdentifierAmount", itemIdentifier, after);
            return true;
        }

        public void AdjustItemIdentifierAmount(IItemIdentifier itemIdentifier, int amount)
        {
            if (itemIdentifier == null || amount == 0) return;
            if (amount > 0) { Pickup(itemIdentifier, amount, -1, false, false); return; }
            RemoveItemIdentifier(itemIdentifier, -1, -amount, false);
        }

        public virtual bool RemoveItemIdentifier(IItemIdentifier itemIdentifier, int slotID, int amount, bool drop)
        {
            var before = GetItemIdentifierAmount(itemIdentifier);
            if (before == 0 || amount <= 0) return false;
            var after = System.Math.Max(0, before - amount);
            if (after == 0) m_Amounts.Remove(itemIdentifier); else m_Amounts[itemIdentifier] = after;
            for (int i = 0; i < Active.Length; i++) if (after == 0 && Active[i] != null && Active[i].ItemIdentifier == itemIdentifier) UnequipItem(i);
            EventHandler.ExecuteEvent(gameObject, "OnInventoryAdjustItemIdentifierAmount", itemIdentifier, after);
            return true;
        }

        public void RemoveAllItems() { foreach (var id in m_Amounts.Keys.ToArray()) RemoveItemIdentifier(id, -1, GetItemIdentifierAmount(id), false); }

        public void AddItem(Item item) { if (item != null && !m_Items.Contains(item)) m_Items.Add(item); }
        public Item GetItem(IItemIdentifier itemIdentifier, int slotID) => m_Items.FirstOrDefault(i => i != null && i.ItemIdentifier == itemIdentifier && (slotID < 0 || i.SlotID == slotID));
        public Item[] GetAllItems() => m_Items.Where(i => i != null).ToArray();
        public Item GetActiveItem(int slotID) => slotID >= 0 && slotID < Active.Length ? Active[slotID] : null;

        public void EquipItem(IItemIdentifier itemIdentifier, int slotID, bool immediateEquip)
        {
            var item = GetItem(itemIdentifier, slotID);
            if (item == null || slotID < 0 || slotID >= Active.Length) return;
            if (Active[slotID] != null && Active[slotID] != item) UnequipItem(slotID);
            Active[slotID] = item;
            item.Equip(immediateEquip);
            EventHandler.ExecuteEvent(gameObject, "OnInventoryEquipItem", item, slotID);
        }

        public void UnequipItem(int slotID)
        {
            var item = GetActiveItem(slotID);
            if (item == null) return;
            Active[slotID] = null;
            item.Unequip();
            EventHandler.ExecuteEvent(gameObject, "OnInventoryUnequipItem", item, slotID);
        }
    }

    public class Inventory : InventoryBase { }
}
