namespace Opsive.UltimateCharacterController.Character.Abilities
{
    using Opsive.Shared.Events;
    using Opsive.UltimateCharacterController.Character;
    using Opsive.UltimateCharacterController.Utility;
    using UnityEngine;

    /// <summary>
    /// This ability will cause the character to rotate towards the target.
    /// </summary>
    public class RotateTowardsTarget : Ability
    {
        [Tooltip("The object that the character should rotate towards.")]
        [SerializeField] protected Transform m_Target;
        [Shared.Utility.NonSerialized] public Transform Target {
            get { return m_Target; }
            set {
                m_Target = value;
                // UpdateRotation reads m_Target without a null check, so clearing the target while
                // active stops the ability.
                if (IsActive && m_Target == null) { StopAbility(); }
            }
        }
        /// <summary>
        /// The ability can only start with a target assigned.
        /// </summary>
        public override bool CanStartAbility() { return m_Target != null; }

        /// <summary>
        /// Update the desired rotation based on the target.
        /// </summary>
        public override void UpdateRotation()
        {
            // This is the world-space direction from the character to the target. It is flattened
            // below so only yaw changes.
            var lookDirection = m_Target.position - m_Transform.position;
            var characterRotation = m_Transform.rotation * Quaternion.Euler(m_CharacterLocomotion.DeltaRotation);

            // Make sure that the look direction is not pointed steeply upwards as the character movement may get odd.
            var localLookDirection = MathUtility.InverseTransformDirection(lookDirection, characterRotation);

            // The desired look direction should always be flat. This prevents the character from leaning forward or backwards when
            // the target is above or below the character.
            localLookDirection.y = 0;
            lookDirection = MathUtility.TransformDirection(localLookDirection, characterRotation);
            var desiredRotation = Quaternion.LookRotation(lookDirection, characterRotation * Vector3.up);

            // The desired world rotation is converted into a delta relative to the current
            // rotation, matching how DeltaRotation is consumed.
            m_CharacterLocomotion.DeltaRotation = (Quaternion.Inverse(m_Transform.rotation) * desiredRotation).eulerAngles;
        }
    }
}
