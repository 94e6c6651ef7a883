/*
 * Maps Percent onto the red, green and blue refraction of ChromaticAberration, each through its
 * own range so the channels can spread apart at different rates. Mathf.Lerp clamps Percent to 0 to
 * 1, so overshoot holds at the y values.
 */
using Colorful;
using UnityEngine;

namespace almost
{
    public class FXPresetChromatic : FXPreset<ChromaticAberration>
    {
         
        public Vector2 redRange;
        public Vector2 greenRange;
        public Vector2 blueRange;
        public override float Percent
        {
            get => currentPercent;
            set
            {
                currentPercent = value;
                effect.RedRefraction = Mathf.Lerp(redRange.x, redRange.y, currentPercent);
                effect.GreenRefraction = Mathf.Lerp(greenRange.x, greenRange.y, currentPercent);
                effect.BlueRefraction = Mathf.Lerp(blueRange.x, blueRange.y, currentPercent);
            }
        }


    }


}
