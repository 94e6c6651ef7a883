/*
 * Labels a toggle tab and reports its index when the tab is switched on. OnToggled recolours the
 * label on every change but invokes the callback only when turned on, and it does nothing until
 * Setup provides a callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{ 
    public class TabButton : MonoBehaviour
    {
        public Text label;
        public Color onColor;
        public Color offColor;

        Action<int> onClick;
        int index;

        public void OnToggled(bool isOn)
        {
            label.color = isOn ? onColor : offColor;
            if (isOn)
                onClick?.Invoke(index);
        }

        public void Setup(int index, string label, Action<int> callback)
        {
            this.index = index;
            onClick = callback;
            this.label.text = label;

        }
    }
}
