/*
 * Shows the action buttons for one personal-inventory row. Setup caches the holder and its
 * container's parentObject, then shows the panel and wires a Move button and either a Sell or a
 * Dispose button. Each action sends its event for one unit on parentObject, followed by
 * "OnItemClicked" with the holder. The panel is hidden by scaling it to zero, so the component
 * stays enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class IIHPersonalActions : MonoBehaviour {

        public InventoryItemActionButton[] buttons;

        protected InventoryItemHolder iiUI;

        protected int quantity = 1;

        protected GameObject parentObject;

        public void Setup(InventoryItemHolder inventoryItemUI)
        {
            iiUI = inventoryItemUI;
            // parentObject is captured once here. Later actions use this value even if the
            // container's parentObject changes.
            parentObject = iiUI.container.parentObject;
            RefreshView();
        }

        protected virtual void RefreshView()
        {
            // With no holder bound, the panel is collapsed and no buttons are rewired.
            if (iiUI == null)
            {
                Show(false);
                return;
            }
            Show(true);

            InventoryItem ii = iiUI.item;

            SetupActions(ii);
        }

        void Show(bool isShow)
        {
            transform.localScale = isShow ? Vector3.one : Vector3.zero;
        }

        protected virtual void SetupActions(InventoryItem ii)
        {
            buttons[0].Setup("Move", MoveItem);

            // Base price scaled by the quality percentage, with no halving: quality 50 at price 10
            // offers $5. A value under $1 gives 0, which turns the button into Dispose.
            int saleValue = (iiUI.item.SimpleQuality * iiUI.item.Item.Price / 100);
            if (saleValue > 0)
                buttons[1].Setup("Sell: $" + (saleValue).ToString(), SellItem);
            else
                buttons[1].Setup("Dispose", DisposeItem);
        }

        void MoveItem()
        {
            // Every action here moves, sells or disposes exactly one unit.
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "MoveItem", iiUI.item, 1);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "OnItemClicked", iiUI);
        }

        void SellItem()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "SellItem", iiUI.item, 1);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "OnItemClicked", iiUI);
        }

        void DisposeItem()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "DisposeItem", iiUI.item, 1);
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "OnItemClicked", iiUI);
        }
    }
}
