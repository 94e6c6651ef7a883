/*
 * Sets every listed object active or inactive, as isEnable says, each time the named parameterless
 * event fires.
 */
using System.Collections.Generic;
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class EnableObjectEventListener : MonoBehaviour
    {
        public List<GameObject> gameObjects;
        public bool isEnable;
        public string eventName;
        void OnEnable()
        {
            EventHandler.RegisterEvent(eventName, OnEvent);
        }
        void OnDisable()
        {
            EventHandler.UnregisterEvent( eventName, OnEvent);
        }

        private void OnEvent()
        {
            // If this listener's own object is in the list and gets deactivated, OnDisable
            // unregisters it from further events.
            foreach (GameObject item in gameObjects)
            {
                item.SetActive(isEnable);
            }
        }
    }
}
