/*
 * Loads an auto packer with packaging items or joints, chosen by type, while it is not working.
 * IsAvailable stores the packer in a field that Filter reads, so Filter follows an availability
 * check for the same packer. Joints are limited to the item level of the pack already loaded, if
 * there is one.
 */
using System.Collections.Generic;

using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddAutoPackerSupplies")]
    public class ActionAutoPackAdd : ActionShowInventory
    {
        public enum Type
        {
            Packs,
            Joints
        }
        public Type type;

        private PackerObject packer;
        
        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo == null || bo.IsPickedUp) return false;

            // Any BO that is not a packer yields null here and is rejected by the next check.
            packer = (bo as PackerObject);
            if (packer == null || packer.rData.isWorking) return false;

            return true;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
        }

        public override List<InventoryItem> Filter(List<InventoryItem> inventory)
        {
            switch (type)
            {
                case Type.Packs: return inventory.FindAll(x => x.Item is PackagingItem);
                case Type.Joints:
                {
                    if (packer.rData.packItem == null || packer.rData.packItem.Item == null)
                        return inventory.FindAll(x => x.Item is JointItem);
                    // Example: a loaded pack at ItemLevel 3 lists only level-3 joints, while no
                    // loaded pack lists every joint.
                    return inventory.FindAll(x => x.Item is JointItem &&
                                                  x.Item.ItemLevel == packer.rData.packItem.Item.ItemLevel);
                }
                default: return base.Filter(inventory);
            }
        }
    }
}
