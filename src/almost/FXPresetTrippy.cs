/*
 * Maps Percent linearly onto TrippyVision Amount; the trippy list in FXManagerHealth sends it
 * levels of 0 or 100.
 */
using Nephasto.VisionFXAsset;
using UnityEngine;

namespace almost
{
    public class FXPresetTrippy : FXPreset<TrippyVision>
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
