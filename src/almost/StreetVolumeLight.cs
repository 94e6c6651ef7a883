/*
 * Activates the assigned GameObject while "OnNight" reports night and deactivates it otherwise. It
 * does nothing until that event fires after enabling, and a null reference is ignored.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class StreetVolumeLight : MonoBehaviour
    {
        public GameObject light;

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
            if (light != null)
            {
                light.SetActive(isNight);
            }
        }
    }
}
