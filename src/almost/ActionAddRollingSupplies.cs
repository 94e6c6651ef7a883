/*
 * Supplies a rolling table with papers, grinders or weed, chosen by type. IsAvailable caches the
 * table's RollingLogic in logic. It requires the table to be in use with no weed in either the
 * grinder or the paper, and for weed it also requires papers to be selected. Filter then lists
 * only items of the chosen kind.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

namespace almost
{
    [CreateAssetMenuAttribute(menuName = "InteractActions/AddRollingSupplies")]
    public class ActionAddRollingSupplies : ActionShowInventory
    {
        public enum Type
        {
            Weed,
            Papers,
            Grinders
        }
        public Type type;

        private RollingLogic logic;
        
        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo == null || bo.IsPickedUp) return false;

            logic = ((bo as RollingTableObject).logic);
            if (logic == null || !(bo as RollingTableObject).isInUse) return false;

            if(type == Type.Weed && (logic.selectedPapers == null || logic.selectedPapers.Item == null)) return false;

            // Once any weed is in the grinder or the paper, no supplies of any type are offered.
            if (logic.weedInGrinder > 0 || logic.weedInPaper > 0) return false;
            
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
                    case Type.Grinders:
                        // Logs the inventory size and the grinder count at error level, then
                        // returns the same grinder list.
                        Debug.LogError(inventory.Count + " Grinders found " +
                                       inventory.FindAll(x => x.Item is GrinderItem).ToList().Count);
                    return inventory.FindAll(x => x.Item is GrinderItem);
                // Weed (a strain that grows into nothing further, as FindWeed has it), sorted by
                // item level, lowest first.
                case Type.Weed: return inventory.FindAll(x => x.Item is StrainItem && (x.Item as StrainItem).weed == null).OrderBy(x => x.Item.ItemLevel).ToList();
                // Any other Type value falls back to the base filter.
                default: return base.Filter(inventory);
            }
        }
    }
}
