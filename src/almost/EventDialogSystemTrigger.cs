/*
 * Starts a dialogue trigger a set time after a named event fires. The listener is added on enable
 * and removed on disable, either globally or for a single game object. The handler schedules the
 * trigger's start after the delay.
 */
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine.Events;

namespace almost
{
    public class EventDialogSystemTrigger : MonoBehaviour
    {

        public GameObject targetGameObject;
        public PixelCrushers.DialogueSystem.DialogueSystemTrigger targetTrigger;

        public string eventName;
        public float delay;

        private void OnEnable()
        {
            // With no target object the event is heard globally; otherwise only events sent for
            // that object reach the handler. OnDisable repeats the same branch so the matching
            // registration is the one removed.
            if (targetGameObject == null)
            {
                EventHandler.RegisterEvent(eventName, TriggerObserver);
                return;
            }

            EventHandler.RegisterEvent(targetGameObject, eventName, TriggerObserver);
        }

        private void OnDisable()
        {
            if (targetGameObject == null)
            {
                EventHandler.UnregisterEvent(eventName, TriggerObserver);
                return;
            }

            EventHandler.UnregisterEvent(targetGameObject, eventName, TriggerObserver);

        }

        void TriggerObserver()
        {
            Debug.Log("On Picked up");
            Debug.Log("Trigger event " + eventName);

            // Runs after delay seconds and passes this object's transform to the trigger.
            Scheduler.Schedule(delay, () =>
            {
                targetTrigger.TryStart(transform);
            });
        }
    }
}
