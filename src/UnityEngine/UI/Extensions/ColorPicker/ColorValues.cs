/*
 * Selects one color channel or HSV component: red, green, blue, alpha, hue, saturation or value.
 */
namespace UnityEngine.UI.Extensions.ColorPicker
{
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value
    }
}
