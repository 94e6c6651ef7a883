/*
 * Maps Percent onto the MasterHue and MasterSaturation of HueSaturationValue, each lerped through
 * its own range, so one level shifts hue and saturation together.
 */
using Colorful;
using UnityEngine;

namespace almost
{
    public class FXPresetHueSaturation : FXPreset<HueSaturationValue>
    {
        public Vector2 hueRange;
        public Vector2 saturationRange;

        public override float Percent
        {
            get => currentPercent;
            set
            {
                currentPercent = value;
                effect.MasterHue = Mathf.Lerp(hueRange.x, hueRange.y, currentPercent);
                effect.MasterSaturation = Mathf.Lerp(saturationRange.x, saturationRange.y, currentPercent);
            }
        }


    }


}
