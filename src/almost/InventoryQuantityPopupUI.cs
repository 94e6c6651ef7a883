/*
 * Asks how many of an item to act on, with a slider and a text field kept in sync, then passes the
 * item and amount to the callback given to Show. The updateSlider and updateText flags stop each
 * control's change handler from echoing back: a handler clears the other's flag before writing to
 * that control. That other handler then swallows one event and re-arms its flag. Typed values are
 * clamped between 0 and the item's quantity.
 */
using System;
using Opsive.Shared.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class InventoryQuantityPopupUI : MonoBehaviour
    {
        public Text title;
        public InputField quantityInput;
        public Slider quantitySlider;
        public InventoryItemActionButton positiveButton;
        public InventoryItemActionButton cancelButton;
        public Action<InventoryItem, int> callback;
        private InventoryItem inventoryItem;
        private int quantity;
        private bool updateSlider;
        private bool updateText;

        public void Show(InventoryItem inventoryItem, string title, string positive, Action<InventoryItem, int> positiveAction)
        {
            this.callback = positiveAction;
            this.inventoryItem = inventoryItem;
            this.title.text = title;
            // The amount starts at the item's full quantity, with the slider range capped at that
            // value.
            quantity = inventoryItem.Quantity;
            this.quantityInput.text = quantity.ToString();
            quantitySlider.maxValue = quantity;
            quantitySlider.value = quantity;
            positiveButton.Setup(positive, Submit);
            cancelButton.Setup("CANCEL", Hide);
            gameObject.SetActive(true);
            updateSlider = true;
            updateText = true;
        }

        public void OnSliderValueChanged(float value)
        {
            if (!updateSlider)
            {
                updateSlider = true;
                return;
            }
            updateText = false;
            quantity = (int)value;
            quantityInput.text = quantity.ToString();
        }

        public void OnTextValueChanged(string value)
        {
            if (!updateText)
            {
                updateText = true;
                return;
            }
            updateSlider = false;
            quantity = (int)ConvertText(value);
            quantitySlider.value = quantity;
        }

        /// <summary>
        /// Text that fails to parse counts as 0. If the item holds 4 and the user types 9, the
        /// value is clamped to 4, the field is rewritten to "4", and updateText is cleared so that
        /// rewrite's change event is swallowed.
        /// </summary>
        public float ConvertText(string value)
        {
            int parsedValue;
            int.TryParse(value, out parsedValue);
            float newValue = Mathf.Clamp(parsedValue, 0, (float)this.inventoryItem.Quantity);
            if ((int)newValue != parsedValue)
            {
                updateText = false;
            }
            this.quantityInput.text = newValue.ToString();
            return newValue;
        }

        private void Submit()
        {
            // The amount sent is the last value written by either control.
            callback?.Invoke(inventoryItem, quantity);
            Hide();
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
