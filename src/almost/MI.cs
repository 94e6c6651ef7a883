/*
 * Scene-wide singleton that tracks every shop and the one the player is in, and forwards the
 * global save and load events to each shop. The active shop is set from a ShopTracker, and a
 * placeholder notaShop stands in when the player is outside any shop. Awake initializes the ASS
 * save system.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Opsive.Shared.Events;
using Object = UnityEngine.Object;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    /// <summary>
    /// Base class of all Merchant Inventories.  inherits almost.Singleton
    /// </summary>
    public class MI : Singleton<MI>
    {
        public List<Shop> shops = new List<Shop>();

        public Shop activeShop;
        public Shop notaShop;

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

        private void Awake()
        {
            ASS.Initialize();
        }

        public Shop InShop
        {
            get
            {
                if (activeShop != null)
                {
                    return activeShop;
                }

                // Falls back to the placeholder shop whenever no active shop has been set.
                return notaShop;
            }
        }

        public void ChangedShop(ShopTracker tracker)
        {
            // With no current shop, the tracker is told it entered the placeholder shop, and
            // activeShop keeps its previous value.
            if(tracker.currentShop == null)
            {
                tracker.EnteredShop(notaShop);

                return;
            }

            activeShop = tracker.currentShop;
        }

        public List<Shop> GetOwnedShops(IOwner owner)
        {
            // Keeps every shop whose IsOwner check accepts the owner.
            return shops.FindAll((s) => { return s.IsOwner(owner); });
        }

        public Shop GetClosestShop(Vector3 fromPosition)
        {
            Shop closest = null;
            float closestDistance = float.PositiveInfinity;
            foreach(Shop shop in shops)
            {
                float dist = 0;

                // Placeholder shops are skipped, and distance is measured to each shop's outdoor
                // parent; null is returned when no real shop exists.
                if (!shop.notAshop)
                {
                    dist = Vector3.Distance(shop.structureController.outdoorParent.position, fromPosition);

                    if(dist < closestDistance)
                    {
                        closestDistance = dist;
                        closest = shop;
                    }
                }
            }
            return closest;
        }

        public Shop GetShopByID(string id)
        {
            return shops.FirstOrDefault(s => s.ID == id);
        }

        public void OnLoaded()
        {
            foreach (var shop in shops)
            {
                shop.OnLoaded();
            }
        }

        public void OnSave()
        {
            foreach (var shop in shops)
            {
                shop.OnSave();
            }
        }

        /// <summary>
        /// Forwards to the save system's auto-save; LoadGame below does the same for auto-load.
        /// </summary>
        private void SaveGame()
        {
            ASS.AutoSave();
        }

        private void LoadGame()
        {
            ASS.AutoLoad();
        }
    }
}
