/*
 * Sets a canvas group's alpha to a fixed value whenever the named global event fires, and listens
 * only while the component is enabled.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class CanvasGroupEventListener : MonoBehaviour
    {
        public CanvasGroup cg;
        public float alpha;
        public string eventName;
        void OnEnable()
        {
            EventHandler.RegisterEvent(eventName, OnEvent);
        }
        void OnDisable()
        {
            // Unregisters by the current eventName, so the name must not change while the
            // component is enabled.
            EventHandler.UnregisterEvent(eventName, OnEvent);
        }

        private void OnEvent()
        {
            cg.alpha = alpha;
        }
    }
}
