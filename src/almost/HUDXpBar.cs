/*
 * Shows XP text and a level number from two global events. Each XP change sets the label, signals
 * an increase and tweens the bar to the new percent over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;
using DG.Tweening;

namespace almost
{
    public class HUDXpBar : HUDStatBar {

        public Text level;
        public Image progressBar;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<string, float>("OnXPChanged", OnXPChanged);
            EventHandler.RegisterEvent<int>("OnLevelChanged", OnLevelChanged);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<string, float>("OnXPChanged", OnXPChanged);
            EventHandler.UnregisterEvent<int>("OnLevelChanged", OnLevelChanged);
        }

        private void OnXPChanged(string xpString, float percent)
        {
            OnValueChange(xpString);
            OnValueIncrease(true);
            // Stopping the running tween first keeps rapid XP events from fighting over the fill.
            progressBar.DOKill();
            progressBar.DOFillAmount(percent, 1);
        }

        private void OnLevelChanged(int level)
        {
            this.level.text = level.ToString();
        }
    }
}
