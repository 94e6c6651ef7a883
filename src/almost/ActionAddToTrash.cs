/*
 * Removes an object in one of two ways. With destroyOnly it is despawned and a bag sound plays at
 * its transform. Otherwise, if it holds an item, one unit goes into the player's inventory before
 * the object despawns and the carry ability stops.
 */
using UnityEngine;

using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddToTrash")]
    public class ActionAddToTrash : ActionBO
    {
        public bool destroyOnly;
        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);

            if (destroyOnly)
            {
                bo.Despawn();
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("bag", bo.gameObject.transform);
            }
            else
            {
                // Without an UltimateCharacterLocomotion on the player, this path does nothing at
                // all.
                var l = player.GetCachedComponent<UltimateCharacterLocomotion>();
                if (l != null)
                {
                    if (bo.itemData != null && bo.itemData.Item != null)
                    {
                        
                        var inventory = player.GetCachedComponent<PlayerInventory>();
                        // One unit is added at the object's quality. itemData is cleared right
                        // after, so the despawned object no longer holds the item.
                        inventory.Add(bo.itemData.Item, bo.itemData.Quality, 1);
                        bo.itemData = null;
                        bo.Despawn();
                        var a = l.GetAbility<CarryObject>();
                        if (a != null)
                        {
                            // The player stops carrying once the object has been despawned.
                            a.StopAbility(true);
                        }            
                    }
                    else
                    {
                        // An object with no item data is simply despawned, and the carry ability
                        // is left running.
                        bo.Despawn();
                    }
                }
            }
        }
    }
}
