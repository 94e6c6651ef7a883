/*
 * Keeps a slider in sync with a PlayerPrefs float stored under "Setting_" plus its name,
 * defaulting to 0.5, and broadcasts each change on a message named after the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;

namespace almost.WF
{
    public class OptionSlider : MonoBehaviour
    {
        public string sliderName;
        public Slider slider;
        private void OnEnable()
        {
            slider.value = PlayerPrefs.GetFloat("Setting_"+sliderName, .5f);
        }

        public void OnValueChanged(float value)
        {
            PlayerPrefs.SetFloat("Setting_" + sliderName, value);
            MessageDispatcher.SendMessage(this, "onSliderChanged_"+sliderName, value);
        }
    }    
}
