/*
 * Base class for full-screen tripping overlays. Progress drives the blur material's size and
 * lightness, and also the canvas alpha when updateCG is set, while Timescale wraps Time.timeScale.
 * Show stores the event and turns the player's Rewired input off; Hide turns it back on. On each
 * frame when no animation is running, a Cancel or Action press from Rewired player 0 plays a sound
 * and calls Hide.
 */
using Opsive.UltimateCharacterController.Integrations.Rewired;
using Rewired;
using UnityEngine;

namespace almost
{
    public class TrippyScreen : MonoBehaviour
    {
        public Material blurMat;
        public CanvasGroup cg;

        protected TrippyMonitor monitor;
        protected TrippyEvent trippyEvent;

        public Vector2 blurRange, lightnessRange;

        protected bool updateCG;
        private RewiredInput input;
        public bool InProgress { get; set; }

        public float Blur
        {
            get => blurMat.GetFloat("_BlurSize");
            set => blurMat.SetFloat("_BlurSize", value);
        }

        public float Lightness
        {
            get => blurMat.GetFloat("_Lightness");
            set => blurMat.SetFloat("_Lightness", value);
        }

        private float progress;
        public float Progress
        {
            get => progress;
            set
            {
                progress = value;
                // Progress 0 maps to each range's x and 1 maps to its y, e.g. a blurRange of (0,
                // 4) at 0.5 gives a blur of 2.
                Blur = Mathf.Lerp(blurRange.x, blurRange.y, value);
                Lightness = Mathf.Lerp(lightnessRange.x, lightnessRange.y, value);

                if (updateCG)
                {
                    cg.alpha = progress;
                }   
            }
        }

        public float Timescale
        {
            get => Time.timeScale;
            set => Time.timeScale = value;
        }

        public virtual void Show(TrippyEvent trippyEvent, bool isSuccess)
        {
            this.trippyEvent = trippyEvent;
            EnableInput(false);
        }

        public virtual void Hide()
        {
            EnableInput(true);
        }



        private void Update()
        {
            // While a tween sequence runs, button presses are ignored, so Hide cannot fire
            // mid-animation.
            if(InProgress) return;
            ProcessInput();
        }

        protected void EnableInput(bool isEnable)
        {
            if (input==null)
            {
                // The input component is looked up from the main player on first use and cached.
                input = Main.Instance.Player.GetComponent<RewiredInput>();
            }
            input.EnableInput(isEnable);
        }

        private Player m_Player;
        private void ProcessInput()
        {
            // Player 0 is fetched only once ReInput is ready, and that frame returns without
            // reading buttons.
            if (m_Player is null)
            {
                if(ReInput.isReady)m_Player = ReInput.players.GetPlayer(0);
                return;
            }

            if (m_Player.GetButtonDown("Cancel")||m_Player.GetButtonDown("Action"))
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("diamond");
                
                Hide();
            }
        }
    }
}
