/*
 * Rotates the carried object from axis input in a single step. CanStartAbility checks that
 * CarryObject holds a moving, rotatable movable and captures the input axis scaled by
 * m_ScrollSensitivity. AbilityStarted applies that amount with RotateBy and stops at once.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;

namespace almost
{
    public class RotateObject : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
    {
        private CarryObject m_CarryObjectAbility;
        [Tooltip("The sensitivity for rotating the object. The higher the value the faster the object will rotate.")]
        [SerializeField] protected float m_ScrollSensitivity = 0.1f;
        private float m_axisRotate;

        public float ScrollSensitivity
        {
            get
            {
                return m_ScrollSensitivity;
            }
            set
            {
                m_ScrollSensitivity = value;
            }
        }

        public override void Awake()
        {
            base.Awake();
            m_CarryObjectAbility = GetAbility<CarryObject>();

            // Disables itself without CarryObject, since every check reads its movable.
            if (m_CarryObjectAbility == null)
            {
                Enabled = false;
            }


        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            if (m_CarryObjectAbility.m_Movable == null || !m_CarryObjectAbility.m_Movable.isMoving || !m_CarryObjectAbility.m_Movable.canRotate)
            {
                return false;
            }

            // Captured during the check and applied on start. For example, an axis value of 1 with
            // the default 0.1 gives RotateBy(0.1).
            m_axisRotate = InputAxisValue * m_ScrollSensitivity;

            return true;
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            m_CarryObjectAbility.m_Movable.RotateBy(m_axisRotate);
            // Stopping at once leaves the ability free to start again on the next input.
            StopAbility();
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
