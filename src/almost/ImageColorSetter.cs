/*
 * Colors an Image with one of the scheme's icon or background colors, picked by Type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ImageColorSetter : ColorSetter
    {
        public enum Type { Icon1, Icon2, BGR1, BGR2, BGR3, BGR4 }

        public Type type;
        public Image image;

        /// <summary>
        /// Skips coloring when the manager is disabled, or when no Image is assigned and none is on
        /// the same GameObject.
        /// </summary>
        public override void ApplyColor()
        {
            if (!ColorManager.Instance.isEnabled)
                return;
            if (image == null)
                image = GetComponent<Image>();

            if (image == null)
                return;

            image.color = GetColor();
        }

        /// <summary>
        /// Maps Type to a scheme color. The default branch covers BGR4 and any value not listed.
        /// </summary>
        Color GetColor()
        {
            switch(type)
            {
                case Type.Icon1: return ColorManager.Instance.colorScheme.icon1;
                case Type.Icon2: return ColorManager.Instance.colorScheme.icon2;
                case Type.BGR1: return ColorManager.Instance.colorScheme.bgr1;
                case Type.BGR2: return ColorManager.Instance.colorScheme.bgr2;
                case Type.BGR3: return ColorManager.Instance.colorScheme.bgr3;
                default: return ColorManager.Instance.colorScheme.bgr4;
            }
        }
    }
}
