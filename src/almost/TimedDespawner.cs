/*
 * Removes an object after a delay unless a player takes it first. Setup schedules the removal and
 * routes three pickup or interaction events to one handler. That handler unregisters all three and
 * cancels the scheduled removal, so touching the object once keeps it permanently.
 */
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.Shared.Game;

namespace almost
{
    public class TimedDespawner : MonoBehaviour
    {
        private ScheduledEventBase scheduledEvent;
        public void Setup(float despawnTime)
        {
            EventHandler.RegisterEvent(gameObject, "PickupObject", PickupObject);
            EventHandler.RegisterEvent(gameObject, "PickupCarryObject", PickupObject);
            EventHandler.RegisterEvent(gameObject, "OnInteractStarted", PickupObject);

            scheduledEvent = SchedulerBase.Schedule(despawnTime, () => {
                // Objects managed as a BO go through its Despawn; anything else is destroyed
                // outright.
                BO bo = gameObject.GetComponent<BO>();
                if (bo != null)
                {
                    bo.Despawn();
                }
                else
                {
                    Destroy(gameObject);
                }
            });
        }
        
        private void PickupObject()
        {
            EventHandler.UnregisterEvent(gameObject, "PickupObject", PickupObject);
            EventHandler.UnregisterEvent(gameObject, "PickupCarryObject", PickupObject);
            EventHandler.UnregisterEvent(gameObject, "OnInteractStarted", PickupObject);

            // The handler can run only once per Setup, because it unregisters itself before
            // cancelling.
            if (scheduledEvent != null)
            {
                SchedulerBase.Cancel(scheduledEvent);
            }
        }
    }
}
