/*
 * Opens the inventory to stock a display object. It either fills a free spot or, with setDefault,
 * picks the display's default item while the display is in options mode. Only items whose use is
 * Use or Place are listed.
 */
using UnityEngine;

using System.Collections.Generic;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddMerch")]
    public class ActionAddMerch : ActionShowInventory
    {
        public bool setDefault;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            // setDefault is offered only in options mode, and in that mode the free-spot count is
            // not required.
            if (setDefault) if (!(bo is IOptionsMode) || !(bo as IOptionsMode).OptionsMode) return false;
            
            return bo is DisplayObject && (setDefault || (bo as DisplayObject).Data.placedItems.Count < (bo as DisplayObject).spots.Length);
        }

        public override List<InventoryItem> Filter(List<InventoryItem> inventory)
        {
            return inventory.FindAll(x => x.Item.use == BI.Use.Use || x.Item.use == BI.Use.Place);
        }

        public override void StartAction(GameObject player, BO bo)
        {
            (bo as DisplayObject).SetDefaultItem = setDefault;
            base.StartAction(player, bo);
        }

    }
}
