/*
 * Shows one shop value as an icon, a name and a formatted amount. All three take their color and
 * formatting from the value's type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ShopValueHolder : ItemHolder<ShopValue>
    {
        public Image icon;
        public Text requirement, valueText;
        public Image progressImage;

        public override void RefreshViews()
        {
            base.RefreshViews();

            icon.sprite = item.valueType.icon;
            icon.color = item.valueType.color;
            requirement.text = item.valueType.ValueName.ToUpper();
            // The value type formats the number, so units and rounding depend on that type.
            valueText.text = item.valueType.GetValueString(item.value).ToUpper();
            valueText.color = item.valueType.color;
        }
    }
}
