/*
 * Stocks a demo loadout into the shop at index 1 of the MI singleton when the OnLoaded event fires
 * and addLoadout is set. OnEnable and OnDisable pair the event registrations, so the handlers
 * follow the component's enabled state. GetProducts separately lists the available strains as
 * zero-quantity inventory entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
namespace almost
{
    public class DemoMode : Singleton<DemoMode>
    {
        public List<StrainItem> availableStrains;
        public List<ShopItem> availableItems;
        public bool addLoadout;


        public List<ShopItem> streamLoad;


        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent("OnLoaded", OnLoaded);
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent("OnLoaded", OnLoaded);
        }

        public void OnSave()
        {
        }


        public void OnLoaded()
        {
            if (addLoadout)
            {
                // Records a DEMO Initialized flag before stocking; no check of this flag comes
                // first, so each OnLoaded with addLoadout set adds the items again.
                ASS.Save("DEMO", "Initialized", true);

                {
                    foreach (StrainItem si in availableStrains)
                    {
                        // Each strain goes in as its WeedDB seed: 5 units at quality 100.
                        Singleton<MI>.Instance.shops[1].shopInventory.Add(Singleton<WeedDB>.Instance.GetSeed(si as StrainItem), 100, 5);

                    }
                    foreach (ShopItem si in availableItems)
                    {
                        // Each shop item goes in as is: 50 units at quality 100.
                        Singleton<MI>.Instance.shops[1].shopInventory.Add(si as ShopItem, 100, 50);
                    }
                }


            }
        }


        public List<InventoryItem> GetProducts()
        {
            List<InventoryItem> availableWeed = new List<InventoryItem>();


            foreach (StrainItem si in availableStrains)
            {
                // Quantity 0 means these entries name strains without carrying any stock.
                availableWeed.Add(new InventoryItem { Item = si, quality = 1f, quantity = 0 });
            }

            return availableWeed;
        }





    }
}
