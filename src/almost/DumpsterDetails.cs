/*
 * Drives the detail panel for one dumpster item. SelectedItem hides the panel when given null.
 * Otherwise it takes a working copy of the item, wires the -, + and "DUMP IT!" buttons, and
 * refreshes the view. The copy's quantity can change through those buttons or through the text
 * field. Every change is clamped to the quantity of app.selectedDI.item and then reprices.
 * SellTheJunk pays the computed price when it is positive, and then hands the copy to
 * app.SellItem.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class DumpsterDetails : MonoBehaviour
    {
        public InputField quantityInput;
        public Image preview;
        public Text priceText;
        public InventoryItemActionButton[] buttons;
        public GameObject main;

        private DumpsterApp app;
        private InventoryItem item;

        int price = 0;

        private bool updateText;

        public void SelectedItem(DumpsterApp app, InventoryItem item)
        {
            // The field is assigned before the null check, so a null selection also clears the
            // stored item.
            this.item = item;
            this.app = app;

            if (item != null)
            {
                main.SetActive(true);
                // A new InventoryItem is built from the selected one, so the -, + and typed edits
                // change this copy's quantity rather than the listed item's.
                this.item = new InventoryItem(item.Item, item.quantity, item.SimpleQuality);
                buttons[0].Setup("-", DecreaseQuantity);
                buttons[1].Setup("+", IncreaseQuantity);
                buttons[2].Setup("DUMP IT!", SellTheJunk);
                RefreshViews();
            }
            else
                main.SetActive(false);
        }

        void RefreshViews()
        {
            preview.sprite = item.Item.preview;
            UpdateQuantity();
        }

        public void OnTextValueChanged(string value)
        {
            // Empty or non-numeric text mid-edit leaves the quantity and the field as they are.
            if (!int.TryParse(value, out _))
                return;
            item.Quantity = (int)ConvertText(value);
            UpdateQuantity();
        }

        public void IncreaseQuantity()
        {
            item.Quantity += 1;
            UpdateQuantity();
        }

        public void DecreaseQuantity()
        {
            item.Quantity -= 1;
            UpdateQuantity();
        }

        void UpdateQuantity()
        {
            // The upper bound comes from app.selectedDI.item, so app.selectedDI must be set before
            // any quantity change. For example, with 5 owned, pressing + at 5 gives 6, which
            // clamps back to 5.
            item.Quantity = Mathf.Clamp(item.Quantity, 0, app.selectedDI.item.Quantity);
            // The field is rewritten only when its text differs from the clamped quantity.
            if (quantityInput.text != item.Quantity.ToString())
                quantityInput.text = item.Quantity.ToString();

            UpdatePrice();
        }

        public float ConvertText(string value)
        {
            // OnTextValueChanged passes only numeric text, which int.Parse takes.
            float newValue = int.Parse(value);
            if ((int)newValue != int.Parse(value))
                updateText = false;
            quantityInput.text = newValue.ToString();
            return newValue;
        }

        void UpdatePrice()
        {
            // The price is half the base price, times the quantity, times the quality as a
            // percentage, rounded down. For example, 3 items at price 20 with quality 50 give
            // 3*20*0.5*50*0.01 = 15, shown as "$15".
            price = Mathf.FloorToInt((item.Quantity * (item.Item as ShopItem).price) * 0.5f * item.SimpleQuality * 0.01f);
            if (price > 0)
                priceText.text = "$" + price;
            else
                priceText.text = "WORTHLESS";
        }

        public void SellTheJunk()
        {
            // A quantity of 0 does nothing. A positive quantity with a price of 0 ("WORTHLESS") is
            // still passed to SellItem, but no cash is earned.
            if (item != null && item.Quantity > 0)
            {
                if (price > 0)
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("buyMerch", app.app.highOS.m_PC.transform);
                    Singleton<Main>.Instance.EarnCash(price);
                }
                app.SellItem(item);
            }
        }
    }
}
