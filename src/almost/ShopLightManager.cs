/*
 * Keeps one ON, OFF or AUTO status per light type for a shop, plus the current night flag, and
 * pushes every change to each registered IShopLight by calling its ApplyLightStatus. Lights and
 * switches add themselves while enabled. Statuses are saved and loaded per shop ID under "Lights",
 * and each status change also fires "UpdateShopProbes" so reflection probes re-render.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using UnityEngine;
using static almost.IShopLight;

namespace almost
{
    public class ShopLightManager : MonoBehaviour
    {
        public List<ShopLightData> lightDatas = new List<ShopLightData>();
        public Shop shop;
        List<IShopLight> lights = new List<IShopLight>();

        /// <summary>
        /// Starts false and changes only on the "OnNight" event, so AUTO lights read as off until
        /// that event arrives.
        /// </summary>
        bool IsNight { get; set; }

        public void OnSave()
        {
            if (shop)
            {
                ASS.Save(shop.ID, "Lights", lightDatas);
            }
        }

        public void OnLoaded(Shop shop)
        {
            this.shop = shop;
            if (shop == null)
            {
                return;
            }
            // The current list is passed as the default, so a shop with nothing saved keeps its
            // existing entries. The loaded statuses are then applied to every registered light.
            lightDatas = ASS.Load(shop.ID, "Lights", lightDatas);
            foreach (IShopLight l in lights)
            {
                l.ApplyLightStatus();
            }
        }

        private void OnEnable()
        {
            EventHandler.RegisterEvent<bool>("OnNight", OnNight);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>("OnNight", OnNight);
        }

        private void OnNight(bool isNight)
        {
            IsNight = isNight;
            foreach(IShopLight l in lights)
            {
                l.ApplyLightStatus();
            }
        }

        public void SetStatus(Type type, ShopLightData.Status status)
        {
            var ld = lightDatas.FirstOrDefault(l => l.type == type);
            if (ld == null)
            {
                ld = new ShopLightData() { type = type };
                lightDatas.Add(ld);
            }
            ld.status = status;
            foreach (IShopLight l in lights)
            {
                l.ApplyLightStatus();
            }
            EventHandler.ExecuteEvent("UpdateShopProbes");
        }

        /// <summary>
        /// Never returns a missing value. An unknown type gets a new entry holding the enum
        /// default, ON, and that entry is added to the saved list.
        /// </summary>
        public ShopLightData.Status GetStatus(Type type)
        {
            var ld = lightDatas.FirstOrDefault(l => l.type == type);
            if (ld == null)
            {
                ld = new ShopLightData() { type = type };
                lightDatas.Add(ld);
            }
            return ld.status;
        }

        /// <summary>
        /// AUTO follows IsNight, while ON and OFF map directly to on and off.
        /// </summary>
        public bool IsOn(Type type)
        {
            var status = GetStatus(type);
            if (status == ShopLightData.Status.AUTO)
            {
                return IsNight;
            }
            return status == ShopLightData.Status.ON;
        }

        public void AddLight(IShopLight light)
        {
            if(!lights.Contains(light))
            {
                lights.Add(light);
            }
        }

        public void RemoveLight(IShopLight light)
        {
            if (lights.Contains(light))
            {
                lights.Remove(light);
            }
        }
    }

    [System.Serializable]
    public class ShopLightData
    {
        /// <summary>
        /// Member order matters. ShopLightSwitch indexes statusMesh with (int)status, so ON, OFF
        /// and AUTO select elements 0, 1 and 2, and the first member is the default for new
        /// entries.
        /// </summary>
        public enum Status
        {
            ON,
            OFF,
            AUTO
        }

        public Type type;

        public Status status;
    }
}
