/*
 * Lets the player collect finished joints from the table. The step stays open while any
 * JointObject is attached to logic.table. Interacting adds each joint's item and quality to the
 * character's active inventory, detaches it from the table and destroys it.
 */
using UnityEngine;
using Opsive.Shared.Inventory;
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Character.Abilities;
using DarkTonic.MasterAudio;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Traits;

namespace almost
{
    public class PickupStep : MonoBehaviour, IRollStep, IInteractableTarget
    {
        public RollingLogic logic { get; set; }

        public bool IsFinished
        {
            get
            {
                var joints = logic.table.attachedObjects.FindAll(x => x is JointObject);
                return joints.Count == 0;
            }
        }

        public void OnCancel()
        {
        }

        public bool CanInteract(GameObject character)
        {
            if (logic == null)
                return false;
            // Disabled while RollStep is dragging a joint.
            return !IsFinished && !logic.rStep.isDragging;
        }

        public void Interact(GameObject character)
        {
            var cLocomotion = character.GetCachedComponent<UltimateCharacterLocomotion>();
            var cInv = character.GetCachedComponent<PlayerInventory>();
            if (cLocomotion != null)
            {
                var joints = logic.table.attachedObjects.FindAll(x => x is JointObject);
                foreach (var j in joints)
                {
                    var bo = j as BO;
                    Debug.Log("BO " + j);
                    Debug.Log("Itemdata " + j.itemData);
                    Debug.Log("Item " + (j.itemData != null ? j.itemData.Item : null));
                    // Only entries that cast to BO and carry item data are collected; the others
                    // stay attached. Each collected joint adds exactly one unit.
                    if (bo != null && bo.itemData != null && bo.itemData.Item != null)
                    {
                        cInv.ActiveInventory.Add(bo.itemData.Item, bo.itemData.Quality, 1);
                        // Detach comes before Destroy so the table removes the item from its
                        // attachedItems list.
                        logic.table.OnChildDetached(bo);
                        Destroy(bo.gameObject);
                    }
                }
            }
        }

        public string AbilityMessage()
        {
            return "Pickup";
        }


    }
}
