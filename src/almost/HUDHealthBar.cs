using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    /// <summary>
    /// One bar for both health and breath; values run 0 to 100 and map to a fill of 0 to 1.
    /// </summary>
    public class HUDHealthBar : HUDStatBar
    {
        public Image capacityFill;

        public Color healthColor, breathColor;

        private void OnEnable()
        {
            //register the breath and health events
            EventHandler.RegisterEvent<float>("OnHealthChanged", OnHealthChanged);
            EventHandler.RegisterEvent<float>("OnBreathChanged", OnBreathChanged);
        }

        private void OnDisable()
        {
            //unregister the breath and health events
            EventHandler.UnregisterEvent<float>("OnHealthChanged", OnHealthChanged);
            EventHandler.UnregisterEvent<float>("OnBreathChanged", OnBreathChanged);
        }

        //when the health updates, update the view
        private void OnHealthChanged(float health)
        {
            // Kill the running tween so a fast series of changes does not leave older tweens
            // overwriting the new target.
            capacityFill.DOKill();
            capacityFill.DOFillAmount(health * 0.01f, 1);
        }

        //when the breath updates, update the view
        private void OnBreathChanged(float health)
        {
            //change the color depending on breath or health
            capacityFill.color = health < 100 ? breathColor : healthColor;
            capacityFill.DOKill();
            capacityFill.DOFillAmount(health * 0.01f, 1);
        }
    }
}
