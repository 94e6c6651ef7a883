/*
 * Colors a Text with the scheme's title, description, hint or default text color, picked by Type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class TextColorSetter : ColorSetter
    {
        public enum Type { Title, Description, Hint, Other }

        public Type type;
        public Text text;

        /// <summary>
        /// Skips coloring when the manager is disabled, or when no Text is assigned and none sits
        /// on the same GameObject.
        /// </summary>
        public override void ApplyColor()
        {
            if (!ColorManager.Instance.isEnabled)
                return;
            if (text == null)
                text = GetComponent<Text>();

            if (text == null)
                return;

            text.color = GetColor();
        }

        /// <summary>
        /// The default branch covers Other and any value not listed.
        /// </summary>
        Color GetColor()
        {
            switch(type)
            {
                case Type.Title: return ColorManager.Instance.colorScheme.textTitle;
                case Type.Description: return ColorManager.Instance.colorScheme.textDescription;
                case Type.Hint: return ColorManager.Instance.colorScheme.textHint;
                default: return ColorManager.Instance.colorScheme.textDefault;
            }
        }
    }
}
