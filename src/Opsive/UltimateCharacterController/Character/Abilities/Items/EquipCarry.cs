/*
 * Keeps a category's item set in step with inventory events. Equipping an item of this ability's
 * category requests the matching item set at once. Unequipping such an item clears the category by
 * requesting set -1. Pickups of the category record a set index in m_PrevItemSetIndex, and a death
 * with remove-all-on-death resets it to -1. Awake subscribes three handlers and OnDestroy removes
 * the same three, so both lists must change together.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities.Items
{
    /// <summary>
    /// Toggles between two equiped items.
    /// </summary>
    [DefaultStartType(AbilityStartType.ButtonDown)]
    [DefaultInputName("Toggle Category Equip")]

    public class EquipCarry : EquipSwitcher
    {
        /// <summary>
        /// -1 means no set is recorded; pickups fill it in, and deaths that remove everything reset
        /// it.
        /// </summary>
        protected int m_PrevItemSetIndex = -1;


        private bool m_ShouldEquipItem = true;

        /// <summary>
        /// Stops the ability.
        /// </summary>
        protected override void AbilityStopped(bool force)
        {
            // Requests set -1, which unequips the category, before the base stop logic runs.
            m_EquipUnequipItemAbility.StartEquipUnequip(-1, true);
            base.AbilityStopped(force);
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
            if (m_Inventory.RemoveAllOnDeath)
            {
                m_PrevItemSetIndex = -1;
            }
        }

        /// <summary>
        /// Registers for the inventory events.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnInventoryEquipItem", OnEquipItem);
            EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnInventoryUnequipItem", OnUnequipItem);
            EventHandler.RegisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }
        void OnEquipItem(Item item, int q)
        {
            UnityEngine.Debug.Log("item equiped" + item.name);
            // Only items whose category ID matches this ability's category are acted on; all
            // others are ignored.
            if (item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID))
            {
                // The lookup result is passed on unchecked, so a -1 result turns this into the
                // same request as an unequip.
                var index = m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex);
                m_EquipUnequipItemAbility.StartEquipUnequip(index, true);
            }
        }
        void OnUnequipItem(Item item, int q)
        {
            UnityEngine.Debug.Log("item unequiped" + item.name);
            if (item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID))
            {
                m_EquipUnequipItemAbility.StartEquipUnequip(-1, true);
            }
        }
        private void OnPickupItem(Item item, int q, bool b1, bool b2)
        {
            if (item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID))
            {
                // && binds tighter than ||, so this reads (active == -1 && prev == 0) || prev ==
                // -1. With prev 3 nothing is recorded; with prev -1 it always is; with prev 0 it
                // is recorded only while no set is active.
                if (m_EquipUnequipItemAbility.ActiveItemSetIndex == -1 && m_PrevItemSetIndex == 0 || m_PrevItemSetIndex == -1)
                {
                    int itemSetIndex = m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex);
                    m_PrevItemSetIndex = itemSetIndex;
                }
            }
        }
        ///<summary>
        /// Unregisters the inventory events.
        ///</summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            // Uses the same event names, type arguments and handlers as Awake; any mismatch leaves
            // a subscription behind.
            EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnInventoryEquipItem", OnEquipItem);
            EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnInventoryUnequipItem", OnUnequipItem);
            EventHandler.UnregisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }

    }
}
