/*
 * Picks up a detected IMovable. ValidateObject caches the target's IMovable, and CanStartAbility
 * requires that target, free hands, no active use, unequip or carry, and at least half a second
 * since the last start. Once started, IK steers the right hand toward the object for pickupDelay
 * seconds. StartCarry then clears the IK target, hands the movable to CarryObject and stops.
 * AbilityStopped clears the cached movable and cancels a pending StartCarry.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace almost
{
    public class PickupObject : Opsive.UltimateCharacterController.Character.Abilities.DetectObjectAbilityBase
    {
        private CarryObject m_CarryObjectAbility;
        private UseObject m_UseObjectAbility;
        private CharacterIKBase m_CharacterIK;
        private UnequipInventoryItem m_UnequipAbility;

        public float pickupDelay;
        /// <summary>
        /// Once set, ValidateObject accepts only this same object until AbilityStopped clears it.
        /// </summary>
        private IMovable m_Movable { get; set; }

        private Opsive.Shared.Game.ScheduledEventBase carryEvent;
        /// <summary>
        /// Realtime of the last start, used for the 0.5 s cooldown. It is unscaled, so the cooldown
        /// still counts while time is paused.
        /// </summary>
        private float lastStart;

        public override bool IsConcurrent
        {
            get
            {
                return true;
            }
        }

        public override void Awake()
        {
            base.Awake();
            m_CarryObjectAbility = GetAbility<CarryObject>();
            m_UseObjectAbility = GetAbility<UseObject>();
            m_UnequipAbility = GetAbility<UnequipInventoryItem>();
            m_CharacterIK = m_GameObject.GetCachedComponent<CharacterIKBase>();

            // Disables itself without CarryObject, since both CanStartAbility and StartCarry call
            // it.
            if (m_CarryObjectAbility == null)
            {
                Enabled = false;
            }
        }

        public void StartAbility(GameObject target)
        {
            // While a candidate is already held, a call for another object fails validation and
            // the candidate is kept. Only a candidate found in this call is discarded when the
            // start fails.
            var hadMovable = m_Movable != null;
            if (ValidateObject(target, null) && CanStartAbility())
            {
                StartAbility();
            }
            else if (!hadMovable)
            {
                m_Movable = null;
            }
        }

        public override bool CanStartAbility()
        {
            // For example, a start at 10.0 s blocks further starts until 10.5 s.
            if (Time.realtimeSinceStartup - lastStart < 0.5f) return false;
            if ((m_UseObjectAbility != null && m_UseObjectAbility.IsActive) || IsActive) return false;
            if (m_Movable == null || !m_Movable.CanStart(m_GameObject) || m_CarryObjectAbility.IsActive
                || m_CarryObjectAbility.isCarryingObject || m_UnequipAbility.IsActive)
                return false;
            return true;
        }

        protected override bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
        {
            if (!base.ValidateObject(obj, raycastHit))
            {
                return false;
            }

            if (m_Movable != null)
            {
                return obj == m_Movable.m_GameObject;
            }
            // Assigns while testing, so an accepted object leaves its IMovable cached for
            // CanStartAbility.
            if ((m_Movable = obj.GetCachedComponent<IMovable>()) != null)
            {
                return true;
            }

            return false;
        }

        protected override void AbilityStarted()
        {
            lastStart = Time.realtimeSinceStartup;
            base.AbilityStarted();

            if (m_CharacterIK != null)
            {
                // The duration passed is pickupDelay, matching the delay before StartCarry runs.
                m_CharacterIK.SetAbilityIKTarget(m_Movable.m_GameObject.transform, CharacterIKBase.IKGoal.RightHand, pickupDelay);
            }

            carryEvent = Opsive.Shared.Game.SchedulerBase.Schedule(pickupDelay, StartCarry);
        }

        public void StartCarry()
        {
            if (m_CharacterIK != null)
            {
                m_CharacterIK.SetAbilityIKTarget(null, CharacterIKBase.IKGoal.RightHand, 1);
            }

            if (m_CarryObjectAbility.CanStartAbility(m_Movable))
            {
                m_CarryObjectAbility.StartAbility(m_Movable, false);
            }

            // Stops whether or not the carry started, and stopping also clears the cached movable.
            StopAbility();
        }

        protected override void AbilityStopped(bool force)
        {
            m_Movable = null;
            if (carryEvent != null) { Opsive.Shared.Game.SchedulerBase.Cancel(carryEvent); }

            base.AbilityStopped(force);
        }
    }
}
