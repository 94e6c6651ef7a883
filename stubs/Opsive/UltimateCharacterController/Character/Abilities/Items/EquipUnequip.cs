// Stand-in for Opsive's EquipUnequip, EquipSwitcher, ToggleEquip and Use: StartEquipUnequip unequips the category's current set and equips the requested one at once through the inventory, raising the will-equip/complete events, then stops; Use starts the usable actions of the equipped items, uses them (at once, there being no animation event), updates and stops them.
using System.Linq;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;
using UnityEngine;
using UsableItem = Opsive.UltimateCharacterController.Items.Actions.UsableItem;

namespace Opsive.UltimateCharacterController.Character.Abilities.Items
{
    public class EquipUnequip : ItemAbility
    {
        [SerializeField] protected int m_ItemSetCategoryIndex;
        protected ItemSetManager m_ItemSetManager;
        protected int m_ActiveItemSetIndex = -1;
        protected int m_TargetItemSetIndex = -1;
        protected bool m_Immediate;

        public int ItemSetCategoryIndex { get => m_ItemSetCategoryIndex; set => m_ItemSetCategoryIndex = value; }
        public int ActiveItemSetIndex => m_ActiveItemSetIndex;
        public override bool IsConcurrent => true;

        public override void Awake()
        {
            base.Awake();
            m_ItemSetManager = m_GameObject.GetComponent<ItemSetManager>();
        }

        public bool StartEquipUnequip(int itemSetIndex, bool forceEquip = false, bool instant = false)
        {
            if (itemSetIndex == m_ActiveItemSetIndex) return false;
            if (itemSetIndex != -1 && m_ItemSetManager != null && !m_ItemSetManager.IsItemSetValid(m_ItemSetCategoryIndex, itemSetIndex)) return false;
            if (IsActive) StopAbility(true);
            m_TargetItemSetIndex = itemSetIndex;
            m_Immediate = instant;
            return m_CharacterLocomotion.TryStartAbility(this, true, forceEquip);
        }

        /// <summary>
        /// Everything happens inside this call, with no animation events or waits, and ends in a
        /// forced stop. Every active item in every slot is unequipped first, even one the new set
        /// keeps, whereas the real ability equips and unequips over animation events and leaves
        /// shared items equipped.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            if (m_Inventory != null)
            {
                for (int slot = 0; slot < m_Inventory.SlotCount; slot++)
                {
                    var item = m_Inventory.GetActiveItem(slot);
                    if (item == null) continue;
                    m_Inventory.UnequipItem(slot);
                    EventHandler.ExecuteEvent(m_GameObject, "OnAbilityUnequipItemComplete", item, slot);
                }
            }
            m_ActiveItemSetIndex = m_TargetItemSetIndex;
            m_ItemSetManager?.UpdateActiveItemSet(m_ItemSetCategoryIndex, m_ActiveItemSetIndex);
            var set = m_ItemSetManager?.GetItemSet(m_ItemSetCategoryIndex, m_ActiveItemSetIndex);
            if (set != null && m_Inventory != null)
            {
                for (int slot = 0; slot < set.Slots.Length; slot++)
                {
                    var item = set.Slots[slot] == null ? null : m_Inventory.GetItem(set.Slots[slot], slot);
                    if (item == null) continue;
                    EventHandler.ExecuteEvent(m_GameObject, "OnAbilityWillEquipItem", item, slot);
                    m_Inventory.EquipItem(set.Slots[slot], slot, m_Immediate);
                    EventHandler.ExecuteEvent(m_GameObject, "OnAbilityEquipItemComplete", item, slot);
                }
            }
            EventHandler.ExecuteEvent(m_GameObject, "OnItemSetIndexChange", m_ItemSetCategoryIndex, m_ActiveItemSetIndex);
            StopAbility(true);
        }
    }

    public abstract class EquipSwitcher : ItemAbility
    {
        [SerializeField] protected uint m_ItemSetCategoryID;
        protected int m_ItemSetCategoryIndex;
        protected ItemSetManager m_ItemSetManager;
        protected EquipUnequip m_EquipUnequipItemAbility;

        public uint ItemSetCategoryID { get => m_ItemSetCategoryID; set => m_ItemSetCategoryID = value; }
        public override bool IsConcurrent => true;

        public override void Awake()
        {
            base.Awake();
            m_ItemSetManager = m_GameObject.GetComponent<ItemSetManager>();
            m_ItemSetCategoryIndex = m_ItemSetManager != null ? System.Math.Max(0, m_ItemSetManager.CategoryIndex(m_ItemSetCategoryID)) : 0;
            m_EquipUnequipItemAbility = GetAbilities<EquipUnequip>().FirstOrDefault(a => a.ItemSetCategoryIndex == m_ItemSetCategoryIndex) ?? GetAbility<EquipUnequip>();
            EventHandler.RegisterEvent<int, int>(m_GameObject, "OnItemSetIndexChange", OnItemSetIndexChange);
            EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
        }

        void OnItemSetIndexChange(int categoryIndex, int itemSetIndex) { if (categoryIndex == m_ItemSetCategoryIndex) OnItemSetIndexChange(itemSetIndex); }
        protected virtual void OnItemSetIndexChange(int itemSetIndex) { }
        protected virtual void OnDeath(Vector3 position, Vector3 force, GameObject attacker) { }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<int, int>(m_GameObject, "OnItemSetIndexChange", OnItemSetIndexChange);
            EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
        }
    }

    public class ToggleEquip : EquipSwitcher
    {
        protected int m_PrevItemSetIndex = -1;

        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            var current = m_EquipUnequipItemAbility != null ? m_EquipUnequipItemAbility.ActiveItemSetIndex : -1;
            if (current != -1) { m_PrevItemSetIndex = current; m_EquipUnequipItemAbility.StartEquipUnequip(-1); }
            else if (m_PrevItemSetIndex != -1) m_EquipUnequipItemAbility?.StartEquipUnequip(m_PrevItemSetIndex);
            StopAbility();
        }
    }

    public class Use : ItemAbility
    {
        [SerializeField] protected int m_ActionID;
        [SerializeField] protected int m_SlotID = -1;
        public int ActionID { get => m_ActionID; set => m_ActionID = value; }
        public int SlotID { get => m_SlotID; set => m_SlotID = value; }
        // Uses the usable actions of the items equipped in its slot (every slot when -1): starts them, updates them each frame and stops them.
        readonly System.Collections.Generic.List<UsableItem> m_Using = new System.Collections.Generic.List<UsableItem>();
        /// <summary>
        /// ActionID takes no part in choosing actions: every UsableItem on an equipped item that
        /// accepts the Start state is used, whereas the real Use matches actions by ID.
        /// </summary>
        UsableItem[] Usable() => m_Inventory == null ? new UsableItem[0] : Enumerable.Range(0, m_Inventory.SlotCount).Where(s => m_SlotID == -1 || s == m_SlotID)
            .Select(m_Inventory.GetActiveItem).Where(i => i != null).SelectMany(i => i.GetComponents<UsableItem>()).Where(a => a.CanUseItem(this, UseAbilityState.Start)).ToArray();
        public override bool CanStartAbility() => base.CanStartAbility() && Usable().Length > 0;
        protected override void AbilityStarted() { base.AbilityStarted(); m_Using.AddRange(Usable()); foreach (var a in m_Using) a.StartItemUse(this); }
        public override void Update() { base.Update(); foreach (var a in m_Using.ToArray()) { if (a.IsItemUsePending()) a.UseItem(); a.UseItemUpdate(); } }
        protected override void AbilityStopped(bool force) { foreach (var a in m_Using) a.StopItemUse(); m_Using.Clear(); base.AbilityStopped(force); }
    }
}
