/*
 * Offers to discard an object whose item quality is zero or below; with isPot, only an empty pot
 * qualifies. Starting it runs the UnequipInventoryItem ability with skipInventory set.
 */
using UnityEngine;

using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddTrashBroken")]
    public class ActionDestroyBroken : ActionBO
    {
        public bool isPot;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            // With isPot, a non-pot bo is not offered.
            return bo.itemData != null && !string.IsNullOrEmpty(bo.itemData.soName) && bo.itemData.Item != null 
                   && bo.itemData.Quality <= 0 && (!isPot || (bo is PotObject pot && pot.Weed == null));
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
                    // Unlike ActionAddToInventory, the ability starts with skipInventory set and
                    // with no arguments.
                    a.skipInventory = true;
                    a.StartAbility();
                }
            }
        }
    }
}
