/*
 * One row of the settings list, showing a Setting either as a slider or as text with step buttons.
 * It keeps the edited Value separate from the setting's stored Index. ApplySetting writes Value
 * back to Index and then raises "OnSettingChanged". Settings marked applyInstantly apply on every
 * change; the others wait for SettingsWindow.OnSave.
 */
using UnityEngine;
using UnityEngine.UI;

using Opsive.Shared.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class SettingsHolder : ItemHolder<Setting>
    {
        public Text label;
        public Slider slider;
        public Text valueText;

        Setting setting;

        public int Value
        {
            get;
            set;
        }
        public override void RefreshViews()
        {
            base.RefreshViews();

            setting = item;
            Value = setting.Index;
            label.text = setting.description.ToUpper();

            // A slider is used only for numeric settings whose range spans more than 10, such as 0
            // to 100; a 0 to 5 range uses text with buttons.
            if (setting.useValue && setting.valueRange.y - setting.valueRange.x > 10)
            {
                valueText.gameObject.SetActive(false);

                slider.minValue = setting.valueRange.x;
                slider.maxValue = setting.valueRange.y;
                slider.SetValueWithoutNotify(setting.Value);
                slider.gameObject.SetActive(true);
                UnityEngine.Debug.Log(setting.name + " " + setting.Value.ToString());
            }
            else
            {
                valueText.gameObject.SetActive(true);
                slider.gameObject.SetActive(false);
            }

            UpdateUI();
        }

        public void OnClickButton(int value)
        {

            if (setting.useValue)
            {
                // Numeric steps are clamped to the range; with a range of 0 to 10, a value of 10
                // plus 1 stays 10.
                Value = (int)Mathf.Clamp(Value + value, setting.valueRange.x, setting.valueRange.y);
            }
            else
            {
                // Choice lists wrap around: with three values, index 2 plus 1 goes to 0, and 0
                // minus 1 goes to 2.
                int index = Value + value;
                if (index < 0)
                    index = setting.values.Length - 1;
                else if (index >= setting.values.Length)
                    index = 0;

                Value = index;
            }

            UpdateUI();

            if (item.applyInstantly)
                ApplySetting();
        }

        public void OnSliderValueChanged(float value)
        {
            // Ignores slider changes while no setting has been bound by RefreshViews.
            if (setting == null)
                return;
            Value = (int) value;

            if (item.applyInstantly)
                ApplySetting();
        }

        void UpdateUI()
        {
            if (valueText.gameObject.activeInHierarchy)
            {
                valueText.text = setting.TextValue(Value).ToUpper();
            }
            if(slider.gameObject.activeInHierarchy)
            {
                slider.SetValueWithoutNotify(Value);
            }
        }

        void SendSettingChangedEvent() 
        {
            
            EventHandler.ExecuteEvent<Setting>("OnSettingChanged", setting);
        }

        public void ApplySetting()
        {
            // Skips unchanged values, so no event is raised for them.
            if (Value == setting.Index)
                return;
            setting.Index = Value;
            SendSettingChangedEvent();
        }
    }
}
