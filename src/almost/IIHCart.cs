/*
 * Shows one shopping-cart row with its price and editable quantity. The -, + and DEL buttons send
 * "DisposeItem" or "AddItem" on container.parentObject, with 1, 1 or the whole quantity. Each
 * action then raises "OnItemClicked" with this holder. A typed quantity is clamped and written
 * straight onto the item before the events go out. RefreshViews shows the row total and keeps the
 * input field matched to the quantity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class IIHCart : InventoryItemHolder {

        public Text price;
        public InputField quantityInput;
        public InventoryItemActionButton[] buttons;

        bool updateText;

        public override void OnInit(ListAdapter<InventoryItem> listAdapter, InventoryItem item)
        {
            base.OnInit(listAdapter, item);
            buttons[0].Setup("-", Remove);
            buttons[1].Setup("+", Add);
            buttons[2].Setup("DEL", Delete);
        }

        public void OnTextValueChanged(string value)
        {
            // Empty or non-numeric text mid-edit leaves the quantity and the field as they are.
            if (!int.TryParse(value, out _))
                return;
            item.Quantity = (int)ConvertText(value);
            // The quantity has already been written directly on the item, so this AddItem event
            // carries 0 units.
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "AddItem", item, 0);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "OnItemClicked", (InventoryItemHolder)this);
        }

        public float ConvertText(string value)
        {
            // Typed quantities are held to 0–10000; OnTextValueChanged passes only numeric text.
            float newValue = Mathf.Clamp(int.Parse(value), 0, 10000);
            if ((int)newValue != int.Parse(value))
                updateText = false;
            quantityInput.text = newValue.ToString();
            return newValue;
        }
        
        public override void RefreshViews()
        {
            base.RefreshViews();
            // The row total is the quantity times the unit Price: 3 units at $12 show "$36".
            this.price.text = "$" + (item.Quantity * (item.Item as ShopItem).Price);

            // The field is rewritten only when it differs, so a value just typed and accepted is
            // left alone.
            if (quantityInput.text != item.Quantity.ToString())
                quantityInput.text = item.Quantity.ToString();
        }

        void Remove()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "DisposeItem", item, 1);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "OnItemClicked", (InventoryItemHolder)this);
        }

        void Add()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "AddItem", item, 1);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "OnItemClicked", (InventoryItemHolder)this);
        }

        void Delete()
        {
            // The whole current quantity is sent, so one DisposeItem removes every unit in the
            // row.
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "DisposeItem", item, item.Quantity);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(container.parentObject, "OnItemClicked", (InventoryItemHolder)this);
        }
    }
}
