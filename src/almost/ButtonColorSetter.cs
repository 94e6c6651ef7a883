/*
 * Colors a button from the shared UI color scheme. Positive and Negative pick matching sets of
 * background colors for the button's states, plus a color for its text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ButtonColorSetter : ColorSetter
    {
        public enum Type { Positive, Negative }

        public Type type;
        public Button button;
        public Text text;

        /// <summary>
        /// Applies the colors as soon as the component wakes, as long as the color manager is
        /// enabled.
        /// </summary>
        void Awake()
        {
            ApplyColor();
        }

        /// <summary>
        /// Does nothing while coloring is disabled, or when no Button or Text is assigned and none
        /// sits on the same GameObject. In those cases the button keeps its current colors.
        /// </summary>
        public override void ApplyColor()
        {
            if (!ColorManager.Instance.isEnabled)
                return;
            if (button == null)
                button = GetComponent<Button>();

            if (button == null)
                return;

            if (text == null) 
                text = GetComponent<Text>();

            if (text == null)
                return;

            // ColorBlock is a struct, so the copy is edited and then assigned back on the last
            // line. Without that assignment the button would not change.
            var c = button.colors;
            if (type == Type.Positive)
            {
                c.normalColor = ColorManager.Instance.colorScheme.buttonBGRPositive;
                // The selected and highlighted states share one scheme color, and pressed has its
                // own.
                c.selectedColor = ColorManager.Instance.colorScheme.buttonBGRPositiveSelected;
                c.highlightedColor = ColorManager.Instance.colorScheme.buttonBGRPositiveSelected;
                c.pressedColor = ColorManager.Instance.colorScheme.buttonBGRPositivePressed;
                text.color = ColorManager.Instance.colorScheme.buttonTextPositive;
            }
            else
            {
                c.normalColor = ColorManager.Instance.colorScheme.buttonBGRNegative;
                c.selectedColor = ColorManager.Instance.colorScheme.buttonBGRNegativeSelected;
                c.highlightedColor = ColorManager.Instance.colorScheme.buttonBGRNegativeSelected;
                c.pressedColor = ColorManager.Instance.colorScheme.buttonBGRNegativePressed;
                text.color = ColorManager.Instance.colorScheme.buttonTextNegative;
            }
            button.colors = c;
        }
    }
}
