/*
 * Singleton that holds the active UI color scheme, the enable flag every color setter checks
 * before changing anything, and a separate scheme that supplies quality colors by index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ColorManager : Singleton<ColorManager>
    {
        public UIColorScheme colorScheme;
        public bool isEnabled;

        public ColorScheme colors;

        /// <summary>
        /// The index is used directly, so it must lie within the range of colors.quality.
        /// </summary>
        public Color GetQualityColor(int index)
        {
            return colors.quality[index];
        }
    }
}
