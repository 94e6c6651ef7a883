/*
 * Maps Percent linearly onto DrunkVision Amount, from amount.x to amount.y; Lerp holds any value
 * above 1 at amount.y.
 */
using Nephasto.VisionFXAsset;
using UnityEngine;

namespace almost
{
    public class FXPresetDrunk : FXPreset<DrunkVision>
    {
        public Vector2 amount;
        public override float Percent
        {
            get => currentPercent;
            set
            {
                currentPercent = value;
                effect.Amount = Mathf.Lerp(amount.x, amount.y, currentPercent);
                
            }
        }
    }


}
