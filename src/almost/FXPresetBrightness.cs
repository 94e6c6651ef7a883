/*
 * Maps Percent linearly onto the Brightness and Contrast of BrightnessContrastGamma, each running
 * from its range's x to its y; for example, brightnessRange (0, 20) at 0.5 gives 10.
 */
using Colorful;
using UnityEngine;

namespace almost
{
    public class FXPresetBrightness : FXPreset<BrightnessContrastGamma>
    {

        public Vector2 brightnessRange;
        public Vector2 contrastRange;
        public override float Percent
        {
            get => currentPercent;
            set
            {
                currentPercent = value;
                effect.Brightness = Mathf.Lerp(brightnessRange.x, brightnessRange.y, currentPercent);
                effect.Contrast = Mathf.Lerp(contrastRange.x, contrastRange.y, currentPercent);
            }
        }

    }


}
