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

    public class EquipCategory : EquipSwitcher
    {
        [Tooltip("Should the default ItemSet be toggled upon start?")]
        [SerializeField] protected bool m_ToggleDefaultItemSetOnStart;
        public bool ToggleDefaultItemSetOnStart { get { return m_ToggleDefaultItemSetOnStart; } set { m_ToggleDefaultItemSetOnStart = value; } }
        protected int m_PrevItemSetIndex = -1;


        public bool unequipOnButtonUp = false;
        private bool m_ShouldEquipItem = true;

        /// <summary>
        /// Starts the ability.
        /// </summary>
        public override void Start()
        {
            // Starting from an empty slot, the first activation unequips to the default set rather
            // than equipping a remembered one.
            if (m_ToggleDefaultItemSetOnStart && m_ItemSetManager.ActiveItemSetIndex[m_ItemSetCategoryIndex] == -1) {
                m_ShouldEquipItem = false;
                base.StartAbility();
            }
        }
        protected override void OnItemSetIndexChange(int itemSetIndex)
        {
            int defaultItemSetIndex = m_ItemSetManager.GetDefaultItemSetIndex(m_ItemSetCategoryIndex);
            // Reaching the default set means the next activation should equip again; any other set
            // means the next activation should unequip.
            m_ShouldEquipItem = itemSetIndex == defaultItemSetIndex;
            if ( itemSetIndex == defaultItemSetIndex)
            {
                if(!m_ItemSetManager.IsItemSetValid(m_ItemSetCategoryIndex, m_PrevItemSetIndex))
                {
                    UnityEngine.Debug.Log("itemst not valid");
                    m_PrevItemSetIndex = -1; // Fallback to sheath
                }
                return;
            }

            // An invalid set is not remembered, so the previous valid set stays the one to
            // re-equip.
            if(!m_ItemSetManager.IsItemSetValid(m_ItemSetCategoryIndex, itemSetIndex))
            {
                m_ShouldEquipItem = true; // fallback to drawing hand equipment category
                return;
            }

            m_PrevItemSetIndex = itemSetIndex;
        }
        
        // Can the ability be started?
        public override bool CanStartAbility()
        {
            // The ability can be started if the super call returns true and if there is a previously equipped item.
            if (!base.CanStartAbility())
            {
                UnityEngine.Debug.Log("Force start ability");
                return false;
            }
            if (m_PrevItemSetIndex == -1)
            {
                UnityEngine.Debug.Log("Cant start ability prev item set sucks");
                return false;
            }

            return m_PrevItemSetIndex != m_ItemSetManager.GetDefaultItemSetIndex(m_ItemSetCategoryIndex);
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            var defaultIndex = m_ItemSetManager.GetDefaultItemSetIndex(m_ItemSetCategoryIndex);
            //There will be no default item set, thus it will unequip the item.
            var newIndex = m_ShouldEquipItem ? m_PrevItemSetIndex : defaultIndex;
            m_EquipUnequipItemAbility.StartEquipUnequip(newIndex, instant: false);
            m_ShouldEquipItem = newIndex == defaultIndex;

            // With unequipOnButtonUp, the ability stays active after equipping, so releasing the
            // button stops it and AbilityStopped triggers the unequip.
            if (!unequipOnButtonUp || m_ShouldEquipItem)
                base.StopAbility();
        }
        /// <summary>
        /// Can the ability be stopped?
        /// </summary>
        /// <returns>True if the ability can be stopped.</returns>
        public override bool CanStopAbility()
        {
            // While holding for button-up, stopping waits until the equip ability is free to start
            // again.
            return (!unequipOnButtonUp || m_EquipUnequipItemAbility.CanStartAbility()) && base.CanStopAbility();
        }

        /// <summary>
        /// Stops the ability.
        /// </summary>
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            // Restarting after stop performs the unequip half of the toggle when the button is
            // released.
            if (unequipOnButtonUp && !m_ShouldEquipItem)
                base.StartAbility();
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
            EventHandler.RegisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }
        void OnEquipItem(Item item, int q)
        {
            // Equipping any item from another category instantly unequips this category.
            if (!item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID))
            {
                m_EquipUnequipItemAbility.StartEquipUnequip(-1, true);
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
        ///<summary>
        /// Unregisters the inventory events.
        ///</summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnInventoryEquipItem", OnEquipItem);
            EventHandler.UnregisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }

    }
}
