using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits.Damage;
using almost;

namespace almost
{
    /// <summary>
    /// Drops or places the carried object by force-stopping CarryObject, then optionally re-equips
    /// the previously held item.
    /// </summary>
    public class DropObject : ItemAbility
    {
        private CarryObject m_CarryObjectAbility; //'carry' ability that must be added to work
        private EquipInventoryItem m_EquipIIAbility; //equip inventory item ability that must be added to work
        public bool autoReequip = false;

        // Cache all of the required components.
        public override void Awake()
        {
            base.Awake();

            m_CarryObjectAbility = GetAbility<CarryObject>();
            m_EquipIIAbility = GetAbility<EquipInventoryItem>();
            if (m_CarryObjectAbility == null)
            {
                Enabled = false;
            }
        }
        private float lastStart;
        /// <summary>
        /// Can the DropObject ability be started?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }
            // Half a second cooldown between drops.
            if (Time.realtimeSinceStartup - lastStart < .5f) //can't drop again within .5 second of the last drop
            {
                return false;
            }
            // Requires an active, moving movable that allows stopping, and a carry ability that
            // can stop and is not already stopping.
            if (m_CarryObjectAbility.m_Movable == null || !m_CarryObjectAbility.m_Movable.m_GameObject.activeInHierarchy
                || !m_CarryObjectAbility.m_Movable.isMoving || !m_CarryObjectAbility.m_Movable.CanStop(m_GameObject) ||
                !m_CarryObjectAbility.CanStopAbility() || m_CarryObjectAbility.stoppingAbility)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            lastStart = Time.realtimeSinceStartup;

            // Read before stopping the carry, because the stop clears equippedII and the movable
            // reference.
            InventoryItem equippedII = m_EquipIIAbility.equippedII;
            IMovable m_Movable = m_CarryObjectAbility.m_Movable;

            m_CarryObjectAbility.StopAbility(true);
            // The movable is notified after the forced stop so it is placed at its current target.
            if (m_Movable != null) EventHandler.ExecuteEvent(m_Movable.m_GameObject, "PlaceObject", m_Movable.TargetObject); // Notify the object to be dropped.

            //re-equip old item
            if (autoReequip)
            {
                // The delay gives the forced unequip time to finish before another item is
                // equipped.
                SchedulerBase.Schedule(.5f, () =>
                {
                    DelayedStop(equippedII);
                });
            }
            else
            {
                StopAbility();
            }

        }

        void DelayedStop(InventoryItem equippedII)
        {
            // Only re-equips items that still have stock and are marked for automatic re-equip.
            if (equippedII != null && equippedII.Quantity > 0 && equippedII.Item != null && equippedII.Item.autoReequip)
            {
                m_EquipIIAbility.StartAbility(equippedII);
            }
            StopAbility();
        }

        /// <summary>
        /// Is the DropObject action considered to be active?
        /// </summary>
        /// <returns>True if the ability is considered active.</returns>
        public override bool IsConcurrent { get { return true; } }

    }
}
