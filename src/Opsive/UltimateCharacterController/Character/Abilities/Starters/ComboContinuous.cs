namespace Opsive.UltimateCharacterController.Character.Abilities.Starters
{
    using Opsive.Shared.Game;
    using Opsive.UltimateCharacterController.Game;
    using Opsive.UltimateCharacterController.Input;
    using UnityEngine;

    /// <summary>
    /// Starts the ability after a certain combo has been performed. An example usage would be to require that the Ctrl, Alt, and Shift
    /// keys are pressed at the same time before the ability is started.
    /// </summary>
    public class ComboContinuous : AbilityStarter
    {
        [Tooltip("Specifies the combo that should be performed before the ability starts.")]
        [SerializeField] protected ComboInputElement[] m_ComboInputElements;

        /// <summary>
        /// Gets or sets ComboInputElements value.
        /// </summary>
        public ComboInputElement[] ComboInputElements {
            get { return m_ComboInputElements; }
            set { m_ComboInputElements = value; }
        }

        /// <summary>
        /// Can the AbilityStarter start the ability?
        /// </summary>
        /// <param name="playerInput">The player input that may start the ability.</param>
        /// <returns>True if this AbilityStarter can start the ability.</returns>
        public override bool CanInputStartAbility(PlayerInput playerInput)
        {
            // All elements are evaluated in the same frame, so every one must hold at once. An
            // empty array passes the check. A null array throws.
            for (int i = 0; i < m_ComboInputElements.Length; ++i)
            {
                var comboElement = m_ComboInputElements[i];
                // Does the combo have all of the inputs pressed at the same time?
                if (!((comboElement.ContinuousInput || playerInput.GetButtonDown(comboElement.InputName)) &&
                            (!comboElement.ContinuousInput || playerInput.GetButton(comboElement.InputName))))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The ability is being startd.
        /// </summary>
        public override void AbilityStarted()
        {
            base.AbilityStarted();
        }

        [System.Serializable]
        public struct ComboInputElement
        {
            [Tooltip("The name of the input that should be checked. This input name should be mapped to a button.")]
            [SerializeField] private string m_InputName;
            [Tooltip("Should button down continuous be checked? If false then a button down will be checked.")]
            [SerializeField] private bool m_ContinuousInput;
            [Tooltip("The amount of time the current input can be performed in. The first element does not use the timeout value.")]
            [SerializeField] private float m_Timeout;

            /// <summary>
            /// Gets or sets the name of the input that should be checked.
            /// </summary>
            public string InputName { get { return m_InputName; } set { m_InputName = value; } }
            /// <summary>
            /// Should button down continuous be checked? If false then a button down will be checked.
            /// </summary>
            public bool ContinuousInput { get { return m_ContinuousInput; } set { m_ContinuousInput = value; } }
            /// <summary>
            /// The amount of time the current input can be performed in. The first element does not use the timeout value.
            /// </summary>
            public float Timeout { get { return m_Timeout; } set { m_Timeout = value; } }
        }
    }
}
