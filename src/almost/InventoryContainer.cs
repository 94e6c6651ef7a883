/*
 * Concrete inventory over plain InventoryItem entries whose change hook raises the global
 * OnInventoryChanged event, passing both this container and the affected entry to listeners.
 */
using DG.Tweening;
using Opsive.Shared.Events;
using System;
using UnityEngine;
using I2.Loc;
using Opsive.Shared.Inventory;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class InventoryContainer : BaseInventory<InventoryItem>
    {
        #region Interface

        public override void OnInventoryChanged(InventoryItem inventoryItem)
        {
            EventHandler.ExecuteEvent<InventoryContainer, InventoryItem>("OnInventoryChanged", this, inventoryItem);
        }
        #endregion
    }
}
