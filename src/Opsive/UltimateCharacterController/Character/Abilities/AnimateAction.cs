using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Character.MovementTypes;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.StateSystem;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    /// <summary>
    /// The AnimateAction ability plays an animation identified by the ability int data. The ability stops when the
    /// "OnActionFinished" event is sent to the character or when the optional time out has elapsed.
    /// </summary>
    [DefaultStopType(AbilityStopType.Automatic)]
    public class AnimateAction : Ability
    {
        public override bool IsConcurrent { get { return true; } }  // Core setting. Can be left at true.

        /// <summary>
        /// Can the ability be started?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            // The ability cannot start if it is not within the correct state.
            if (!base.CanStartAbility())
            {
                return false;
            }

            return true;
        }

        private ScheduledEventBase m_StopEvent;

        private int m_AbilityIntData;
        public override int AbilityIntData { get=> m_AbilityIntData; set=> m_AbilityIntData= value; }

        public void StartAbility(int abilityInt, float timeOut)
        {
            if (CanStartAbility())
            {
                // Cancel the time limit left from an earlier request so its timer cannot stop the
                // ability started by this one.
                if (m_StopEvent != null)
                 {
                    SchedulerBase.Cancel(m_StopEvent);
                 }
                
                // Set before StartAbility so AbilityStarted pushes this value to the animator.
                AbilityIntData = abilityInt;

                EventHandler.RegisterEvent(m_GameObject, "OnActionFinished", OnActionFinished);
                // A time out of -1 means no time limit, so only the OnActionFinished event ends
                // the ability.
                if (timeOut != -1)
                {
                    // The timer takes the same path as the animation event, so either one stops
                    // the ability.
                    m_StopEvent = SchedulerBase.Schedule(timeOut, () => { OnActionFinished(); });
                }
                StartAbility();
            }
        }
        
        private void OnActionFinished()
        {
            // Stop listening so a later event does nothing until the next request registers again.
            EventHandler.UnregisterEvent(m_GameObject, "OnActionFinished", OnActionFinished);
            StopAbility();
        }

        /// <summary>
        /// The ability has started. Update the animator.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            m_CharacterLocomotion.UpdateAbilityAnimatorParameters();
        }

        /// <summary>
        /// The ability has stopped.
        /// </summary>
        /// <param name="force">Was the ability force stopped?</param>
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
        }
    }
}
