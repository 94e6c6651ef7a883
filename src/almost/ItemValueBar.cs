/*
 * Shows one ItemValue in a list as an icon, an optional progress bar and formatted text. OnInit
 * copies the value and its type's maximum before the base init. RefreshViews reads the value type
 * from the item and tweens the bar to value over maximum in one second, while RefreshViewsInstant
 * sets the fill at once and only reassigns icon and bar color when the sprite differs. UpdateValue
 * replaces the stored numbers only for a matching type but redraws either way.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class ItemValueBar : ItemHolder<ItemValue>
    {
        public Image icon;
        public Image progressBar;
        public Text valueText;

        protected Value valueType;
        protected int value;
        protected int maxValue;
        public bool changeTextColor;

        public void UpdateValue(Value.Type valueType, int newValue, int maxValue)
        {
            // Compares against the type cached by the last RefreshViews or RefreshViewsInstant,
            // not the item directly.
            if (this.valueType.type == valueType)
            {
                this.value = newValue;
                this.maxValue = maxValue;
            }
            // Runs even when the type did not match, redrawing the bar with its current numbers.
            RefreshViews();
        }

        public override void OnInit(ListAdapter<ItemValue> listAdapter, ItemValue item)
        {
            if (item == null) return;
            value = item.value;
            maxValue = item.valueType.maxValue;

            // The text takes the value type's color only when changeTextColor is set.
            if (changeTextColor) { valueText.color = item.valueType.color; }

            base.OnInit(listAdapter, item);
        }

        public override void RefreshViews()
        {
            base.RefreshViews();
            valueType = item.valueType;

            icon.sprite = valueType.icon;
            // The progress bar is optional; without it only icon and text update.
            if (progressBar != null)
            {
                progressBar.color = valueType.color;
                progressBar.DOKill();
                // A value of 3 with a maximum of 4 tweens the fill to 0.75 over one second.
                progressBar.DOFillAmount((float)value / maxValue, 1);
            }
            valueText.text = valueType.GetValueString(value);
        }

        public void RefreshViewsInstant()
        {
            if (item != null)
                valueType = item.valueType;
            // Icon and bar color are only reassigned when the sprite has changed.
            if (valueType != null && valueType.icon != icon.sprite)
            {
                icon.sprite = valueType.icon;
                if (progressBar != null)
                    progressBar.color = valueType.color;
            }
            if (progressBar != null)
            {
                progressBar.fillAmount = (float)value / maxValue;
            }
            valueText.text = valueType.GetValueString(value);
        }
    }
}
