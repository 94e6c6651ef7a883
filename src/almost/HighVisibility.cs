/*
 * Fades a set of materials in and out as the player's high level crosses a threshold. OnEnable
 * subscribes to the OnPlayerGotHigh event and starts the materials hidden. Each event compares
 * tracker.High with highLevelRequired and tweens only when the shown or hidden state changes, so
 * repeated events on the same side do nothing. The Visibility property is the single write point,
 * and setting it copies the value into the alpha of every material.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class HighVisibility : MonoBehaviour
    {
        /// <summary>
        /// Tracks the target state rather than the current alpha, so a fade still in progress
        /// already counts as shown or hidden.
        /// </summary>
        bool isVisible = true;
        public Material[] materials;
        public float highLevelRequired = 25;
        public float visibleAlpha = .5f;
        
        public float Visibility
        {
            get { return _visibility; }
            set 
            {
                _visibility = value;
                // The Material objects themselves are changed, so every renderer that uses one of
                // these materials fades too.
                for (int i = 0; i < materials.Length; i++)
                {
                    Color c = materials[i].color;
                    c.a = _visibility;
                    materials[i].color = c;
                }
            }
        }

        private float _visibility;

        /// <summary>
        /// Alpha is forced to 0 on enable and isVisible is cleared, so the overlay starts hidden.
        /// The first high event above the threshold then tweens it in.
        /// </summary>
        private void OnEnable()
        {
            EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
            isVisible = false;
            Visibility = 0;
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        private void OnGotHigh(AttributeTracker tracker, BI strainType, float amount)
        {
            if (!Singleton<HighManager>.Instance.HighEventsEnabled)
            {
                // With high events disabled, the alpha snaps to 0 with no tween and isVisible is
                // left unchanged.
                if(isVisible) Visibility = 0;
                return;
            }
            
            // The comparison is strict: with the default threshold of 25, a High of exactly 25
            // keeps the overlay hidden.
            bool show = tracker.High > highLevelRequired;

            if (show && !isVisible)
            {
                Show(true);
                return;
            }

            if (!show && isVisible)
            {
                Show(false);
            }
        }

        void Show(bool isShow)
        {
            isVisible = isShow;
            DOTween.Kill(this);
            // Starts from the current alpha, so reversing mid-fade continues from wherever it is;
            // InExpo over 2 seconds keeps the change slow at first and fast at the end.
            DOTween.To(() => Visibility, x => Visibility = x, isShow? visibleAlpha : 0, 2).SetEase(Ease.InExpo);
        }
    }
}
