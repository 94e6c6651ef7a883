/*
 * Shows a short upper-case message by scaling the object up to 1, then back to 0 after hideDelay
 * seconds. A new message while one is visible replaces the text and restarts the timer without
 * replaying the grow animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MarketNotificationV3 : MonoBehaviour
    {
        public Text text;
        public float hideDelay;
        bool IsShowing { get; set; }

        public void Show(string message)
        {
            // Cancels the pending hide so each new message gets the full delay.
            CancelInvoke("Hide");
            text.text = message.ToUpper();
            if (!IsShowing)
            {
                IsShowing = true;
                transform.DOScale(1f, 0.35f);
            }
            Invoke("Hide", hideDelay);
        }

        void Hide()
        {
            if (IsShowing)
            {
                // IsShowing stays true until the shrink finishes.
                transform.DOScale(0f, 0.35f).OnComplete(() => { IsShowing = false; });
            }
        }

    }

}
