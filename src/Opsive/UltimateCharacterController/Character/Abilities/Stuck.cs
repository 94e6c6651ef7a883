namespace Opsive.UltimateCharacterController.Character.Abilities
{
    using Opsive.Shared.Events;
    using Opsive.Shared.Game;
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// Detects when the character is stuck while following a nav mesh path.
    /// </summary>
    [DefaultStopType(AbilityStopType.Manual)]
    public class Stuck : Ability
    {
        [Tooltip("Specifies how long the ability should wait until it is started.")]
        [SerializeField] protected float m_StartDelay = 1f;
        [Tooltip("Specifies how little the character has to move to count as stuck.")]
        [SerializeField] protected float m_MinDistance = 1f;
        [Tooltip("The maximum AbilityFloatData animator parameter.")]
        [SerializeField] protected float m_MaxAbilityFloatDataValue;
        [Tooltip("Should a random int between 0 and MaxAbilityFloatDataValue be used? If false AbilityFloatData will be increased sequentially.")]
        [SerializeField] protected bool m_RandomValue = true;
        [Tooltip("The minimum amount of time that the current AbilityFloatData value should be set.")]
        [SerializeField] protected float m_MinDuration = 5f;
        [Tooltip("The maximum amount of time that the current AbilityFloatData value should be set.")]
        [SerializeField] protected float m_MaxDuration = 10f;

        // Internal variables.
        private float m_AbilityFloatDataValue;
        /// <summary>
        /// -1 means no stuck-measurement window is open.
        /// </summary>
        private float m_CanStartTime = -1;
        private ScheduledEventBase m_FloatChangeEvent;
        private NavMeshAgent m_NavMeshAgent;
        private float m_lastDistance;
        private int m_avoidancePriority;
        /// <summary>
        /// Gets or sets MaxAbilityFloatDataValue value.
        /// </summary>
        public float MaxAbilityFloatDataValue {
            get { return m_MaxAbilityFloatDataValue; }
            set { m_MaxAbilityFloatDataValue = value; }
        }

        /// <summary>
        /// Gets or sets RandomValue value.
        /// </summary>
        public bool RandomValue {
            get { return m_RandomValue; }
            set { m_RandomValue = value; }
        }

        /// <summary>
        /// Gets or sets MinDuration value.
        /// </summary>
        public float MinDuration {
            get { return m_MinDuration; }
            set { m_MinDuration = value; }
        }

        /// <summary>
        /// Gets or sets MaxDuration value.
        /// </summary>
        public float MaxDuration {
            get { return m_MaxDuration; }
            set { m_MaxDuration = value; }
        }

        public override float AbilityFloatData { get { return m_AbilityFloatDataValue; } }

        public override void Awake()
        {
            base.Awake();
            m_NavMeshAgent = GetComponent<NavMeshAgent>();
            // A NavMeshAgent on the same object is required. Its original avoidance priority is
            // saved here and restored when the ability stops.
            m_avoidancePriority = m_NavMeshAgent.avoidancePriority;
        }



        /// <summary>
        /// Override this method to determine if the ability can start. The ability starts when the grounded character has not come
        /// closer to its destination by the minimum distance within the start delay.
        /// </summary>
        /// <returns>True if the ability can start.</returns>
        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            // Progress is only measured while the agent is moving and the character is grounded.
            // Otherwise the window is closed below.
            if (!m_NavMeshAgent.isStopped && m_CharacterLocomotion.Grounded)
            {
                // The first check opens a window by recording the time and the remaining distance.
                // The ability never starts on this call.
                if(m_CanStartTime == -1)
                {
                    m_CanStartTime = Time.time;
                    m_lastDistance = m_NavMeshAgent.remainingDistance;
                    return false;
                }
                // The check waits until StartDelay has elapsed. With StartDelay 1 and MinDistance
                // 1, remaining distances of 10 at t=0 and 9.5 at t=1.1 show a progress of 0.5,
                // which is less than 1, so the character counts as stuck.
                if (m_CanStartTime + m_StartDelay < Time.time)
                {
                    // Requiring the remaining distance to exceed stoppingDistance keeps the slow
                    // final approach from counting as stuck.
                    if (m_lastDistance - m_NavMeshAgent.remainingDistance < m_MinDistance && m_NavMeshAgent.remainingDistance > m_NavMeshAgent.stoppingDistance)
                    {
                        return true;
                    }
                    else
                    {
                        // The character made enough progress, so a new window opens from the
                        // current time and distance.
                        m_CanStartTime = Time.time;
                        m_lastDistance = m_NavMeshAgent.remainingDistance;
                        return false;
                    }
                }
                return false;
            }
            if(m_CanStartTime != -1)
            {
                m_CanStartTime = -1;
            }
            return false;
        }
        /// <summary>
        /// Raises the nav mesh agent's avoidance priority so the character can get unstuck.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            Debug.Log("Started stuck ability on " + (m_lastDistance - m_NavMeshAgent.remainingDistance).ToString());
            // The integer Random.Range excludes its upper bound, so this adds 1 to 9. In Unity, a
            // higher avoidance priority number means lower importance, so other agents yield less
            // to this one.
            m_NavMeshAgent.avoidancePriority += Random.Range(1, 10);
            // The timer restarts so that the 0.5 s limit in CanStopAbility counts from this start.
            m_CanStartTime = Time.time;
        }

        /// <summary>
        /// Determines the AbilityFloatData value.
        /// </summary>
        private void DetermineAbilityFloatDataValue()
        {
            // Increase the value randomly or by 1.
            if (m_RandomValue)
            {
                m_AbilityFloatDataValue = Random.Range(0, (int)(m_MaxAbilityFloatDataValue + 1));
            }
            else
            {
                m_AbilityFloatDataValue = (int)(m_AbilityFloatDataValue + 1) % (int)(m_MaxAbilityFloatDataValue + 1);
            }

            // The Animator parameter should be updated to reflect the new value.
            m_CharacterLocomotion.UpdateAbilityAnimatorParameters();

            // Schedule for the next change.
            m_FloatChangeEvent = Scheduler.ScheduleFixed(Random.Range(m_MinDuration, m_MaxDuration), DetermineAbilityFloatDataValue);
        }

        /// <summary>
        /// Should the ability stopped because of an inability to perform an action while active?
        /// </summary>
        /// <returns>True if the ability should be stopped because of an inability to perform an action while active.</returns>
        public override bool CanStopAbility()
        {
            // Returning true ends the ability. It ends once the character stops moving or leaves
            // the ground, or at the latest about 0.5 s after it started.
            return !m_CharacterLocomotion.Moving || !m_CharacterLocomotion.Grounded || m_CanStartTime + 0.5f < Time.time;
        }


        /// <summary>
        /// The ability has stopped running.
        /// </summary>
        /// <param name="force">Was the ability force stopped?</param>
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            // Restoring the saved value keeps repeated stuck episodes from stacking priority
            // offsets.
            m_NavMeshAgent.avoidancePriority = m_avoidancePriority;
            // Resetting the window makes detection start fresh after each run.
            m_CanStartTime = -1;
            Scheduler.Cancel(m_FloatChangeEvent);
            m_FloatChangeEvent = null;
        }
    }
}
