/*
 * Common base that FXManager and FXManagerHealth drive; setting ignore drops a preset from
 * FXManager's list.
 */
using UnityEngine;

namespace almost
{
    public class FXPresetBase : MonoBehaviour
    {
        public bool ignore = false;
        public virtual void UpdateFX(float level, float tweenTime)
        {

        }

        public virtual float Percent { get; set; }
    }


}
