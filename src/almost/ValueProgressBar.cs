/*
 * Bar for one Value. Setup binds it and sets icon sprite and bar color. UpdateValue stores value
 * and maximum only for a matching type, but always records showRemaining and redraws. RefreshViews
 * always starts a linear fill tween over freq seconds, and the text shows the value or, with
 * showRemaining, maximum minus value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class ValueProgressBar : ItemHolder<Value>
    {
        protected int maxValue = 100;
        public Image icon;
        public Image progressBar;
        public Text valueText;

        protected Value valueType;
        protected int newValue;
        protected bool showRemaining;

        protected int ShownValue
        {
            get
            {
                // With a value of 30 and a maximum of 100, remaining mode shows 70 while the bar
                // still fills to 0.3.
                if (showRemaining) return maxValue - newValue;
                return newValue;
            }
        }

        public void Setup(Value value)
        {
            item = value;
            valueType = item;

            icon.sprite = valueType.icon;
            progressBar.color = valueType.color;
        }
        public void UpdateValue(Value.Type valueType, int newValue, int maxValue, float updateFreq, bool showRemaining = false)
        {
            if (item.type == valueType)
            {
                this.newValue = newValue;
                this.maxValue = maxValue;
            }
            // Recorded even when the type does not match, so it changes the text of a bar whose
            // numbers stayed the same.
            this.showRemaining = showRemaining;
            RefreshViews(updateFreq);
        }
        public void RefreshViews(float freq)
        {
            base.RefreshViews();
            progressBar.DOKill();
            // The fill is always tweened, with freq as the duration.
            progressBar.DOFillAmount((float)newValue / maxValue, freq).SetEase(Ease.Linear);
            valueText.text = valueType.GetValueString(ShownValue);
        }
    }
}
