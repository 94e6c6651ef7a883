/*
 * Interaction asset that starts the character's Use item abilities while the character is carrying
 * something. IsAvailable looks up and caches the CarryObject ability, and StartAction relies on
 * that cached reference, so availability must be checked first.
 */
using almost;
using DG.Tweening;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/Use")]
    public class ActionUse : ActionBO
    {
        CarryObject carry;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            carry = m_Locomotion.GetAbility<CarryObject>() as CarryObject;
            if (carry != null && carry.isCarryingObject)
            {
                return true;
            }
            return false;
        }
        
        public override void StartAction(GameObject player, BO bo)
        {
            if (carry != null && carry.isCarryingObject)
            {
                IEnumerable<Use> uses = m_Locomotion.GetAbilities<Use>();
                // Starts every Use ability that reports it can start, so several abilities may
                // fire from one interaction.
                foreach (Use use in uses)
                {
                    if (use.CanStartAbility())
                    {
                        use.StartAbility();
                    }
                }
            }
        }
    }
}
