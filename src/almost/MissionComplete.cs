/*
 * Plays the mission-complete screen. Show resets the visuals, rebuilds the reward slots from the
 * mission, enables the panel and tweens Timescale to zero, while a chain of tweens reveals the
 * image, then the canvas groups, then the rewards. Hide tweens Timescale back to 1 and fades
 * Progress out before disabling the panel and releasing the monitor's active screen. Every tween
 * uses SetUpdate(true), so DOTween runs it on unscaled time, independent of the time scale.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MissionComplete : CompleteScreen
    {
        public Transform missionImage;
        //local reference to the text objects
        public Text missionTitle;
        //local reference to the canvasGroups
        public CanvasGroup[] cgs;
        public CanvasGroup rewardCG;
        public Transform prefabParent;
        public GameObject prefab;
        public List<MissionRewardHolder> rewards=new List<MissionRewardHolder>();

        //ShowUI - all we need is the mission we want to display
        public void Show(CompleteMonitor monitor,Mission mission)
        {
            InProgress = true;
            this.monitor = monitor;
            // Claims the monitor's active slot; Hide gives it back only if no other screen has
            // claimed it since.
            monitor.ActiveScreen = this;

            Progress = 0;

            missionImage.localScale=Vector3.zero;
            missionTitle.text = mission.missionTitle.ToUpper();

            //set alpha of all canvas groups to zero
            foreach (CanvasGroup t in cgs)
            {
                t.alpha = 0f;
            }

            rewardCG.alpha = 0;

            // The old slots are cleared whenever there are any, so a mission with no rewards
            // shows none.
            if (mission.rewards.Count > 0 || rewards.Count > 0)
            {
                // Slots from the previous showing are destroyed and the list is replaced, so
                // repeated showings never stack reward slots.
                foreach (MissionRewardHolder t in rewards)
                {
                    Destroy(t.gameObject);
                }


                rewards = new List<MissionRewardHolder>();

                for(int i = 0; i < mission.rewards.Count; i++)
                {
                    var holder = Instantiate(prefab,prefabParent).GetComponent<MissionRewardHolder>();
                    holder.OnInit(null,mission.rewards[i]);
                    // Each slot starts hidden, and the reward fade-in reveals it later.
                    holder.FadeOut();
                    rewards.Add(holder);
                }
            }

            //enable ui
            gameObject.SetActive(true);

            // This runs alongside the Progress tween, so time keeps slowing for 0.5 s after
            // Progress reaches 1.
            DOTween.To(() => Timescale, x => Timescale = x, 0f, 1.5f).SetUpdate(true);

            //we want to animate the mission image
            DOTween.To(() => Progress, x => Progress = x, 1, 1)
            .OnComplete(() =>
            {

                missionImage.DOScale(1, 1).SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    for (int i = 0; i < cgs.Length; i++)
                    {
                        // Group fades are staggered by 0.3 s each, e.g. three groups start at 0,
                        // 0.3 and 0.6 s, each taking 0.5 s.
                        cgs[i].DOFade(1, 0.5f).SetDelay(i * 0.3f).SetEase(Ease.OutCirc).SetUpdate(true);
                    }

                    if (rewards.Count > 0)
                    {
                        rewardCG.DOFade(1, 1).OnComplete(() =>
                        {
                            for (var i = 0; i < rewards.Count; i++)
                            {
                                // Rewards use the same 0.3 s stagger; InProgress is cleared once
                                // the reward panel has faded in and these fades have started.
                                rewards[i].FadeIn(0.5f, i * 0.3f);
                            }

                            InProgress = false;
                        }).SetEase(Ease.OutCirc).SetUpdate(true);
                    }
                    else
                    {
                        InProgress = false;
                    }

                }).SetUpdate(true);

                // Cleared as soon as the Progress tween ends, while the image scale and the later
                // fades are still running.
                InProgress = false;

            })
            .SetUpdate(true);
        }

        public override void Hide()
        {
            InProgress = true;
            base.Hide();

            // The 0.25 s delay lets the fade-out begin before time speeds back up; the Progress
            // fade lasts 0.5 s, so the panel is disabled while Timescale is still rising.
            DOTween.To(() => Timescale, x => Timescale = x, 1.0f, 1.5f)
                    .SetDelay(0.25f)
                    .SetUpdate(true);


            DOTween.To(() => Progress, x => Progress = x, 0, 0.5f)
            .OnComplete(() =>
            {
                //disable UI
                gameObject.SetActive(false);

                // The guard keeps a screen that took over in the meantime from being cleared.
                if (monitor.ActiveScreen == this)
                {
                    monitor.ActiveScreen = null;
                }

                InProgress = false;
            })
            .SetUpdate(true);
        }
    }
}
