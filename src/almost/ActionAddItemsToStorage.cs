/*
 * Lets the player place inventory items onto a storage shelf while the shelf has a free spot. Only
 * spot-compatible shop items are listed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddItemsToStorage")]
    public class ActionAddItemsToStorage : ActionShowInventory
    {
        public ShopItem item;
        
        public override bool IsAvailable(GameObject player, BO bo)
        {
            // A free spot means fewer placed items than spots, so a shelf with 4 spots and 4 items
            // is not offered.
            return bo is StorageShelfObject && (bo as StorageShelfObject).Data.placedItems.Count < (bo as StorageShelfObject).spots.Length;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
        }

        public override List<InventoryItem> Filter(List<InventoryItem> inventory)
        {
            // When item is set, matching uses the exact runtime type of the configured item. Items
            // whose type is a subclass of it do not match.
            if (item != null) return inventory.FindAll(x => x.Item.GetType() == item.GetType() && (x.Item as ShopItem).isSpotCompat);
            return inventory.FindAll(x => x.Item is ShopItem && (x.Item as ShopItem).isSpotCompat);
        }
    }
}
