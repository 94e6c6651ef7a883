/*
 * List item for a StatValue. RefreshViews tints icon, text and bar with the stat's color, then
 * passes the item's value and maximum through UpdateValue with no tween. UpdateValue accepts
 * numbers only for the item's own stat type, and UpdateViews sets or tweens the fill to value over
 * maximum and formats the text through the stat.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class StatValueBar : ItemHolder<StatValue>
    {
        protected int maxValue = 100;
        public Image icon;
        public Image progressBar;
        public Text valueText;
        protected int newValue;
        protected int ShownValue
        {
            get
            {
                return newValue;
            }
        }
        public override void RefreshViews()
        {
            base.RefreshViews();
            this.icon.sprite = item.Stat.icon;
            icon.color = item.Stat.color;
            valueText.color = item.Stat.color;
            progressBar.color = item.Stat.color;
            // A maxValue of -1 falls back to the stat range's upper bound: with range.y 50 and
            // value 20, the bar fills to 0.4.
            UpdateValue(item.Stat.type, item.value, item.maxValue != -1 ? item.maxValue : (int)item.Stat.range.y, 0);
        }
        public void UpdateValue(Stat.Type statType, int newValue, int maxValue, float updateFreq)
        {
            if (item.Stat.type == statType)
            {
                this.newValue = newValue;
                this.maxValue = maxValue;
                UpdateViews(updateFreq);
            }
        }
        public void UpdateViews(float freq)
        {
            // Calls the base RefreshViews, not this class's override, which calls UpdateValue and
            // would loop back here.
            base.RefreshViews();
            progressBar.DOKill();
            // Zero or negative frequency sets the fill at once instead of tweening.
            if (freq > 0)
            {
                progressBar.DOFillAmount((float)newValue / maxValue, freq).SetEase(Ease.Linear);
            }
            else
            {
                progressBar.fillAmount = (float)newValue / maxValue;
            }

            valueText.text = item.Stat.GetValueString(ShownValue);
        }
    }

}
