/*
 * Renders one log entry as rich text with a colored username, then fades the row out fifteen
 * seconds after its logTime and removes the entry from its list adapter.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class TwitchLogHolder : ItemHolder<TwitchLog>
    {
        public Text text;
        public string defaultColor;
        public CanvasGroup cg;
        float fadeTime = 15;

        public override void RefreshViews()
        {
            base.RefreshViews();

            // The chat message's color is used when present; otherwise defaultColor is used.
            if(item.userData != null)
            {
                if(!string.IsNullOrEmpty(item.userData.ColorHex))
                {
                    text.text = "<color=" + item.userData.ColorHex + ">" + item.username + "</color> " + item.message;   
                }
                else
                {
                    text.text = "<color=" + defaultColor + ">" + item.username + "</color> " + item.message;
                }
            }
            else
            {
                text.text = "<color=" + defaultColor + ">" + item.username + "</color> " + item.message;
            }
            FadeOut();
        }

        void FadeOut()
        {
            // Killing the previous fade lets each refresh restart the timing from the current
            // time.
            cg.DOKill();
            // Example: logTime 100. At time 108 the row shows fully, waits 7 seconds, then fades
            // over one second and removes itself. At time 120 it is already past 15 seconds and is
            // hidden at once, with no removal.
            if(TM.Instance.Time - item.logTime > fadeTime)
            {
                cg.alpha = 0;
            }
            else
            {
                cg.alpha = 1;
                cg.DOFade(0, 1).SetDelay(fadeTime + item.logTime - TM.Instance.Time).OnComplete(RemoveItem);
            }
        }

        void RemoveItem()
        {
            listAdapter.RemoveItem(item);
        }
    }
}
