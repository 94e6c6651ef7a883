using UnityEngine;

using UnityEngine.AI;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Utility;
using Opsive.UltimateCharacterController.Game;
using Opsive.Shared.Game;

namespace Opsive.UltimateCharacterController.Character.Abilities.AI
{
    /// <summary>
    /// When IsPushable is false, Update and ApplyPosition defer entirely to NavMeshAgentMovement.
    /// Otherwise input comes from the agent's velocity and position jumps are limited.
    /// </summary>
    public class NavMeshAgentMovementV2 : NavMeshAgentMovement
    {
        [Tooltip("Can the NavmeshAgent be pushed by other agents when stopped.")]
        [SerializeField] protected bool m_Pushable = true;
        [Tooltip("Can character run automatically based on navmeshagent velocity")]
        [SerializeField] protected bool m_AutoSpeedChange;
        [Tooltip("Can character run automatically based on navmeshagent velocity")]
        [SerializeField] protected bool m_DisableAgent;

        private NavMeshObstacle navMeshObstacle;

        /// <summary>
        /// This is the avoidance priority restored on enable. It stays 50 until the first disable
        /// saves the agent's real value.
        /// </summary>
        private int priority = 50;
        /// <summary>
        /// Repeated disables keep the first saved priority instead of overwriting it with 30.
        /// </summary>
        private bool prioritySaved;


        public bool IsPushable { get => m_Pushable; set => m_Pushable = value; }
        public bool AutoSpeedChange { get => m_AutoSpeedChange; set => m_AutoSpeedChange = value; }
        public bool DisableAgent { get => m_DisableAgent; set => m_DisableAgent = value; }

        public override void Awake()
        {
            base.Awake();
            // Cache the components.
            navMeshObstacle = m_GameObject.GetCachedComponent<NavMeshObstacle>();
            
        }

        /// <summary>
        /// Enables or disables the ability.
        /// </summary>
        /// <param name="enabled">Should the ability be enabled?</param>
        protected override void SetEnabled(bool enabled)
        {
            if (m_NavMeshAgent != null)
            {
                if (enabled)
                {
                    // Allow the agent to move again.
                    m_NavMeshAgent.velocity = Vector3.zero;
                    m_NavMeshAgent.updateRotation = enabled;
                    // The priority captured at the last disable is restored.
                    m_NavMeshAgent.avoidancePriority = priority;
                    prioritySaved = false;
                    if (m_DisableAgent)
                    {
                        // The obstacle and the agent are toggled opposite each other, so only one
                        // is active at a time.
                        navMeshObstacle.enabled = !enabled;
                        m_NavMeshAgent.enabled = enabled;
                        // The character may have moved while the agent was off, so the agent is
                        // placed at the character's current position.
                        m_NavMeshAgent.Warp(m_Transform.position);
                    }
                }
                else
                {
                    if (m_DisableAgent)
                    {
                        // The agent is turned off before the obstacle is turned on, keeping the
                        // two from being active together.
                        m_NavMeshAgent.enabled = enabled;
                        navMeshObstacle.enabled = !enabled;
                    }
                    m_NavMeshAgent.velocity = Vector3.zero;

                    if (!prioritySaved)
                    {
                        prioritySaved = true;
                        priority = m_NavMeshAgent.avoidancePriority;
                        // In Unity a lower number means higher avoidance importance. The real
                        // value is saved first so that enabling can restore it.
                        m_NavMeshAgent.avoidancePriority = 30;
                    }
                    // Clearing movement and input stops the character from continuing on its last
                    // input while disabled.
                    m_CharacterLocomotion.MoveDirection = Vector3.zero;
                    m_CharacterLocomotion.InputVector = Vector2.zero;
                }
            }
        }

        /// <summary>
        /// Update the ability.
        /// </summary>
        public override void Update()
        {
            if (!IsPushable)
            {
                base.Update();
                return;
            }

            // Input is reset every frame. It stays zero when the agent is nearly still or an off
            // mesh link is driving movement.
            m_InputVector = Vector2.zero;
            var rotation = Quaternion.LookRotation(m_Transform.forward, m_CharacterLocomotion.Up);
            var updateInput = true;
            if (m_NavMeshAgent.isOnOffMeshLink)
            {
                if (UpdateOffMeshLink())
                {
                    // If the character is going through the off mesh link don't update the input according to the nav mesh.
                    updateInput = false;
                }
            }

            // Update the input vector by checking if the agent is moving.
            var velocity = m_NavMeshAgent.velocity;
            // A squared threshold of 0.01 ignores agent speeds below 0.1 units per second.
            if (updateInput && velocity.sqrMagnitude > 0.01f)
            {
                if (velocity.sqrMagnitude == 0)
                {
                    velocity = m_NavMeshAgent.destination - m_Transform.position;
                }
                // Determine the agent's velocity relative from its current rotation. Normalize the value so that a straight line of motion
                // will not be offset by the turn speed.
                Vector3 relativeVelocity;
                // When the agent controls rotation, the character faces the velocity, so the input
                // is mostly forward. Otherwise velocity is expressed relative to the current
                // facing.
                if (m_NavMeshAgent.updateRotation) {
                    rotation = Quaternion.LookRotation(velocity.normalized, m_CharacterLocomotion.Up);
                    relativeVelocity = Quaternion.Inverse(rotation) * velocity;
                } else {
                    relativeVelocity = m_Transform.InverseTransformDirection(velocity);
                }
                
                // Because && binds tighter than ||, input is capped at length 1 without
                // AutoSpeedChange, and at the agent speed with it. At speed 3.5, a velocity of
                // length 5 becomes 3.5 with auto. Without auto, a length of 2 becomes 1.
                if (relativeVelocity.sqrMagnitude > 1 && !AutoSpeedChange || relativeVelocity.sqrMagnitude > m_NavMeshAgent.speed * m_NavMeshAgent.speed)
                {
                    relativeVelocity.Normalize();
                    if (AutoSpeedChange) {
                        relativeVelocity *= m_NavMeshAgent.speed;
                    }
                    
                }
                // Local x becomes strafe input and local z becomes forward input.
                m_InputVector.x = relativeVelocity.x;
                m_InputVector.y = relativeVelocity.z;
            }

            // Rotate the character in the direction that the nav mesh agent is heading.
            var directionRotation = rotation * Quaternion.Inverse(m_Transform.rotation);
            // The delta is the yaw between the desired heading and the current rotation.
            m_DeltaRotation.y = MathUtility.ClampInnerAngle(directionRotation.eulerAngles.y);

            // Don't move if the character is in the air unless it is specified that they can move in the air.
            if (!m_AllowMovementInAir && !m_CharacterLocomotion.Grounded)
            {
                // Input is cleared in the air unless air movement is allowed.
                m_CharacterLocomotion.InputVector = Vector2.zero;
                return;
            }

            // Use the AI's desired velocity to always compute the abilities that should be active.
            m_CharacterLocomotion.InputVector = this.InputVector;
            // Without vertical collision detection, only the height is taken from the agent.
            // Horizontal movement still comes from the input vector.
            if (!m_CharacterLocomotion.DetectVerticalCollisions && m_NavMeshAgent.isActiveAndEnabled && m_NavMeshAgent.isOnNavMesh)
            {
                var vector = m_NavMeshAgent.nextPosition;
                var position = m_Transform.position;
                position.y = vector.y;
                m_Transform.position = position;
            }
        }
        

        /// <summary>
        /// Apply the position after the movment type has updated.
        /// </summary>
        public override void ApplyPosition()
        {
            if (!IsPushable)
            {
                base.ApplyPosition();
                return;
            }
            // Apply the input vector only if there is a jump in position. All movement should be applied through the input vector.
            if ((m_Transform.position - m_NavMeshAgent.nextPosition).sqrMagnitude > 0.04f)
            {
                var localNextPosition = m_Transform.InverseTransformPoint(m_NavMeshAgent.nextPosition);
                var localMoveDir = m_Transform.InverseTransformDirection(m_CharacterLocomotion.MoveDirection);
                if (Mathf.Abs(localMoveDir.x) > Mathf.Abs(localNextPosition.x)) { localMoveDir.x = localNextPosition.x; }
                if (Mathf.Abs(localMoveDir.z) > Mathf.Abs(localNextPosition.z)) { localMoveDir.z = localNextPosition.z; }
                m_CharacterLocomotion.MoveDirection = m_Transform.TransformDirection(localMoveDir);
            }
        }
    }
}
