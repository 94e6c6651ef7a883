/*
 * Maps Percent linearly onto DirectionalBlur Strength, from range.x at 0 to range.y at 1.
 */
using Colorful;
using UnityEngine;

namespace almost
{
    public class FXPresetBlur : FXPreset<DirectionalBlur>
    {
        public Vector2 range;
        public override float Percent { get => currentPercent; set
            {
                currentPercent = value;
                effect.Strength = Mathf.Lerp(range.x, range.y, currentPercent);
            } }
    }


}
