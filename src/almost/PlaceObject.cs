/*
 * Puts down the carried object by stopping CarryObject. CanStartAbility passes only while
 * CarryObject holds a moving movable, that movable's CanStop accepts this character, and
 * CarryObject can stop. If it fails with a movable present, both flags are logged. Without
 * CarryObject the ability logs an error and disables itself.
 */
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Traits;

namespace almost
{
    public class PlaceObject : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
    {
        private CarryObject m_CarryObjectAbility;
        private EquipInventoryItem m_EquipIIAbility;

        public override void Awake()
        {
            base.Awake();
            m_CarryObjectAbility = GetAbility<CarryObject>();
            m_EquipIIAbility = GetAbility<EquipInventoryItem>();
            if (m_CarryObjectAbility == null)
            {
                Debug.LogError("Error: CarryObject ability must be added to use PlaceObject.");
                Enabled = false;
            }
        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            if (m_CarryObjectAbility.m_Movable == null || !m_CarryObjectAbility.m_Movable.isMoving || !m_CarryObjectAbility.m_Movable.CanStop(m_GameObject) || !m_CarryObjectAbility.CanStopAbility())
            {
                if (m_CarryObjectAbility.m_Movable != null)
                    Debug.Log("Cant Place Object " + m_CarryObjectAbility.m_Movable.isMoving + m_CarryObjectAbility.m_Movable.CanStop(m_GameObject));
                return false;
            }

            return true;
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            // All the work goes through CarryObject.StopAbility with no instant flag, unlike
            // UnequipInventoryItem, which passes one.
            m_CarryObjectAbility.StopAbility();
        }

        public override bool IsConcurrent
        {
            get
            {
                return true;
            }
        }
    }
}
