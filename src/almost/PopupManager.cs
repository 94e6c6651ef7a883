/*
 * A singleton that exposes the inventory quantity popup to other code.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class PopupManager : Singleton<PopupManager>
    {
        public InventoryQuantityPopupUI inventoryQuantity;
    }
}
