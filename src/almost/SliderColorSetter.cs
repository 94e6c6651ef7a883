/*
 * Colors a Slider and its background Image from the scheme's slider colors. Style1 is the only
 * style.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SliderColorSetter : ColorSetter
    {
        public enum Type { Style1 }

        public Type type;
        public Slider slider;
        public Image bgr;

        void Awake()
        {
            ApplyColor();
        }

        /// <summary>
        /// Returns without changes while coloring is disabled, or when the Slider or the background
        /// Image is neither assigned nor found on the same GameObject.
        /// </summary>
        public override void ApplyColor()
        {
            if (!ColorManager.Instance.isEnabled)
                return;
            if (slider == null)
                slider = GetComponent<Slider>();

            if (slider == null)
                return;

            if (bgr == null) 
                bgr = GetComponent<Image>();

            if (bgr == null)
                return;

            // The ColorBlock is copied, edited and written back. Normal, selected and highlighted
            // share one color, pressed has its own, and the background gets sliderBGR.
            var c = slider.colors;
            if (type == Type.Style1)
            {
                c.normalColor = ColorManager.Instance.colorScheme.slider;
                c.selectedColor = ColorManager.Instance.colorScheme.slider;
                c.highlightedColor = ColorManager.Instance.colorScheme.slider;
                c.pressedColor = ColorManager.Instance.colorScheme.sliderPressed;
                bgr.color = ColorManager.Instance.colorScheme.sliderBGR;
            }
            slider.colors = c;
        }
    }
}
