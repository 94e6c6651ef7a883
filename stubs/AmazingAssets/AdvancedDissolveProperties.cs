// Stand-in for Advanced Dissolve's material property helpers: the cutout value is written to the material as a float property.
using UnityEngine;

namespace AmazingAssets.AdvancedDissolve
{
    public static class AdvancedDissolveProperties
    {
        public static class Cutout
        {
            public static class Standard
            {
                public enum Property { Clip, Invert, BaseInvert }

                public static void UpdateLocalProperty(Material material, Property property, float value)
                {
                    if (material != null) material.SetFloat("_AdvancedDissolveCutoutStandard" + property, value);
                }
            }
        }
    }
}
