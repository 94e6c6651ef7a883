/*
 * Color asset for the interface that groups colors for menus, two tab styles, positive and
 * negative buttons, sliders, text roles, inventory item states and generic backgrounds and icons,
 * all of which start white.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "UIColorScheme")]
    public class UIColorScheme : ScriptableObject
    {
        public Color menuBGRActive=Color.white, menuBGRInactive= Color.white;
        public Color menuTextActive= Color.white, menuTextInactive= Color.white;

        /// <summary>
        /// The two tab sets run in parallel, each with background and icon colors for the active
        /// and inactive states.
        /// </summary>
        public Color tabBGRActive = Color.white, tabBGRInactive = Color.white, tabIconActive = Color.white, tabIconInactive = Color.white;
        public Color tab2BGRActive = Color.white, tab2BGRInactive = Color.white, tab2IconActive = Color.white, tab2IconInactive = Color.white;
        /// <summary>
        /// Each button kind has a background color for its normal, selected and pressed states.
        /// </summary>
        public Color buttonBGRPositive = Color.white, buttonBGRPositiveSelected = Color.white, buttonBGRPositivePressed = Color.white;
        public Color buttonBGRNegative = Color.white, buttonBGRNegativeSelected = Color.white, buttonBGRNegativePressed = Color.white;
        public Color buttonTextPositive=Color.white, buttonTextNegative=Color.white;
        public Color slider=Color.white, sliderPressed = Color.white, sliderBGR = Color.white;
        public Color textTitle = Color.white, textDescription = Color.white, textHint = Color.white, textDefault = Color.white;
        /// <summary>
        /// Inventory items have separate colors for the active, inactive and locked states.
        /// </summary>
        public Color inventoryItemActive=Color.white, inventoryItemInactive=Color.white, inventoryItemLocked=Color.white;
        public Color bgr1 = Color.white, bgr2 = Color.white,bgr3 = Color.white,bgr4 = Color.white;
        public Color icon1 = Color.white, icon2 = Color.white;
    }
}
