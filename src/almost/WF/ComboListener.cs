/*
 * Turns combo messages into two inspector events: onStart fires when an active combo reaches a
 * count of 2, and onEnd fires whenever the combo is inactive. Both messages share one handler,
 * which reads the state from the sender, so that sender must be a ComboSystem.
 */
using UnityEngine;
using UnityEngine.Events;
using com.ootii.Messages;

namespace almost.WF
{
    public class ComboListener : MonoBehaviour
    {
        [System.Serializable]
        public class OnStartEvent : UnityEvent
        {

        }
        
        [System.Serializable]
        public class OnEndEvent : UnityEvent
        {

        }

        public OnStartEvent onStart;
        public OnEndEvent onEnd;

        private void OnEnable()
        {
            MessageDispatcher.AddListener("onComboIncrease", OnCombo);
            MessageDispatcher.AddListener("onComboEnd", OnCombo);
        }

        private void OnCombo(IMessage rMessage)
        {
            ComboSystem combo = rMessage.Sender as ComboSystem;

            // Only a count of exactly 2 triggers onStart, so later increases in the same combo do
            // not fire it again.
            if (combo.comboActive && combo.comboCount == 2)
            {
                if (onStart != null) onStart.Invoke();
            }
            else if (!combo.comboActive)
            {
                if (onEnd != null) onEnd.Invoke();
            }
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("onComboIncrease", OnCombo);
            MessageDispatcher.RemoveListener("onComboEnd", OnCombo);
        }
    }

}
