/*
 * Base for the screens CompleteMonitor shows. It keeps the monitor and an InProgress flag, plus a
 * Progress value that drives the blur material and the canvas alpha together. Its Timescale
 * wrapper lets the global time scale be tweened.
 */
namespace almost
{
    using DG.Tweening;
    using UnityEngine;

    public class CompleteScreen : MonoBehaviour
    {
        public Material   blurMat;
        public CanvasGroup cg;

        protected CompleteMonitor monitor;

        public bool InProgress { get; set; }

        public Vector2    blurRange;
        public Vector2    lightnessRange;

        public float Blur
        {
            get { return blurMat.GetFloat("_BlurSize"); }
            set { blurMat.SetFloat("_BlurSize", value); }
        }
        
        public float Lightness
        {
            get { return blurMat.GetFloat("_Lightness"); }
            set { blurMat.SetFloat("_Lightness", value); }
        }

        private float progress;
        public float Progress
        {
            get { return progress; }
            set
            {
                progress   = value;
                Blur       = Mathf.Lerp(blurRange.x, blurRange.y, value);
                Lightness  = Mathf.Lerp(lightnessRange.x, lightnessRange.y, value);
                // Alpha follows progress directly, so Progress 0 means invisible.
                cg.alpha   = progress;
            }
        }

        public float Timescale
        {
            get => Time.timeScale;
            set => Time.timeScale = value;
        }

        /// <summary>
        /// Subclasses override Hide; the base does nothing.
        /// </summary>
        public virtual void Hide(){}
    }
}
