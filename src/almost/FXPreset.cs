/*
 * Maps an effect level onto one image-effect component of type T that sits on the parent
 * GameObject. UpdateFX turns the level into a percent through activeRange, enables the effect if
 * needed, and tweens the subclass's Percent property to that value with DOTween. When a tween
 * finishes at or below zero, the effect is switched off again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace almost
{
    public class FXPreset<T> : FXPresetBase where T : MonoBehaviour, new()
    {
        protected T effect;

        /// <summary>
        /// x is the level where the effect starts and y is the level that gives full strength.
        /// </summary>
        public Vector2 activeRange;
        public bool disableWhenOutOfMaxRange;
        protected float currentPercent;

        private void Awake()
        {
            // Reads from the parent, so the preset must sit on a child of the object that holds
            // the effect.
            effect = transform.parent.gameObject.GetComponent<T>();
        }
        public override void UpdateFX(float highLevel,float tweenTime)
        {
            float percent = 0;
            if (highLevel > activeRange.x)
            {
                if (disableWhenOutOfMaxRange == false || highLevel < activeRange.y)
                {
                    // Example: activeRange (20, 60) and level 40 gives (40 - 20) / (60 - 20) =
                    // 0.5. Without the max-range limit, levels above y give more than 1, so 80
                    // gives 1.5.
                    percent = (highLevel - activeRange.x) / (activeRange.y - activeRange.x);
                }
            }
            if (percent > 0)
            {
                if(effect.enabled == false)
                    effect.enabled = true;

                SetFXValue(percent,tweenTime);
            }
            else
            {
                // Tweens down only while the effect is on, so an effect that is already off is
                // left alone.
                if (effect.enabled)
                    SetFXValue(0f,tweenTime);
            }
        }

        public void SetFXValue(float percent,float tweenTime)
        {
            // Each call stops any earlier tween and starts a new one, which disables
            // the effect on completion if Percent is then at or below zero.
            DOTween.Kill(this);
            // Each tween step writes through the Percent setter, which subclasses override to push
            // the value into the effect's fields.
            DOTween.To(() => Percent, x => Percent = x, percent, tweenTime).SetTarget(this).OnComplete(DisableFX);

        }

        void DisableFX()
        {
            if (Percent <= 0)
            {
                effect.enabled = false;
            }
        }

        public void EnableFX()
        {
            effect.enabled = true;
        }

        public void DisableFXX()
        {
            effect.enabled = false;
        }
    }

}
