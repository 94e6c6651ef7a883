/*
 * Loads and saves a pot's data under an ID in response to global load and save events. On load,
 * the pot is linked to its manager's shop, its stored data is read with the configured item and
 * quality as defaults, and it is registered with the manager along with its movability. On
 * disable, any weed is harvested and the pot is removed from the manager.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class PotObjectInitializer : MonoBehaviour
    {
        public string ID;
        public PotObject pot;

        public PotItem potItem;
        public float quality;

        public bool isMovable;

        void OnEnable()
        {
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent("OnLoaded", OnLoaded);
        }

        void OnDisable()
        {
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent("OnLoaded", OnLoaded);

            if (pot.Weed != null)
            {
                pot.Weed.Harvest(true);
            }

            pot.Manager.RemoveObject(pot);
        }

        void OnLoaded()
        {
            pot.shop = pot.Manager.shop;
            // The defaults built here are built again below if the load still yields null.
            pot.Data = (PotData)ASS.Load<PotData>("PD", ID, new PotData { Item = potItem, quality =  quality});

            if (pot.Data == null)
            {
                pot.Data = new PotData { Item = potItem, quality = quality};
            }

            pot.Manager.OnInstantiated(pot, pot.Data);

            pot.m_Movable.canMove = isMovable;
        }

        void OnSave()
        {
            ASS.Save("PD", ID, pot.Data);
        }
    }
}
