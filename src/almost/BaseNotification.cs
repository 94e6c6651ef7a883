/*
 * Draws one notification in one of two modes. With a positive total time it tweens a radial timer
 * and punches the seconds text; otherwise it shows a full ring with the icon. Both modes then
 * apply the tint and the upper-cased message.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class BaseNotification : ItemHolder<NotificationData>
    {
        public Image timerImage;
        public Image iconImage;
        public Text timerText;
        public Text messageText;

        public override void RefreshViews()
        {
            base.RefreshViews();
            if (item.timeTotal > 0)
            {
                // Fill is remaining over total. For example, 30 of 60 seconds tweens linearly to
                // 0.5 over one second, and the float casts keep integer division from rounding it
                // to 0.
                timerImage.DOFillAmount((float)item.timeRemaining / (float)item.timeTotal, 1).SetEase(Ease.Linear);
                timerText.text = item.timeRemaining.ToString();
                // Resetting the scale before the punch keeps a refresh that lands mid-punch from
                // starting at an enlarged size.
                timerText.transform.localScale = Vector3.one;
                timerText.transform.DOPunchScale(Vector3.one * 1.2f, 1, 1, 1f);
                iconImage.enabled = false;
            }
            else
            {
                timerImage.fillAmount = 1;
                timerText.text = "";
                iconImage.enabled = true;
                if(item.icon!=null)
                {
                    iconImage.sprite = item.icon;
                }
            }
            timerImage.color = item.color;
            messageText.text = item.message.ToUpper();
        }
    }
}
