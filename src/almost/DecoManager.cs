/*
 * Tracks, for one shop, the production objects whose products are finished but not yet picked up,
 * driven by two global events. After each change it republishes the whole list as
 * UpdateProductionNotifications. The handlers are registered in OnEnable and removed in OnDisable,
 * so the list changes only while this manager is enabled.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class DecoManager : BaseObjectManager<DecoData>
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            EventHandler.RegisterEvent<ProductionObject>("OnProductsPickedUp", OnProductsPickedUp);
            EventHandler.RegisterEvent<ProductionObject>("OnProductsFinished", OnProductsFinished);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<ProductionObject>("OnProductsPickedUp", OnProductsPickedUp);
            EventHandler.UnregisterEvent<ProductionObject>("OnProductsFinished", OnProductsFinished);
        }
        /// <summary>
        /// Each producer appears at most once: the Contains checks keep repeated finish events from
        /// adding it twice and make a stray pickup harmless.
        /// </summary>
        List<ProductionObject> producers = new List<ProductionObject>();
        private void OnProductsFinished(ProductionObject po)
        {
            // Finish and pickup events from producers of other shops are ignored.
            if (po.shop != shop) { return; }
            if (!producers.Contains(po))
            {
                producers.Add(po);
            }

            EventHandler.ExecuteEvent("UpdateProductionNotifications", producers);
        }
        private void OnProductsPickedUp(ProductionObject po)
        {
            if (po.shop !=shop) { return; }
            if (producers.Contains(po))
            {
                producers.Remove(po);
            }

            EventHandler.ExecuteEvent("UpdateProductionNotifications", producers);
        }
        public List<ProductionObject> AvailableProducers
        {
            get
            {
                return null;
            }
        }
    }
}
