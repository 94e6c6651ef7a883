/*
 * Shows the player's high level as fading text and a fill bar for the High value.
 * OnHighLevelChanged stores the new level, which OnPlayerGotHigh then needs in order to scale the
 * bar. Until a level has arrived, the bar tweens to empty. The listeners are active only while the
 * component is enabled.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class HUDHighBar : HUDStatBar
    {
        public Image highFill;

        /// <summary>
        /// Set only by OnStatChangedEvent; it stays null until the first level change, and while it
        /// is null OnGotHigh empties the bar.
        /// </summary>
        private HighLevel currentHigh;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<AttributeTracker, HighLevel>("OnHighLevelChanged", OnStatChangedEvent);
            EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<AttributeTracker, HighLevel>("OnHighLevelChanged", OnStatChangedEvent);
            EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        private void OnGotHigh(AttributeTracker tracker,BI item, float amount)
        {
            if (currentHigh != null)
            {
                // Killing the running tween first stops an earlier fill tween from fighting the
                // new one.
                highFill.DOKill();
                float per = (tracker.High - currentHigh.minHigh) /
                            (currentHigh.maxHigh - currentHigh.minHigh);
                // The fill tweened to is High over the level's maxHigh, e.g. High 30 and maxHigh
                // 60 give 0.5, reached over one second.
                per = tracker.High / currentHigh.maxHigh;
                highFill.DOFillAmount(per, 1);
            }
            else
            {
                highFill.DOFillAmount(0, 1);
            }
        }

        private void OnStatChangedEvent(AttributeTracker tracker,HighLevel high)
        {
            currentHigh = high;
            //fade out old
            text.DOFade(0, 0.5f).OnComplete(() =>
            {
                // The name is swapped only after the 0.5 s fade-out completes, so the change
                // happens while the text is invisible.
                OnValueChange(high.highName.ToUpper());
                //fade in new
                text.DOFade(1, 0.5f);
            });
        }
    }
}
