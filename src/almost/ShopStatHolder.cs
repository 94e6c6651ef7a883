/*
 * Shows one shop statistic as a colored header and a progress bar. The value is treated as a
 * percentage, and the bar and number are updated on every refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class ShopStatHolder : ItemHolder<ShopStat>
    {
        public Image header;
        public Image progressBar;
        public Text title;
        public Text valueText;

        public override void RefreshViews()
        {
            base.RefreshViews();
            title.text = item.title;
            header.color = progressBar.color = item.color;

            if (Application.isPlaying)
            {
                progressBar.DOKill();
                // Killing running tweens first stops overlapping refreshes from fighting; a value
                // of 75 fills to 0.75 over one second.
                progressBar.DOFillAmount(item.value * 0.01f, 1);
            }
            else progressBar.fillAmount = item.value * 0.01f;
            // The cast truncates, so 42.9 shows as 42.
            valueText.text = ((int)item.value).ToString();
        }
    }
}
