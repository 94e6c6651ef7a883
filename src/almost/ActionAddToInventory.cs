/*
 * Takes a world object into the player's inventory when it has valid item data and is not a spent
 * consumable. It then starts the character's UnequipInventoryItem ability if that ability can
 * start.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddToInventory")]
    public class ActionAddToInventory : ActionBO
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            // Objects without an IConsumable component pass this check. Objects with one pass only
            // while not yet consumed.
            return bo.CanAddToInventory && bo.itemData != null && !string.IsNullOrEmpty(bo.itemData.soName) && bo.itemData.Item != null 
                && (bo.gameObject.GetCachedComponent<IConsumable>() == null || !bo.gameObject.GetCachedComponent<IConsumable>().IsConsumed);
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
            var l = player.GetCachedComponent<UltimateCharacterLocomotion>();
            if (l != null)
            {
                var a = l.GetAbility<UnequipInventoryItem>();
                if (a != null && a.CanStartAbility())
                {
                    a.StartAbility(false, true);
                }
            }
        }
    }
}
