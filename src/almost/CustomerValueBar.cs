/*
 * Draws one customer stat as a tinted icon, fill bar and text. Setup stores the Stat and applies
 * its color to all three. UpdateValue accepts a new value only when the given stat type matches
 * the stored stat, then RefreshViews fills the bar to value over maximum, tweened over freq
 * seconds or set at once when freq is zero or less.
 */
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class CustomerValueBar : ItemHolder<Stat>
    {
        /// <summary>
        /// Default maximum, replaced by every accepted UpdateValue call.
        /// </summary>
        protected int maxValue = 100;
        public Stat stat;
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
        public override void Awake()
        {
            base.Awake();
        }
        public void Setup(Stat value)
        {
            // A null stat leaves the bar bound to its previous stat.
            if (value == null) return;
            item = value;

            icon.sprite = item.icon;
            icon.color = item.color;
            valueText.color = item.color;
            progressBar.color = item.color;
        }
        public void UpdateValue(Stat.Type statType, int newValue, int maxValue, float updateFreq = 0)
        {
            // Values for other stat types are ignored and nothing is redrawn.
            if (item.type == statType)
            {
                this.newValue = newValue;
                this.maxValue = maxValue;
                RefreshViews(updateFreq);
            }
        }
        public void RefreshViews(float freq)
        {
            base.RefreshViews();
            // Stops any running fill tween so a new target doesn't compete with an old one; 30 of
            // 100 ends at a fill of 0.3.
            progressBar.DOKill();
            if (freq > 0)
            {
                progressBar.DOFillAmount((float)newValue / maxValue, freq).SetEase(Ease.Linear);
            }
            else
            {
                progressBar.fillAmount = (float)newValue / maxValue;
            }

            // The number is formatted by the stat itself.
            valueText.text = item.GetValueString(ShownValue);
        }
    }
}
