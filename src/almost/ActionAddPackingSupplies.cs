/*
 * Feeds a packing crafting table from the inventory. With addPacks it lists packaging items;
 * otherwise it lists joints, limited to the item level of any packs already loaded. IsAvailable
 * and StartAction both store the table's PackingLogic in the logic field, and Filter reads that
 * field, so Filter depends on one of them having run for the same table.
 */
using UnityEngine;

using System.Collections.Generic;

namespace almost
{
    [CreateAssetMenuAttribute(menuName = "InteractActions/AddPackingSupplies")]
    public class ActionAddPackingSupplies : ActionShowInventory
    {
        public bool addPacks;
        
        private PackingLogic logic;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo == null || bo.IsPickedUp) return false;

            logic = (bo as CraftingTableObject).logic as PackingLogic;
            if (logic == null || !(bo as CraftingTableObject).isInUse) return false;
            
            return true;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            logic = (bo as CraftingTableObject).logic as PackingLogic;
            base.StartAction(player, bo);
        }

        public override List<InventoryItem> Filter(List<InventoryItem> inventory)
        {
            if (addPacks) return inventory.FindAll(x => x.Item is PackagingItem);
            
            // Example: packs at item level 2 let through only joints whose ItemLevel value is also
            // 2. With no packs loaded, every joint item is listed.
            if (logic.packs != null && logic.packs.Item != null)
                return inventory.FindAll(x => x.Item is JointItem && (x.Item as ShopItem).GetRealValue(Value.Type.ItemLevel) == (logic.packs.Item as ShopItem).GetRealValue(Value.Type.ItemLevel));
            return inventory.FindAll(x => x.Item is JointItem);
        }
    }
}
