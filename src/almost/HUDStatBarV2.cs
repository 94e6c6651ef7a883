/*
 * Shows an integer stat from the global event named by eventName, which carries the previous and
 * current values. The label shows the current value, and OnValueIncrease gets whether it rose, so
 * equal values count as not rising.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class HUDStatBarV2 : HUDStatBar {
        public string eventName;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<int, int>(eventName, OnStatChangedEvent);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<int, int>(eventName, OnStatChangedEvent);
        }

        private void OnStatChangedEvent(int prev, int cur)
        {
            OnValueChange(cur.ToString());
            OnValueIncrease(prev < cur);
        }
    }
}
