/*
 * Switches every Light under this object on or off to match the ShopLightManager's state for its
 * light type. It registers with that manager while enabled so the manager can push changes to it.
 */
using UnityEngine;

namespace almost
{
    public class ShopLight : MonoBehaviour, IShopLight
    {
        public ShopLightManager lightManager;
        Light[] lights;
        public IShopLight.Type type;
        /// <summary>
        /// Caches the lights once. Calling GetComponentsInChildren without includeInactive skips
        /// lights on children that are inactive at this moment.
        /// </summary>
        private void Awake()
        {
            lights = GetComponentsInChildren<Light>();
        }

        void OnEnable()
        {
            if (lightManager)
            {
                lightManager.AddLight(this);
                ApplyLightStatus();
            }
        }

        void OnDisable()
        {
            if (lightManager)
            {
                lightManager.RemoveLight(this);
            }
        }

        public void ApplyLightStatus()
        {
            TurnOn(lightManager.IsOn(type));
        }

        public void TurnOn(bool isTurnOn)
        {
            foreach(Light l in lights)
            {
                l.enabled = isTurnOn;
            }
        }
    }
}
