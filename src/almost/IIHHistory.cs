/*
 * Shows a past-order row with the name upper-cased and the quantity written as "x3". Its single
 * button sends "AddItem" with the full recorded quantity and posts a "ShowNotification" message
 * naming the item. It then raises "OnItemClicked", all on container.parentObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class IIHHistory : InventoryItemHolder {

        public Text price;
        public InventoryItemActionButton[] buttons;

        public override void OnInit(ListAdapter<InventoryItem> listAdapter, InventoryItem item)
        {
            base.OnInit(listAdapter, item);
            // The button is given an empty label.
            buttons[0].Setup("", Add);
        }

        public override void RefreshViews()
        {
            base.RefreshViews();
            itemName.text = item.Item.ItemName.ToUpper();
            quantity.text = "x" + item.Quantity.ToString();
        }

        void Add()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "AddItem", item, item.Quantity);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "ShowNotification", "ADDED " + item.Item.ItemName.ToUpper() + " TO YOUR SHOPPING CART");
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "OnItemClicked", (InventoryItemHolder)this);
        }
    }
}
