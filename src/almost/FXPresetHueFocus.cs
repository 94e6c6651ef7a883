/*
 * Maps Percent onto the Hue, Range and Amount of HueFocus, each lerped between the x and y of its
 * own Vector2; rangeRange holds the bounds for the effect's Range field.
 */
using Colorful;
using UnityEngine;

namespace almost
{
    public class FXPresetHueFocus : FXPreset<HueFocus>
    {
        public Vector2 hueRange;
        public Vector2 rangeRange; 
        public Vector2 amountRange;

        public override float Percent
        {
            get => currentPercent;
            set
            {
                currentPercent = value;
                effect.Hue = Mathf.Lerp(hueRange.x, hueRange.y, currentPercent);
                effect.Range = Mathf.Lerp(rangeRange.x, rangeRange.y, currentPercent);
                effect.Amount = Mathf.Lerp(amountRange.x, amountRange.y, currentPercent);
            }
        }


    }


}
