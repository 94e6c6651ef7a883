// Stand-in for Opsive's UltimateCharacterLocomotionHandler: each frame while its PlayerInput is enabled, a press of an ability's input button starts the ability when its start type is ButtonDown, and stops it when it is active with stop type ButtonToggle.
using System.Linq;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Input;

namespace Opsive.UltimateCharacterController.Character
{
    public class UltimateCharacterLocomotionHandler : StateBehavior
    {
        protected UltimateCharacterLocomotion m_CharacterLocomotion;
        protected PlayerInput m_PlayerInput;

        protected override void Awake()
        {
            base.Awake();
            m_CharacterLocomotion = GetComponent<UltimateCharacterLocomotion>();
            m_PlayerInput = GetComponent<PlayerInput>();
        }

        protected virtual void Update()
        {
            if (m_CharacterLocomotion == null || m_PlayerInput == null || !m_PlayerInput.enabled) return;
            foreach (var a in m_CharacterLocomotion.Abilities.Concat<Ability>(m_CharacterLocomotion.ItemAbilities).ToArray())
            {
                if (!a.Enabled || !a.InputNames.Any(m_PlayerInput.GetButtonDown)) continue;
                if (!a.IsActive && a.StartType == AbilityStartType.ButtonDown && a.CanInputStartAbility(m_PlayerInput)) m_CharacterLocomotion.TryStartAbility(a);
                else if (a.IsActive && a.StopType == AbilityStopType.ButtonToggle) m_CharacterLocomotion.TryStopAbility(a);
            }
        }
    }
}
