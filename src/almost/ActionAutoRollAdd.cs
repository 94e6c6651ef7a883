/*
 * Loads an automatic roller with papers or weed while it is not working, and weed is offered only
 * after papers are selected. IsAvailable caches the roller for Filter. Filter lists papers, or
 * strains with no further weed sorted by item level from lowest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    [CreateAssetMenuAttribute(menuName = "InteractActions/AddAutoRollingSupplies")]
    public class ActionAutoRollAdd : ActionShowInventory
    {
        public enum Type
        {
            Weed,
            Papers
        }

        public Type type;

        private RollerObject roller;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo == null || bo.IsPickedUp) return false;

            roller = (bo as RollerObject);
            // For weed, this checks only that selectedPapers exists; Filter also checks the item
            // it holds.
            if (roller == null || roller.rData.isWorking || (type == Type.Weed && roller.rData.selectedPapers == null)) return false;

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
                case Type.Papers: return inventory.FindAll(x => x.Item is PapersItem);
                case Type.Weed:
                    // If the selected papers hold no item, the base filter is used instead of the
                    // strain list.
                    if (roller.rData.selectedPapers == null || roller.rData.selectedPapers.Item == null)
                        return base.Filter(inventory);
                    // OrderBy is stable, so strains of equal level keep their inventory order.
                    return inventory.FindAll(x => x.Item is StrainItem && (x.Item as StrainItem).weed == null).OrderBy(x => x.Item.ItemLevel).ToList();
                default: return base.Filter(inventory);
            }
        }
    }
}
