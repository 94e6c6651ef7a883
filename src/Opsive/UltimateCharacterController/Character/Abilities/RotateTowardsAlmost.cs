namespace Opsive.UltimateCharacterController.Character.Abilities
{
    using Opsive.Shared.Events;
    using Opsive.UltimateCharacterController.Character;
    using Opsive.UltimateCharacterController.Utility;
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// This ability will cause the character to rotate towards the target.
    /// </summary>
    public class RotateTowardsAlmost : Ability
    {
        public float RotateSpeed;
        private ILookSource m_LookSource;
        private Vector3 targetPosition;

        /// <summary>
        /// While set, UpdateRotation turns toward targetPosition instead of the look source
        /// direction. Only StartAbility(Vector3, float) sets it, and AbilityStopped clears it.
        /// </summary>
        private bool overrideLookSource;
        private NavMeshAgent m_NavMeshAgent;

        /// <summary>
        /// Cache the component references.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            EventHandler.RegisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);

            m_LookSource = m_CharacterLocomotion.LookSource;

            m_NavMeshAgent = GetComponent<NavMeshAgent>();
        }

        /// <summary>
        /// The desired ILookSource has been attached to the character.
        /// </summary>
        /// <param name="lookSource">The look source attached to the character. Can be null.</param>
        private void OnAttachLookSource(ILookSource lookSource)
        {
            m_LookSource = lookSource;
        }

        /// <summary>
        /// Starts the ability.
        /// </summary>
        public void StartAbility(Vector3 position, float rotateSpeed)
        {
            RotateSpeed = rotateSpeed;
            targetPosition = position;
            // The target fields are set before the ability starts, so the first UpdateRotation
            // already uses the new position.
            overrideLookSource =true;
            StartAbility();
        }

        /// <summary>
        /// Update the desired rotation based on the look source.
        /// </summary>
        public override void UpdateRotation()
        {
            // Without a look source no rotation is applied, even when a target position was
            // supplied through StartAbility.
            if (m_LookSource == null) { return; }

            var lookDirection = overrideLookSource ? targetPosition - m_Transform.position : m_LookSource.LookDirection(m_LookSource.LookPosition(), true, m_CharacterLayerManager.IgnoreInvisibleCharacterLayers, false);
            var characterRotation = m_Transform.rotation * Quaternion.Euler(m_CharacterLocomotion.DeltaRotation);

            // Make sure that the look direction is not pointed steeply upwards as the character movement may get odd.
            var localLookDirection = MathUtility.InverseTransformDirection(lookDirection, characterRotation);

            // The desired look direction should always be flat. This prevents the character from leaning forward or backwards when
            // the look source rotates vertically.
            localLookDirection.y = 0;
            lookDirection = MathUtility.TransformDirection(localLookDirection, characterRotation);
            var desiredRotation = Quaternion.LookRotation(lookDirection, characterRotation * Vector3.up);
            // With no RotateSpeed set (a plain StartAbility) the character turns fully at once.
            if (RotateSpeed > 0) { desiredRotation = Quaternion.Slerp(characterRotation, desiredRotation, RotateSpeed * Time.deltaTime); }

            // DeltaRotation is relative to the current transform rotation, so the desired world
            // rotation is converted into a local delta.
            m_CharacterLocomotion.DeltaRotation = (Quaternion.Inverse(m_Transform.rotation) * desiredRotation).eulerAngles;
        }

        public override void UpdatePosition()
        {
            base.UpdatePosition();
            if (m_NavMeshAgent != null)
            {
                // The agent's simulated position follows the character's actual transform while
                // this ability controls movement.
                m_NavMeshAgent.nextPosition = m_Transform.position;
            }
        }
        /// <summary>
        /// The ability has stopped running.
        /// </summary>
        /// <param name="force">Was the ability force stopped?</param>
        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);

            // Clearing the flag means later runs follow the look source again.
            overrideLookSource = false;
        }
    }
}
