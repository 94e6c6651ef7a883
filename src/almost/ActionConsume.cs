/*
 * Decides when a consumable action is shown. As a Hold action it needs the SmokeSomething ability
 * to be startable and the item to be unconsumed and consumable. As any other action type it is
 * offered only for an item already consumed.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/ConsumeItem")]
    public class ActionConsume : ActionBO
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (actionType == ActionType.Hold)
            {
                // m_Locomotion comes from the cache that ActionBO's GameObject overload fills
                // before this overload runs.
                var smoke = m_Locomotion.GetAbility<SmokeSomething>();
                if (smoke == null || !smoke.CanStartAbility()) return false;

                if (!(bo is IConsumable) || (bo as IConsumable).IsConsumed) return false;
            
                return (bo as IConsumable).CanConsume();
            }
            else
            {
                if (bo is IConsumable && (bo as IConsumable).IsConsumed) return true;
            }

            return false;
        }

        public override void StartAction(GameObject player, BO bo)
        {
        }

    }
}
