/*
 * Raises the event named in eventName with a single bool argument each time ExecuteEvent is
 * called.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class ExecuteBoolEvent : MonoBehaviour
    {
        
        public string eventName;

        public void ExecuteEvent(bool positive)
        {
            EventHandler.ExecuteEvent(eventName, positive);
        }
    }

}
