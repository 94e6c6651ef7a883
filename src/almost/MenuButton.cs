/*
 * Toggle-driven menu entry: OnToggled colours the label to match the toggle state and fires
 * onClick only when the toggle turns on. SetLabel also hides the button by zeroing its alpha, and
 * Menu.Show fades it back in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace almost
{
    [System.Serializable]
    public class ClickEvent : UnityEvent{}

    public class MenuButton : MonoBehaviour
    {
        public Text label;
        public Color onColor;
        public Color offColor;
        public CanvasGroup cg;
        public ClickEvent onClick;

        public void OnToggled(bool isOn)
        {
            label.color = isOn ? onColor : offColor;
            if (isOn)
            {
                onClick?.Invoke();
            }
        }

        public void SetLabel(string text)
        {
            cg.alpha = 0.0f;
            label.text = text;
        }
    }
}
