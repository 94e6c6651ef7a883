// Stand-in for Opsive's ItemSetManager/ItemSet: per category, a list of item sets (one item identifier per slot); finds set indices, checks them against the inventory's amounts and tracks the active set.
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Inventory;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Inventory
{
    [Serializable]
    public class ItemSet
    {
        public IItemIdentifier[] Slots = new IItemIdentifier[0];
        public bool Enabled = true;
        public bool Default;
        public string State;
        public ItemSet() { }
        public ItemSet(params IItemIdentifier[] slots) { Slots = slots; }
    }

    [Serializable]
    public class CategoryItemSet
    {
        public uint CategoryID;
        public List<ItemSet> ItemSets = new List<ItemSet>();
    }

    public class ItemSetManager : StateBehavior
    {
        /// <summary>
        /// The collection is only stored and exposed; no category or item lookup in this stub goes
        /// through it.
        /// </summary>
        [SerializeField] protected ItemCollection m_ItemCollection;
        [SerializeField] protected CategoryItemSet[] m_CategoryItemSets = new CategoryItemSet[0];
        protected int[] m_ActiveItemSetIndex = new int[0];
        protected InventoryBase m_Inventory;

        public ItemCollection ItemCollection { get => m_ItemCollection; set => m_ItemCollection = value; }
        public CategoryItemSet[] CategoryItemSets { get => m_CategoryItemSets; set { m_CategoryItemSets = value ?? new CategoryItemSet[0]; m_ActiveItemSetIndex = Enumerable.Repeat(-1, m_CategoryItemSets.Length).ToArray(); } }
        public int[] ActiveItemSetIndex { get { if (m_ActiveItemSetIndex.Length != m_CategoryItemSets.Length) m_ActiveItemSetIndex = Enumerable.Repeat(-1, m_CategoryItemSets.Length).ToArray(); return m_ActiveItemSetIndex; } }
        InventoryBase Inventory => m_Inventory != null ? m_Inventory : (m_Inventory = GetComponent<InventoryBase>());

        protected override void Awake() { base.Awake(); m_ActiveItemSetIndex = Enumerable.Repeat(-1, m_CategoryItemSets.Length).ToArray(); }

        List<ItemSet> Sets(int categoryIndex) => categoryIndex >= 0 && categoryIndex < m_CategoryItemSets.Length ? m_CategoryItemSets[categoryIndex].ItemSets : new List<ItemSet>();
        public int CategoryIndex(uint categoryID) => Array.FindIndex(m_CategoryItemSets, c => c.CategoryID == categoryID);

        public int GetItemSetIndex(Item item, int categoryIndex) => GetItemSetIndex(item, categoryIndex, true);
        public int GetItemSetIndex(Item item, int categoryIndex, bool checkIfValid)
        {
            if (item == null || item.ItemIdentifier == null) return -1;
            var sets = Sets(categoryIndex);
            for (int i = 0; i < sets.Count; i++)
            {
                var slots = sets[i].Slots;
                bool match = item.SlotID >= 0 && item.SlotID < slots.Length ? Same(slots[item.SlotID], item.ItemIdentifier) : slots.Any(s => Same(s, item.ItemIdentifier));
                if (match && (!checkIfValid || IsItemSetValid(categoryIndex, i))) return i;
            }
            return -1;
        }

        static bool Same(IItemIdentifier a, IItemIdentifier b) => a != null && b != null && (ReferenceEquals(a, b) || a.ID == b.ID);

        public int GetDefaultItemSetIndex(int categoryIndex) => Sets(categoryIndex).FindIndex(s => s.Default);

        public bool IsItemSetValid(int categoryIndex, int itemSetIndex)
        {
            var sets = Sets(categoryIndex);
            if (itemSetIndex < 0 || itemSetIndex >= sets.Count || !sets[itemSetIndex].Enabled) return false;
            var inventory = Inventory;
            return sets[itemSetIndex].Slots.All(s => s == null || inventory == null || inventory.GetItemIdentifierAmount(s) > 0);
        }

        public int NextActiveItemSetIndex(int categoryIndex, int currentItemSetIndex, bool traverseForward)
        {
            var sets = Sets(categoryIndex);
            for (int n = 1; n <= sets.Count; n++)
            {
                int i = ((currentItemSetIndex + (traverseForward ? n : -n)) % sets.Count + sets.Count) % sets.Count;
                if (IsItemSetValid(categoryIndex, i)) return i;
            }
            return -1;
        }

        public IItemIdentifier GetEquipItemIdentifier(int categoryIndex, int slotID)
        {
            if (categoryIndex < 0 || categoryIndex >= ActiveItemSetIndex.Length) return null;
            var sets = Sets(categoryIndex);
            int index = ActiveItemSetIndex[categoryIndex];
            return index >= 0 && index < sets.Count && slotID >= 0 && slotID < sets[index].Slots.Length ? sets[index].Slots[slotID] : null;
        }

        public ItemSet GetItemSet(int categoryIndex, int itemSetIndex) { var sets = Sets(categoryIndex); return itemSetIndex >= 0 && itemSetIndex < sets.Count ? sets[itemSetIndex] : null; }
        public void UpdateActiveItemSet(int categoryIndex, int itemSetIndex) { if (categoryIndex >= 0 && categoryIndex < ActiveItemSetIndex.Length) ActiveItemSetIndex[categoryIndex] = itemSetIndex; }
    }
}
