/*
 * Maps Percent onto the Distortion and Scale of LensDistortionBlur; FXManager uses this type for
 * its inhale smoke effect, tweened apart from the high level.
 */
using Colorful;
using UnityEngine;

namespace almost
{
    public class FXPresetDistortionBlur : FXPreset<LensDistortionBlur>
    {
        public Vector2 dist;
        public Vector2 zoom;

        public override float Percent
        {
            get => currentPercent;
            set
            {
                currentPercent = value;
                effect.Distortion = Mathf.Lerp(dist.x, dist.y, currentPercent);
                effect.Scale = Mathf.Lerp(zoom.x, zoom.y, currentPercent);
            }
        }


    }


}
