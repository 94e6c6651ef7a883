/*
 * Conditional that picks one item from this staff member's active inventory and writes it to a
 * shared variable, with the plant flag choosing between strain items that carry weed and shop
 * items with a positive value of the chosen type.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;
using System;
using Object = System.Object;
using almost;
using System.Linq;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class IsGotGrowInventory : Conditional
    {
        public enum Type { Mold, Mite, Plant}
        /// <summary>
        /// Rebuilt on every update; it holds only the candidates found by the latest check.
        /// </summary>
        private List<InventoryItem> items = new List<InventoryItem>();
        public SharedInventoryItem selectedItem;
        public bool plant;
        public Value value;
        private NPCStaff staff;
        public override void OnStart()
        {
            if (staff == null) staff = gameObject.GetComponent<NPCStaff>();
        }

        public override TaskStatus OnUpdate()
        {
            if (staff == null || staff.Inventory == null) return TaskStatus.Failure;
            // is plant
            if (plant)
            {
                // Keeps entries with quantity above zero whose item is a StrainItem with weed,
                // then sorts them by ascending UnlockLevel; OrderBy is stable, so ties keep
                // inventory order.
                items = staff.Inventory.ActiveInventory.Inventory.FindAll(x => x.Quantity > 0 && x.Item as StrainItem != null && (x.Item as StrainItem).weed != null).OrderBy(x => x.Item.UnlockLevel).ToList();
                // The lowest-level match becomes the selection, for example a level 1 strain over
                // a level 3 one.
                if (items.Count > 0) { selectedItem.Value = items[0]; return TaskStatus.Success; }
            }
            else
            {
                // Same filter and sort, but over ShopItems whose GetRealValue for value.type is
                // above zero, so items without that kind of value are skipped.
                items = staff.Inventory.ActiveInventory.Inventory.FindAll(x => x.Quantity > 0 && x.Item as ShopItem != null && (x.Item as ShopItem).GetRealValue(value.type) > 0).OrderBy(x => x.Item.UnlockLevel).ToList();
                if (items.Count > 0) { selectedItem.Value = items[0]; return TaskStatus.Success; }
            }
            // When nothing matches, selectedItem is not cleared and keeps whatever it held before.
            return TaskStatus.Failure;
        }
    }

}
