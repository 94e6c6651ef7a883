using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities.Items
{
    /// <summary>
    /// Toggles between two equiped items.
    /// </summary>
    [DefaultStartType(AbilityStartType.ButtonDown)]
    [DefaultInputName("Equip On Aim")]
    public class EquipOnAim : EquipSwitcher
    {
        // The items type to start aiming with. -1 if not applicable.
        private int m_ItemSetIndex = -1;

        // The previously enquiped item.
        private int m_PrevItemSetIndex;

        /// <summary>
        /// Registers for the item events.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            if (m_EquipUnequipItemAbility == null) { return; }
            // The ability registers for two events so the aim ability can be started/stopped.
            EventHandler.RegisterEvent<Item, bool>(m_GameObject, "OnNextItemSet", OnNextItemSet);
            EventHandler.RegisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }

        /// <summary>
        /// Sets the previously equipped item.
        /// </summary>
        /// <param name="itemSetIndex">The index of the item being equipped.</param>
        protected override void OnItemSetIndexChange(int itemSetIndex)
        {
            // The item shouldn't become equipped if the current character is still concurrently trying to eqip the item.
            if (itemSetIndex == -1 || (m_ItemSetIndex != -1 && itemSetIndex == m_ItemSetManager.GetDefaultItemSetIndex(m_ItemSetCategoryIndex))) { return; }
            m_PrevItemSetIndex = itemSetIndex;
            if (m_ItemSetIndex == -1) {
                m_ItemSetIndex = itemSetIndex;
            }
        }

        /// <summary>
        /// Can the ability execute?
        /// </summary>
        /// <returns>True if the ability can execute.</returns>
        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility()) { return false; }

            // Picks the set after the remembered one; the start fails when none exists or it is
            // already active.
            m_ItemSetIndex = m_ItemSetManager.NextActiveItemSetIndex(m_ItemSetCategoryIndex, m_PrevItemSetIndex, true);
            return m_ItemSetIndex != -1 && m_ItemSetIndex != m_EquipUnequipItemAbility.ActiveItemSetIndex;
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            m_EquipUnequipItemAbility.StartEquipUnequip(m_ItemSetIndex);
        }

        /// <summary>
        /// Stop the ability.
        /// </summary>
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);

            // Restore old item set.
            m_PrevItemSetIndex--;
            m_EquipUnequipItemAbility.StartEquipUnequip(-1, true);
        }

        /// <summary>
        /// The next item set should become equipped. Start the aiming ability.
        /// </summary>
        /// <param name="unequipOnFailure">Should the ability be unequipped upon failure?</param>
        private void OnNextItemSet(Item item, bool unequipOnFailure)
        {
            // Reacts only to this category's items whose identifier matches the slot's equip
            // identifier.
            if (!item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID)) { return; }        
            var defaultIdentifier = m_ItemSetManager.GetEquipItemIdentifier(m_ItemSetCategoryIndex, item.SlotID);
            if (item.ItemIdentifier.ID != defaultIdentifier.ID) return;

            if (!StartAbility() && unequipOnFailure) {
                // The item could not be equipped. Unequip the item if it is still being equipped.
                m_EquipUnequipItemAbility.StartEquipUnequip(-1);
            }
        }

        /// <summary>
        /// Remove all on death called.
        /// </summary>
        /// <param name="position">The position of the death.</param>
        /// <param name="force">The force of the death.</param>
        /// <param name="attacker">The GameObject that killed the agent.</param>
        protected override void OnDeath(Vector3 position, Vector3 force, GameObject attacker)
        {
            // The items shouldn't re-equip after death if the Remove All On Death options are enabled.
            if (m_Inventory.RemoveAllOnDeath) {
                m_PrevItemSetIndex = m_ItemSetIndex = -1;
            }
        }
        private void OnPickupItem(Item item, int q, bool b1, bool b2)
        {
            if (item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID))
            {
                if (m_EquipUnequipItemAbility.ActiveItemSetIndex == -1 && m_PrevItemSetIndex == 0 || m_PrevItemSetIndex == -1)
                {
                    int itemSetIndex = m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex);
                    m_PrevItemSetIndex = itemSetIndex;
                }
            }
        }
        /// <summary>
        /// Unregisters the item events.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (m_EquipUnequipItemAbility != null) {
                EventHandler.UnregisterEvent<Item, bool>(m_GameObject, "OnNextItemSet", OnNextItemSet);
            }
            EventHandler.UnregisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }
    }
}
