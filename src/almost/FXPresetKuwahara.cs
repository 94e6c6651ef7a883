/*
 * Maps Percent onto the two integer radii of AnisotropicKuwaharaEffect; the cast truncates, so
 * amount1 (0, 4) at 0.6 gives 2.4, which becomes GaussRadius 2.
 */
using KuwaharaFilter;
using UnityEngine;

namespace almost
{
    public class FXPresetKuwahara : FXPreset<AnisotropicKuwaharaEffect>
    {
        public Vector2 amount1;
        public Vector2 amount2;

        public override float Percent
        {
            get => currentPercent;
            set
            {
                currentPercent = value;
                effect.GaussRadius = (int)Mathf.Lerp(amount1.x, amount1.y, currentPercent);
                effect.KuwaharaRadius = (int)Mathf.Lerp(amount2.x, amount2.y, currentPercent);
            }
        }


    }


}
