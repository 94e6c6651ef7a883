/*
 * Re-renders the ReflectionProbe on this object one second after the component is enabled and one
 * second after each "UpdateShopProbes" event.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;

namespace almost
{
    public class ShopReflectionProbe : MonoBehaviour
    {
        private ReflectionProbe probe;
        private ScheduledEventBase updateEvent;

        void OnEnable()
        {
            EventHandler.RegisterEvent("UpdateShopProbes", UpdateProbe);
            UpdateProbe();
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent("UpdateShopProbes", UpdateProbe);
        }

        /// <summary>
        /// Cancels any pending render before scheduling a new one, so a burst of events produces a
        /// single render one second after the last. The probe component is looked up lazily on the
        /// first run.
        /// </summary>
        private void UpdateProbe()
        {
            if (updateEvent != null)
            {
                Scheduler.Cancel(updateEvent);
            }
            updateEvent = Scheduler.Schedule(1f, () =>
            {
                if(probe == null)
                {
                    probe = GetComponent<ReflectionProbe>();
                }
                if (probe != null)
                {
                    probe.RenderProbe();
                }
            });
        }
    }
}
