/*
 * Scroll axis choice: vertical or horizontal.
 */
namespace UnityEngine.UI.Extensions
{
    public enum ScrollDirection
    {
        Vertical,
        Horizontal,
    }
}
