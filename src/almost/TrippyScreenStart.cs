/*
 * Start-of-trip screen. Show fills two titles and two icons from the event, fires the animator's
 * Show trigger, raises Progress to 1 and tweens time scale to zero. Hide reverses both and, once
 * faded out, disables itself and calls the event's OnStart. InProgress blocks re-entry and input
 * until the 1.5 s time-scale tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class TrippyScreenStart : TrippyScreen
    {

        public Animator anim;

        public Text title1, title2;
        public Image image1, Image2;

        public override void Show(TrippyEvent trippyEvent, bool isSuccess)
        {
            if (InProgress) return;
            InProgress = true;

            // Both triggers are reset so that a trigger left pending from an earlier show or hide
            // does not fire.
            anim.ResetTrigger("Hide");
            anim.ResetTrigger("Show");

            base.Show(trippyEvent, isSuccess);

            // The event's title must have at least two entries.
            title1.text = trippyEvent.eventTitle[0];
            title2.text = trippyEvent.eventTitle[1];
            image1.sprite = trippyEvent.icon;
            Image2.sprite = trippyEvent.icon;

            //enable ui
            gameObject.SetActive(true);

            anim.SetTrigger("Show");

            DOTween.To(() => Progress, x => Progress = x, 1f, 0.5f).SetUpdate(true);

            DOTween.To(() => Timescale, x => Timescale = x, 0f, 1.5f).SetUpdate(true).OnComplete(() =>
            {
                InProgress = false;
            });
        }

        public override void Hide()
        {
            if (InProgress) return;
            InProgress = true;

            base.Hide();



            anim.SetTrigger("Hide");

            DOTween.To(() => Progress, x => Progress = x, 0f, 0.5f).SetUpdate(true)
                .OnComplete(() =>
                {
                    //disable UI
                    gameObject.SetActive(false);
                    // OnStart runs only after the 0.5 s fade-out, while time is still speeding
                    // back up.
                    trippyEvent.OnStart();
                }
            );

            DOTween.To(() => Timescale, x => Timescale = x, 1.0f, 1.5f)
           .SetUpdate(true)
           .OnComplete(() =>
           {
               InProgress = false;
           });
        }
    }
}
