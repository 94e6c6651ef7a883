/*
 * Picks up a movable object in one of two ways. By default it starts the character's carry
 * ability; with straightToInventory it adds the object's item and quality to the player's active
 * inventory and destroys the object.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
namespace almost
{
    //-----------
    //ACTIONS
    //-----------

    [CreateAssetMenu(menuName = "InteractActions/PickupObject")]
    public class ActionPickup : ActionBO
    {
        public bool straightToInventory;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            // Availability is decided by the object's movable component, which must exist and
            // accept this player.
            return(bo.m_Movable != null && bo.m_Movable.CanStart(player));
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
            if (!straightToInventory)
            {
                UltimateCharacterLocomotion cc = player.GetCachedComponent<UltimateCharacterLocomotion>();
                if (cc != null)
                {
                    CarryObject carryObject = cc.GetAbility<CarryObject>();
                    // Both the ability and its own start check must pass; otherwise nothing is
                    // carried and the call just returns.
                    if (carryObject != null && carryObject.CanStartAbility(bo.GetComponent<IMovable>()))
                    {
                        carryObject.StartAbility(bo.GetComponent<IMovable>(), false);
                    }
                }
            }
            else
            {
                //PickInAndDestroy:
                PlayerInventory pInventory = player.GetCachedComponent<PlayerInventory>();
                // The destroy runs whether or not an inventory component was found.
                if (pInventory != null)
                    pInventory.ActiveInventory.Add(bo.itemData.Item, bo.itemData.Quality);
                Destroy(bo.gameObject);
            }
        }
    }
}
