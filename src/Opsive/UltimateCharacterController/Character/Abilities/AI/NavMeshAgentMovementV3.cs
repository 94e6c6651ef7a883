using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities.Movement;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Objects;
using Opsive.UltimateCharacterController.Utility;
using Opsive.UltimateCharacterController.Utility.Builders;
using UnityEngine;
using UnityEngine.AI;

namespace Opsive.UltimateCharacterController.Character.Abilities.AI
{
    /// <summary>
    /// Causes the character to move using Unity's NavMeshAgent.
    /// </summary>
    public class NavMeshAgentMovementV3 : NavMeshAgentMovement
    {
        [Tooltip("Can the NavmeshAgent be pushed by other agents when stopped.")]
        [SerializeField] protected bool m_Pushable = true;
        [Tooltip("Can character run automatically based on navmeshagent velocity")]
        [SerializeField] protected bool m_AutoSpeedChange = false;
        /// <summary>
        /// When set, enabling and disabling swap the agent and the NavMeshObstacle instead of
        /// adjusting the agent's rotation and avoidance priority.
        /// </summary>
        [Tooltip("Can character run automatically based on navmeshagent velocity")]
        [SerializeField] protected bool m_DisableAgent = false;

        /// <summary>
        /// Avoidance priority saved on disable and restored on enable; starts at 50 until the first
        /// disable records the agent's own value.
        /// </summary>
        int priority = 50;
        /// <summary>
        /// Looked up once in Awake; only touched when DisableAgent is set, so it must exist on the
        /// character in that case.
        /// </summary>
        NavMeshObstacle navMeshObstacle;

        public bool IsPushable
        {
            get { return m_Pushable; }
            set { m_Pushable = value; }
        }
        public bool AutoSpeedChange
        {
            get { return m_AutoSpeedChange; }
            set { m_AutoSpeedChange = value; }
        }
        public bool DisableAgent
        {
            get { return m_DisableAgent; }
            set { m_DisableAgent = value; }
        }

        ///<summary>
        /// Caches the component references.
        ///</summary>
        public override void Awake()
        {
            base.Awake();

            navMeshObstacle = m_GameObject.GetCachedComponent<NavMeshObstacle>();
        }

        /// <summary>
        /// Updates the components based on the enabled state.
        /// </summary>
        /// <param name="enabled">True if the movement type is enabled.</param>
        protected override void SetEnabled(bool enabled)
        {
            if (m_NavMeshAgent != null) // Ensure the position is snapped to the NavMesh if enabled.
            {
                if (enabled)
                {
                    m_NavMeshAgent.Warp(m_Transform.position);
                }
            }
            // Warp has already snapped the agent to the character's position, so the agent starts
            // from where the character actually stands.
            if (m_NavMeshAgent != null)
            {
                if (enabled)
                {
                    // Agent and obstacle are kept mutually exclusive: the obstacle goes off before
                    // the agent comes on, and the early return skips the priority restore.
                    if(m_DisableAgent)
                    {
                        navMeshObstacle.enabled = !enabled;
                        m_NavMeshAgent.enabled = enabled;
                        return;
                    }

                    m_NavMeshAgent.updateRotation = enabled;
                    m_NavMeshAgent.avoidancePriority = priority;
                }
                else
                {
                    // Reverse order of the enable branch: the agent goes off before the obstacle
                    // comes on, so both are never active together.
                    if(m_DisableAgent)
                    {
                        m_NavMeshAgent.enabled = enabled;
                        navMeshObstacle.enabled = !enabled;
                        return;
                    }

                    // The current priority is stored before lowering it to 30, so re-enabling
                    // restores whatever value the agent had, not the 50 default.
                    priority = m_NavMeshAgent.avoidancePriority;
                    m_NavMeshAgent.avoidancePriority = 30;
                }
            }
        }

        /// <summary>
        /// Several pre-movement checks are performed to determine how to move/rotate the character.
        /// </summary>
        public override void Update()
        {
            // Non-pushable agents fall back to the base movement, which applies the agent velocity
            // directly in ApplyPosition.
            if (!IsPushable)
            {
                base.Update();
                return;
            }

            // The NavMeshAgent will determine how the character should move and rotate. Map this information over to the CharacterLocomotion component.
            // Since the CharacterLocomotion will be doing the actual movement/rotation copy over the delta values. 
            m_InputVector = Vector2.zero;
            var targetRotation = Quaternion.LookRotation(m_Transform.forward, m_CharacterLocomotion.Up);

            // The character can't move if the CharacterLocomotion is using external forces. NavMeshAgent is only active if not blocked.
            var blockMovement = true;
            // Off-mesh link traversal takes precedence; when it is handled the path-following
            // input below is skipped for this frame.
            if (m_NavMeshAgent.isOnOffMeshLink && UpdateOffMeshLink())
            {
                blockMovement = false;
            }
            if (blockMovement && m_NavMeshAgent.hasPath)
            {
                //jank stop code detection
                var desiredVelocity = !m_NavMeshAgent.pathPending && m_NavMeshAgent.desiredVelocity.sqrMagnitude >= 0.01f ? m_NavMeshAgent.desiredVelocity : m_NavMeshAgent.velocity;

                // Only change the movement direction if the Navmeshagent is desired to move, or it should move to stop.
                if (desiredVelocity.sqrMagnitude > 0.01f || m_NavMeshAgent.remainingDistance > 0.01f)
                {

                    // Determine the direction that the navmeshagent wants to move.
                    if (desiredVelocity.sqrMagnitude == 0) { desiredVelocity = (m_NavMeshAgent.destination - m_Transform.position); }

                    // The rotation can come from the desired velocity or from the transform forward, depending on how the NavMeshAgent is configured to rotate.
                    Vector3 normalizedVelocity;
                    if (m_NavMeshAgent.updateRotation)
                    {
                        // Rotation follows the agent's actual velocity rather than the desired one
                        // chosen above.
                        if (m_NavMeshAgent.velocity.sqrMagnitude > 0)
                        {
                            targetRotation = Quaternion.LookRotation(m_NavMeshAgent.velocity, m_CharacterLocomotion.Up);
                        }
                        normalizedVelocity = Quaternion.Inverse(targetRotation) * m_NavMeshAgent.velocity;
                    }
                    else
                    {
                        normalizedVelocity = m_Transform.InverseTransformDirection(m_NavMeshAgent.velocity);
                    }

                    // The NavMeshAgent character should still move at the desired velocity, even if the magninute is greater than 1. However,
                    // if the magnitude is within the range [0, 1] then that is a useful indication on the speed the character should move.
                    if (normalizedVelocity.sqrMagnitude > 1 && !AutoSpeedChange)
                    {
                        normalizedVelocity.Normalize();
                    }
                    else if (normalizedVelocity.sqrMagnitude > (m_NavMeshAgent.speed * m_NavMeshAgent.speed))
                    {
                        normalizedVelocity.Normalize();
                        normalizedVelocity *= m_NavMeshAgent.speed;
                    }

                    m_InputVector.x = normalizedVelocity.x;
                    m_InputVector.y = normalizedVelocity.z;
                }
            }

            // Delta rotation is the remaining turn from the current facing to the target, clamped
            // to the inner angle range around zero.
            var moveRotation = (targetRotation * Quaternion.Inverse(m_Transform.rotation));
            m_DeltaRotation.y = MathUtility.ClampInnerAngle(moveRotation.eulerAngles.y);

            // Rotation is still computed above, but movement input is cleared while airborne
            // unless air movement is allowed.
            if (!m_AllowMovementInAir && !m_CharacterLocomotion.Grounded)
            {
                m_CharacterLocomotion.InputVector = Vector2.zero;
                return;
            }

            m_CharacterLocomotion.InputVector = InputVector;

            // If vertical collisions are disabled then the NavMeshAgent may cause the character to move through the ground. No one would want that so readjust the
            // y axis to be a flat field.
            if (!m_CharacterLocomotion.DetectVerticalCollisions && m_NavMeshAgent.isActiveAndEnabled && m_NavMeshAgent.isOnNavMesh)
            {
                var position = m_NavMeshAgent.nextPosition;
                var newPosition = m_Transform.position;
                newPosition.y = position.y;
                m_Transform.position = newPosition;
            }
        }

        /// <summary>
        /// Applies the velocity to the character.
        /// </summary>
        public override void ApplyPosition()
        {
            // Pushable agents move only through the InputVector set in Update; applying velocity
            // here as well would move them twice.
            if (IsPushable)
            {
                return; // Do not apply the velocity directly. The NavMeshAgent will do that through the CharacterLocomotion InputVector.
            }

            base.ApplyPosition();
        }
    }
}
