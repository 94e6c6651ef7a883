/*
 * Drops a consumable that is not used up but cannot be consumed right now. It does this by
 * starting the UnequipInventoryItem ability with skipInventory set, and IsAvailable requires that
 * ability to be startable.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/DropConsumable")]
    public class ActionDropConsumable : ActionBO
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            var l = player.GetCachedComponent<UltimateCharacterLocomotion>();
            if (l != null)
            {
                var a = l.GetAbility<UnequipInventoryItem>();
                // A character without locomotion, or with a missing or unstartable ability, is
                // never offered this action.
                if (a == null || !a.CanStartAbility()) return false;
            }
            else
            {
                return false;
            }

            if (!(bo is IConsumable) || (bo as IConsumable).IsConsumed) return false;
            
            // This is the counterpart of ActionConsume's Hold case: it shows when CanConsume is
            // false for an unconsumed item.
            return !(bo as IConsumable).CanConsume();
        }

        public override void StartAction(GameObject player, BO bo)
        {
            var l = player.GetCachedComponent<UltimateCharacterLocomotion>();
            if (l != null)
            {
                var a = l.GetAbility<UnequipInventoryItem>();
                // Relies on IsAvailable having confirmed that the ability exists and can start.
                a.skipInventory = true;
                a.StartAbility();
            }
        }
    }
}
