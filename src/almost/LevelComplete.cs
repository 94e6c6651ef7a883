/*
 * Level-up screen. Show binds the screen to the monitor, tweens game time to a stop, lists up to
 * ten unlocks for the level, and plays a chained intro (slide up, cup pop, smoke and unlock fade)
 * before clearing InProgress so input can close it. Hide restores the time scale, slides the panel
 * away and releases the monitor's ActiveScreen.
 */
namespace almost
{
    using System.Collections.Generic;

    using DG.Tweening;

    using UnityEngine;
    using UnityEngine.UI;

    public class LevelComplete : CompleteScreen
    {
        public Transform   levelCup;
        public Text        levelText;
        
        public Transform unlockParent;
        public Transform prefabParent;
        public GameObject prefab;
        public CanvasGroup smokeCG;
        public CanvasGroup unlockCG;

        public List<LevelUnlockItem> levelUnlocks = new List<LevelUnlockItem>();

        public void Show(CompleteMonitor monitor, int level)
        {
            // InProgress stays true until the unlock fade finishes, so the monitor ignores close
            // input during the intro.
            InProgress = true;

            this.monitor        = monitor;
            monitor.ActiveScreen = this;

            // The screen starts 1100 units lower and slides up to anchored y 0.
            transform.localPosition -= Vector3.up * 1100;
            // SetUpdate(true) runs these tweens on unscaled time, so they keep going while
            // Timescale falls to 0 over 1.5 s.
            DOTween.To(() => Progress, x => Progress = x, 1f, 0.5f).SetUpdate(true);
            DOTween.To(() => Timescale, x => Timescale = x, 0f, 1.5f).SetUpdate(true);
            unlockCG.alpha   = 0;
            smokeCG.alpha    = 0;
            levelCup.localScale = Vector3.zero;
            levelText.text      = level.ToString();

            var reward = Singleton<DB>.Instance.GetUnlockedItemsForLevel(level);

            if (reward.Count < 1)
            {
                unlockParent.gameObject.SetActive(false);
            }
            else
            {
                unlockParent.gameObject.SetActive(true);

                // Unlock items left from an earlier level are destroyed before the list is
                // rebuilt.
                foreach (var item in levelUnlocks)
                {
                    Destroy(item.gameObject);
                }

                levelUnlocks = new List<LevelUnlockItem>();
                foreach (var item in reward)
                {
                    // At most 10 items are created; a reward without a preview is skipped and does
                    // not count toward the limit.
                    if (levelUnlocks.Count < 10)
                    {
                        if (item.preview == null) continue;
                        LevelUnlockItem lui = Instantiate(prefab, prefabParent).GetComponent<LevelUnlockItem>();
                        lui.Init(item.preview, item.ItemName);
                        levelUnlocks.Add(lui);
                    }
                }
            }

            base.gameObject.SetActive(true);

            GetComponent<RectTransform>().DOAnchorPosY(0, 1).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(() =>
            {
                levelCup.DOScale(1, 1).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
                {
                    smokeCG.DOFade(1, 1.2f).SetEase(Ease.InExpo).SetUpdate(true);
                    unlockCG.DOFade(1, 1).SetDelay(0.8f).SetEase(Ease.InExpo).SetUpdate(true).OnComplete(() =>
                    {
                        InProgress = false;
                        for (int i = 0; i < levelUnlocks.Count; i++)
                        {
                            // Items fade in 0.3 s apart: item 0 starts at once, item 3 after 0.9
                            // s.
                            levelUnlocks[i].FadeIn(0.5f, 0.3f * i);
                        }
                    });
                });
            });
        }

        public override void Hide()
        {
            base.Hide();

            InProgress = true;
            ASS.AutoSave();
            // The time scale returns to 1 over 1.5 s, after a 0.25 s delay, on unscaled time.
            DOTween.To(() => Timescale, x => Timescale = x, 1f, 1.5f).SetUpdate(true).SetDelay(0.25f);
            GetComponent<RectTransform>().DOAnchorPosY(-1100, 0.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
                // ActiveScreen is cleared only if no other screen has taken over, which lets the
                // monitor's queue continue.
                if (monitor.ActiveScreen == this)
                {
                    monitor.ActiveScreen = null;
                }

                InProgress = false;
                // Resetting Progress sets the canvas alpha to 0 and puts blur and lightness at
                // their x values for the next show.
                Progress = 0;
            }).SetUpdate(true);
        }
    }
}
