/*
 * Shows or hides a list of objects according to a named bool event, with optional inversion, while
 * the component is enabled.
 */
using System.Collections.Generic;
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class EnableObjectBoolEventListener : MonoBehaviour
    {
        public List<GameObject> gameObjects;
        public string eventName;
        public bool inverted;
        void OnEnable()
        {
            EventHandler.RegisterEvent<bool>(eventName, OnEvent);
        }
        void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>(eventName, OnEvent);
        }

        private void OnEvent(bool isPositive)
        {
            foreach (GameObject item in gameObjects)
            {
                // When inverted is true, an event carrying true deactivates every object and an
                // event carrying false activates them.
                item.SetActive(inverted?!isPositive: isPositive);
            }
        }
    }
}
