/*
 * Lets other code equip or unequip its category's item sets by Item or ItemType, and also works as
 * a toggle ability. Each public method first looks up the item's set index through the
 * ItemSetManager. If the lookup gives -1 it returns false; otherwise it returns the result of the
 * StartEquipUnequip request. The toggle switches between the remembered set in m_PrevItemSetIndex
 * and the category's default set, with m_ShouldEquipItem choosing the direction. Pickups record
 * the remembered set and every death clears it. When m_UnequipOnEquip is set, equipping an item
 * from another category clears this one.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities.Items
{
    /// <summary>
    /// Equips or unequips the items of a category on request.
    /// </summary>
    [DefaultStartType(AbilityStartType.ButtonDown)]
    [DefaultInputName("Toggle Category Equip")]
    [AllowDuplicateTypes]
    public class ForceEquip : EquipSwitcher
    {
        [Tooltip("Should the default ItemSet be toggled upon start?")]
        [SerializeField] protected bool m_ToggleDefaultItemSetOnStart;
        public bool ToggleDefaultItemSetOnStart { get { return m_ToggleDefaultItemSetOnStart; } set { m_ToggleDefaultItemSetOnStart = value; } }
        /// <summary>
        /// Read by OnEquipItem: when true, equipping an item from a different category requests set
        /// -1 for this category.
        /// </summary>
        [Tooltip("Should the item be unequipped if another set is erquipped?")]
        [SerializeField] protected bool m_UnequipOnEquip = false;
        /// <summary>
        /// When assigned, ForceUnequipItem(ItemType, bool) uses it as the probe item's identifier
        /// for the set lookup instead of the passed type.
        /// </summary>
        [SerializeField] protected ItemType m_DefaultItemOnUnequip;

        /// <summary>
        /// -1 means nothing is remembered; CanStartAbility refuses to start while it is -1 or
        /// equals the default set.
        /// </summary>
        protected int m_PrevItemSetIndex = -1;

        // Should the item be equipped when the ability wants to start?
        
        public bool unequipOnButtonUp = false;
        /// <summary>
        /// True makes the next AbilityStarted equip m_PrevItemSetIndex; false makes it go to the
        /// default set. AbilityStarted flips it after each switch.
        /// </summary>
        private bool m_ShouldEquipItem = true;
        public override bool IsConcurrent => true;
        /// <summary>
        /// Starts the ability.
        /// </summary>
        public override void Start()
        {
            base.Start();
        }
        /// <summary>
        /// A -1 lookup means no set in this category holds the item, so no request is made and
        /// false is returned.
        /// </summary>
        public bool EquipItem(Item item)
        {
            var itemSetIndex = m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex);
            if (itemSetIndex == -1) { return false; }
            return m_EquipUnequipItemAbility.StartEquipUnequip(itemSetIndex, false);
        }
        /// <summary>
        /// The lookup only confirms that the item belongs to a set in this category. The request
        /// itself targets -1, so it clears whichever set of the category is active.
        /// </summary>
        public bool UnequipItem(Item item)
        {
            if (m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex) == -1) { return false; }

            return m_EquipUnequipItemAbility.StartEquipUnequip(-1, false);
        }
        /// <summary>
        /// Same lookup as EquipItem, but the request passes forceEquip: true.
        /// </summary>
        public bool ForceEquipItem(Item item)
        {
            var itemSetIndex = m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex);
            if (itemSetIndex == -1) { return false; }
            return m_EquipUnequipItemAbility.StartEquipUnequip(itemSetIndex,forceEquip: true);
        }
        /// <summary>
        /// UnequipEverything calls this with instant true to drop the category's set at once.
        /// </summary>
        public bool ForceUnequipItem(Item item, bool instant = false)
        {
            if (m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex) == -1) { return false; }

            return m_EquipUnequipItemAbility.StartEquipUnequip(-1, forceEquip: true, instant:instant);
        }

        public bool ForceEquipItem(ItemType itemType, bool instant)
        {
            // Builds a temporary Item whose definition and identifier are both the given type,
            // used only to find which set in this category holds that type.
            var itemSetIndex = m_ItemSetManager.GetItemSetIndex(new Item() { ItemDefinition = itemType, ItemIdentifier = itemType }, m_ItemSetCategoryIndex);
            if (itemSetIndex == -1) { return false; }
            return m_EquipUnequipItemAbility.StartEquipUnequip(itemSetIndex, forceEquip: true, instant: instant);
        }
        public bool ForceUnequipItem(ItemType itemType, bool instant)
        {
            // The match only gates the request; whichever identifier is used, the unequip still
            // targets -1.
            if (m_ItemSetManager.GetItemSetIndex(new Item() { ItemDefinition = itemType, ItemIdentifier = m_DefaultItemOnUnequip != null ? m_DefaultItemOnUnequip : itemType }, m_ItemSetCategoryIndex) == -1) { return false; }

            return m_EquipUnequipItemAbility.StartEquipUnequip(-1, forceEquip: true, instant: instant);
        }

        // Can the ability be started?
        public override bool CanStartAbility()
        {
            // The ability can be started if the super call returns true and if there is a previously equipped item.
            if (!base.CanStartAbility()) { return false; }
            // With no remembered set there is nothing to toggle back to.
            if (m_PrevItemSetIndex == -1) { return false; }
            // If the remembered set is the default one, both toggle directions would target the
            // same set, so starting is refused.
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
            // Flips the toggle. Example with remembered set 2 and default 0: the first start
            // requests 2 and sets false; the next start requests 0 and sets true.
            m_ShouldEquipItem = newIndex == defaultIndex;


            // Without unequipOnButtonUp the ability ends as soon as the switch is requested. With
            // it, the ability stays active after an equip, so that stopping it later triggers the
            // switch back in AbilityStopped.
            if (!unequipOnButtonUp || m_ShouldEquipItem)
                base.StopAbility();
        }
        /// <summary>
        /// Can the ability be stopped?
        /// </summary>
        /// <returns>True if the ability can be stopped.</returns>
        public override bool CanStopAbility()
        {
            // With unequipOnButtonUp, the stop is held off until the EquipUnequip ability's
            // CanStartAbility returns true.
            return (!unequipOnButtonUp || m_EquipUnequipItemAbility.CanStartAbility()) && base.CanStopAbility();
        }

        /// <summary>
        /// Stops the ability.
        /// </summary>
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);

            // Runs AbilityStarted again with the toggle false, which requests the default set.
            // That run sets the toggle true and stops itself, so this branch does not fire a
            // second time.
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
            // Unlike EquipCarry, this clears the remembered set on every death, whatever the
            // inventory's remove-all setting is.
            m_PrevItemSetIndex = -1;
        }

        /// <summary>
        /// Registers for the inventory events.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            // Registrations must match OnDestroy's unregistrations in event name, type arguments
            // and handler.
            EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnInventoryEquipItem", OnEquipItem);
            EventHandler.RegisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }
        void OnEquipItem(Item item, int q)
        {
            // Acts only on items from other categories, and only while m_UnequipOnEquip is set.
            if (!item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID) && m_UnequipOnEquip)
            {
                m_EquipUnequipItemAbility.StartEquipUnequip(-1, true);
            }
        }

        private void OnPickupItem(Item item, int q, bool b1, bool b2)
        {
            if (item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID))
            {
                // Reads as (active == -1 && prev == 0) || prev == -1. A remembered set other than
                // 0 or -1 is never overwritten by a pickup.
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

            // Mirrors the two registrations made in Awake.
            EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnInventoryEquipItem", OnEquipItem);
            EventHandler.UnregisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
        }
    }
}
