/*
 * Color asset with one color per quality index plus positive, neutral and negative colors, which
 * are white by default.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/ColorScheme")]
    public class ColorScheme : ScriptableObject
    {
        public Color[] quality;
        public Color positive=Color.white, neutral=Color.white, negative=Color.white;
    }
}
