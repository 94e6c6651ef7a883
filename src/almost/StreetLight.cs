/*
 * Enables its Light at night and disables it by day on each "OnNight" event. Between enabling and
 * the first event, the light keeps its current state.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class StreetLight : MonoBehaviour
    {
        public Light light;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<bool>("OnNight", OnNight);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>("OnNight", OnNight);
        }

        void Start()
        {

        }

        private void OnNight(bool isNight)
        {
            if(light != null)
            {
                light.enabled = isNight;
            }
        }
    }
}
