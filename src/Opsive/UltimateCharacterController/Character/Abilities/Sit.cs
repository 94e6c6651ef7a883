namespace Opsive.UltimateCharacterController.Character.Abilities
{
    using Opsive.Shared.Events;
    using Opsive.Shared.Game;
    using UnityEngine;

    /// <summary>
    /// Allows the character to sit.
    /// </summary>
    [DefaultStopType(AbilityStopType.Manual)]
    public class Sit : Ability
    {
        // The scheduled event that stops the ability after the timeout.
        private ScheduledEventBase m_StopEvent;
        // Internal variable for the AbilityIntData value.
        private int m_AbilityIntData;

        /// <summary>
        /// Sit runs alongside other abilities. Its default stop type is manual, so it ends only
        /// through StopAbility, the action event or the timeout.
        /// </summary>
        public override bool IsConcurrent { get { return true; } }
        /// <summary>
        /// Gets or sets AbilityIntData value.
        /// </summary>
        public override int AbilityIntData {
            get { return m_AbilityIntData; }
            set { m_AbilityIntData = value; }
        }

        /// <summary>
        /// Override this method to determine if the ability can start.
        /// </summary>
        /// <returns>True if the ability can start.</returns>
        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility()) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Starts the character sitting.
        /// </summary>
        public void StartAbility(int abilityInt, float timeOut)
        {
            if (CanStartAbility()) {
                // A timeout left over from an earlier sit is cancelled, so it cannot end this new
                // sit early.
                if (m_StopEvent != null) {
                    Scheduler.Cancel(m_StopEvent);
                }
                // The int value is set before starting, so AbilityStarted pushes it to the
                // animator.
                AbilityIntData = abilityInt;
                // The handler unregisters itself before stopping. Whichever comes first, the event
                // or the timeout, ends the sit.
                EventHandler.RegisterEvent(m_GameObject, "OnActionFinished", OnActionFinished);
                // A timeOut of -1 disables the timed stop, and then only "OnActionFinished" or an
                // external StopAbility ends the sit. Any other value, including 0, schedules one.
                if (timeOut != -1) {
                    m_StopEvent = Scheduler.Schedule(timeOut, () => { OnActionFinished(); });
                }
                base.StartAbility();
            }
        }

        private void OnActionFinished()
        {
            EventHandler.UnregisterEvent(m_GameObject, "OnActionFinished", OnActionFinished);
            StopAbility();
        }

        /// <summary>
        /// Perform any actions now that the ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            // The animator receives the new AbilityIntData as soon as the ability is active.
            m_CharacterLocomotion.UpdateAbilityAnimatorParameters();
        }

        /// <summary>
        /// The ability has stopped running.
        /// </summary>
        /// <param name="force">Was the ability force stopped?</param>
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
        }
    }
}
