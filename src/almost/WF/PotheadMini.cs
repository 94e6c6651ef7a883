/*
 * Drives the pothead character's visuals from dispatched game messages. Progress values are passed
 * to every PotheadPart under the pothead, and grow, ready and full messages switch the animation.
 * Harvest spawns two particles. A tap plays a sound, broadcasts "onTapPothead" and, unless the
 * pothead is full, plays the tap animation before returning to the grow animation. Start collects
 * the parts and scales the pothead to the screen's aspect ratio.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Sirenix.Serialization;
using com.ootii.Messages;

namespace almost.WF
{
    public class PotheadMini : MonoBehaviour
    {
        public GameObject pothead;
        public float Progress { get; set; }
        public AnimateSprite animate;

        public Vector2 scaleRange;
        public AnimationAsset fullAnim;
        public AnimationAsset growAnim, readyAnim, tapAnim;

        /// <summary>
        /// Set only by "onFull". It stops taps from interrupting the full animation.
        /// </summary>
        bool isFull;
        /// <summary>
        /// Filled in Start, so a progress message that arrives before Start updates no parts.
        /// </summary>
        List<PotheadPart> parts = new List<PotheadPart>();

        private void OnEnable()
        {
            MessageDispatcher.AddListener("onProgressChanged", UpdateProgress);
            MessageDispatcher.AddListener("onGrow", OnGrow);
            MessageDispatcher.AddListener("onFull", OnFull);
            MessageDispatcher.AddListener("onReady", OnReady);
            MessageDispatcher.AddListener("onHarvest", OnHarvest);
        }

        private void OnHarvest(IMessage rMessage)
        {
            // The weed-gone particle spawns 3.4 units above the pothead, and the harvest particle
            // spawns at its position.
            Vector3 pos = pothead.transform.position + Vector3.up * (3.4f);
            MessageDispatcher.SendMessage(pos, "spawnParticle", "WeedGoneParticle", 0f);
            MessageDispatcher.SendMessage(pothead.transform.position, "spawnParticle", "HarvestParticle", 0f);
        }

        void OnGrow(IMessage rMessage)
        {
            animate.PlayAnimation(growAnim, 0f);
        }
        void OnReady(IMessage rMessage)
        {
            animate.PlayAnimation(readyAnim, 0f);
        }
        void OnFull(IMessage rMessage)
        {
            // The "onFull" data must be a boxed bool, or this cast throws.
            isFull = (bool)rMessage.Data;
            if(isFull) animate.PlayAnimation(fullAnim);
            else animate.PlayAnimation(growAnim, 0f);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onProgressChanged", UpdateProgress);
            MessageDispatcher.RemoveListener("onGrow", OnGrow);
            MessageDispatcher.RemoveListener("onFull", OnFull);
            MessageDispatcher.RemoveListener("onReady", OnReady);
            MessageDispatcher.RemoveListener("onHarvest", OnHarvest);
        }

        void Start()
        {
            GetParts();
            SetGlobalScale();
        }

        void GetParts()
        {
            parts = pothead.GetComponentsInChildren<PotheadPart>().ToList();
        }

        /// <summary>
        /// Scale pothead based on dynamic ar. Get smaller for older phones
        /// </summary>
        void SetGlobalScale()
        {
            // Maps height/width ratios from 1.33 to 2.16 onto 0–1. For 16:9 portrait, 1.778 − 1.33
            // = 0.448, and 0.448 / 0.83 ≈ 0.54. Ratios of 4:3 or wider clamp to 0, giving
            // scaleRange.x, and ratios of 2.16 or taller clamp to 1, giving scaleRange.y.
            float ar = Mathf.Clamp((float)Screen.height / (float)Screen.width - 1.33f, 0f, 1f) / (0.83000004f);
            print(ar);
            float scale = Mathf.Lerp(scaleRange.x, scaleRange.y, ar);
            pothead.transform.localScale = Vector3.one * scale;
        }

        public void UpdateProgress(IMessage message)
        {
            // The data must be a boxed float; an int payload fails this cast.
            Progress = (float)message.Data;
            for (int i = 0; i < parts.Count; i++)
            {
                parts[i].UpdateProgress(Progress);
            }
        }

        public void OnTap()
        {
            Singleton<AudioManager>.Instance.PlaySound("tap");
            MessageDispatcher.SendMessage(this, "onTapPothead", 0, 0f);
            
            // When not full, the tap animation's completion callback goes back to the grow
            // animation. When full, the tap only plays the sound and sends the message.
            if(!isFull)
            animate.PlayAnimation(tapAnim, delegate {
                animate.PlayAnimation(growAnim);
            });
        }
    }
}
