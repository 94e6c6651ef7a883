/*
 * Shows the indicators object only while a given setting's value is 1. The state is applied on
 * enable and again whenever a setting-changed event names this same setting.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class GrowIndicatorDisabler : MonoBehaviour
    {
        public GameObject indicators;

        public Setting setting;

        private void OnEnable()
        {
            indicators.SetActive(setting.Value == 1);

            EventHandler.RegisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }

        public void OnSettingChanged(Setting setting)
        {
            // The event is raised for any setting, so changes to other settings are ignored here.
            if (setting == this.setting)
            {
                indicators.SetActive(setting.Value == 1);
            }
        }
    }
}
