/*
 * A Swim ability variant that, once the base swim has started, also starts the character's
 * UnequipInventoryItem ability if it has one.
 */
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.AddOns.Swimming;
using Opsive.UltimateCharacterController.Collections;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using Opsive.UltimateCharacterController.StateSystem.Player;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;
using almost;

namespace Opsive.UltimateCharacterController.AddOns.Swimming
{
    public class SwimV2 : Swim
    {
        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            // The null-conditional call lets characters without that ability still swim, with no
            // unequip.
            m_CharacterLocomotion.GetAbility<UnequipInventoryItem>()?.StartAbility();
        }
    }
}
