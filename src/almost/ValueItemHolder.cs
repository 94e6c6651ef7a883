/*
 * Shows one item value as an icon, an optional coloured circle and formatted text. An "OnHover"
 * event on this object swaps the text to the value type's upper-case name while hovered and back
 * to the formatted value afterwards. The listener is only registered while the object is enabled.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ValueItemHolder : ItemHolder<ItemValue>
    {
        public Image image;
        public Image circle;
        public Text text;

        void OnEnable()
        {
            EventHandler.RegisterEvent<bool>(gameObject, "OnHover", OnHover);
        }

        void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>(gameObject, "OnHover", OnHover);
        }

        public override void RefreshViews()
        {
            base.RefreshViews();
            image.sprite = item.valueType.icon;
            if (circle)
                circle.color = item.valueType.color;
            text.text = item.valueType.GetValueString(item.value);
        }

        /// <summary>
        /// Both branches overwrite the text, so hover state is not stored between events.
        /// </summary>
        public void OnHover(bool isHover)
        {
            if (isHover)
            {
                text.text = item.valueType.ValueName.ToString().ToUpper();
                return;
            }
            text.text = item.valueType.GetValueString(item.value);
        }

    }

}
