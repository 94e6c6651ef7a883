/*
 * Throws the carried object through a Use ability. Awake picks the first Use ability whose
 * ActionID equals m_ActionID, and disables itself if that ability or CarryObject is missing.
 * CanStartAbility needs an active carry of a movable not already throwing, a Use that can start,
 * and a child ThrowableItem matching the movable's item that is neither pending nor in use.
 * AbilityStarted sends "OnStartThrow" to the object, sets it as the ThrowableItem's thrown object,
 * starts the Use and stops itself.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions;
using System.Linq;
using UnityEngine;

namespace almost
{
    public class ThrowObject : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
    {
        public int m_ActionID = 69;
        private CarryObject m_CarryObjectAbility;
        private EquipInventoryItem m_EquipIIAbility;
        /// <summary>
        /// Written only by OnCarryStopped.
        /// </summary>
        private IMovable m_Movable;
        /// <summary>
        /// Cached by CanStartAbility and read by AbilityStarted, so a start depends on the check
        /// that just ran.
        /// </summary>
        private ThrowableItem throwableItemObject;
        private Opsive.UltimateCharacterController.Character.Abilities.Items.Use m_UseAbility;

        public int ActionID
        {
            get
            {
                return m_ActionID;
            }
            set
            {
                m_ActionID = value;
            }
        }

        public override void Awake()
        {
            base.Awake();

            var uses = GetAbilities<Opsive.UltimateCharacterController.Character.Abilities.Items.Use>();
            // The first match wins, and later Use abilities with the same ID are ignored.
            for (int i = 0; i < uses.Length; i++)
            {
                if (uses[i].ActionID == ActionID)
                {
                    m_UseAbility = uses[i];
                    break;
                }
            }

            m_CarryObjectAbility = GetAbility<CarryObject>();

            if (m_CarryObjectAbility == null)
            {
                Debug.LogError("Error: CarryObject ability must be added to use DropObject.");
                Enabled = false;
            }

            if (m_UseAbility == null)
            {
                Debug.LogError("Error: USE ability with action ID: " + ActionID+ " must be added to use ThrowObject.");
                Enabled = false;
            }
        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            if (!m_CarryObjectAbility.IsActive || m_CarryObjectAbility.m_Movable == null || m_CarryObjectAbility.m_Movable.isThrowing || !m_UseAbility.CanStartAbility())
            {
                Debug.Log("Cant start throw ");
                return false;
            }

            // Links the carried movable to a held Item through the movable's m_Item ID. No match
            // blocks the throw.
            var io = m_GameObject.GetComponentsInChildren<Item>().ToList().FirstOrDefault(i => i.ItemIdentifier.ID == m_CarryObjectAbility.m_Movable.m_Item.ID);

            if (io == null)
                return false;

            throwableItemObject = io.gameObject.GetCachedComponent<ThrowableItem>();

            if (throwableItemObject == null || throwableItemObject.IsItemUsePending() || throwableItemObject.IsItemInUse())
            {
                if (throwableItemObject != null)
                    Debug.Log(throwableItemObject.IsItemUsePending() + " is in use " + throwableItemObject.IsItemInUse());
                return false;
            }

            return true;

        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            EventHandler.ExecuteEvent(m_CarryObjectAbility.m_Movable.m_GameObject, "OnStartThrow"); //allows the thrown object to do some stuff before launch if needed;

            // Assigned before the Use starts, so the ThrowableItem already has its object when the
            // use begins.
            throwableItemObject.ThrownObject = m_CarryObjectAbility.m_Movable.m_GameObject;
            m_UseAbility.StartAbility();

            Debug.Log("Throwing ");

            // This ability ends immediately, and the throw itself continues under the Use ability.
            StopAbility();
        }

        /// <summary>
        /// Once isThrowing is true, both this CanStartAbility and SmokeSomething's reject the
        /// movable.
        /// </summary>
        public void ThrowIt()
        {
            if (m_CarryObjectAbility.m_Movable != null)
            {
                m_CarryObjectAbility.m_Movable.isThrowing = true;
            }
        }

        private void OnCarryStopped(IMovable movable)
        {
            // Unregisters itself first, so each registration handles exactly one carry stop.
            EventHandler.UnregisterEvent<IMovable>(m_GameObject, "OnCarryStopped", OnCarryStopped);
            m_Movable = movable;
            if (m_Movable is MovableCarry)
                (m_Movable as MovableCarry).isThrowing = true;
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
