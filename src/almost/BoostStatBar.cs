/*
 * Shows one boost stat as an icon, a tinted fill bar, and value and time labels. Setup must run
 * first to bind the bar to a Value and apply its sprite and colour. RefreshViews then ignores any
 * BoostData whose valueType is a different Value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class BoostStatBar : ItemHolder<Value>
    {
        public Image icon;
        public Image progressBar;
        public Text valueText;
        public Text timeText;

        public void Setup(Value value)
        {
            item = value;
            icon.sprite = item.icon;
            progressBar.color = item.color;
            valueText.color = item.color;
        }

        public void RefreshViews(BoostData boost, float freq = 0)
        {
            if (boost.valueType != item)
                return;
            base.RefreshViews();
            progressBar.DOKill();
            // The fill is boostAmount divided by the Value's maxValue, tweened linearly over freq
            // seconds. Killing earlier tweens first stops an older tween from overwriting it. For
            // example, 30 of 120 fills to 0.25.
            progressBar.DOFillAmount((float)boost.boostAmount / (float)item.maxValue, freq).SetEase(Ease.Linear);
            if (!boost.displayNameOnly)
            {
                valueText.text = item.GetValueString(boost.boostAmount);
                timeText.text = item.GetTimeString(boost.timeReamining);
            }
            else
            {
                valueText.text = "OUTBREAK";
                timeText.text = boost.valueType.ValueName.ToUpper();
            }
        }
    }
}
