/*
 * Shows actions for the item most recently clicked in either of two containers. Setup stores the
 * parent GameObject and both containers, and listens for "OnItemClicked" there. A click hides the
 * panel when there is no usable item. Otherwise it works out which container holds the item and
 * labels Move with the other container's name. It then offers Sell or Dispose, depending on the
 * quality-scaled price. The action events go out on parentObject. The panel is hidden by scaling
 * it to zero.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class InventoryItemBulkActionsUI : MonoBehaviour {

        public InventoryItemActionButton[] buttons;

        public GameObject[] arrows;

        protected InventoryItemHolder iiUI;
        protected InventoryContainer inv1;
        protected InventoryContainer inv2;

        protected int quantity = 1;
        protected InventoryContainer sourceInv;
        protected InventoryContainer targetInv;

        protected GameObject parentObject;

        public void Setup(GameObject parentGO, InventoryContainer inv1, InventoryContainer inv2)
        {
            parentObject = parentGO;
            this.inv1 = inv1;
            this.inv2 = inv2;
            OnSetup();
        }

        void OnSetup()
        {
            Opsive.Shared.Events.EventHandler.RegisterEvent<InventoryItemHolder>(parentObject, "OnItemClicked", OnItemClicked);
        }

        private void OnEnable()
        {
            if (parentObject != null)
            {
                // The handler is removed before it is registered again, so re-enabling after Setup
                // does not add it twice.
                Opsive.Shared.Events.EventHandler.UnregisterEvent<InventoryItemHolder>(parentObject, "OnItemClicked", OnItemClicked);
                OnSetup();
            }
        }

        private void OnDisable()
        {
            // Disabling both stops listening and collapses the panel, so a stale item is not shown
            // on return.
            Opsive.Shared.Events.EventHandler.UnregisterEvent<InventoryItemHolder>(parentObject, "OnItemClicked", OnItemClicked);
            Show(false);
        }

        protected virtual void OnItemClicked(InventoryItemHolder iiUI)
        {
            this.iiUI = iiUI;
            RefreshView();
        }

        public virtual void RefreshView()
        {
            // The null check comes first, so a missing holder never reaches .item. An emptied item
            // hides the panel.
            if (iiUI == null || iiUI.item.Quantity < 1)
            {
                Show(false);
                return;
            }
            Show(true);

            InventoryItem ii = iiUI.item;

            GetSourceTarget(ii);
            SetupActions(ii);
        }

        void SetupArrows()
        {
            int index = iiUI.container.Index;

            for (int i = 0; i < arrows.Length; i++)
            {
                arrows[i].SetActive(index == i);
            }
        }

        void Show(bool isShow)
        {
            transform.localScale = isShow ? Vector3.one : Vector3.zero;
        }

        void GetSourceTarget(InventoryItem ii)
        {
            // Only inv1 is checked. Anything not in inv1 is treated as coming from inv2, and the
            // move target becomes inv1.
            if (inv1.inventory.Contains(ii))
            {
                sourceInv = inv1;
                targetInv = inv2;
            }
            else
            {
                sourceInv = inv2;
                targetInv = inv1;
            }
        }

        protected virtual void SetupActions(InventoryItem ii)
        {
            // The target is the container the item is not in, so the label reads "Move to " plus
            // that container's name.
            buttons[0].Setup("Move to " + targetInv.InventoryName, MoveItem);

            // Shows the price for one unit, scaled by its quality percentage, while the actions
            // below send -1 as the quantity.
            int saleValue = (iiUI.item.SimpleQuality * iiUI.item.Item.Price / 100);
            if (saleValue > 0)
                buttons[1].Setup("Sell for $" + (saleValue).ToString(), SellItem);
            else
                buttons[1].Setup("Dispose of", DisposeItem);
        }

        void MoveItem()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "MoveItem", iiUI.item, -1);
        }

        void SellItem()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "SellItem", iiUI.item, -1);
        }

        void DisposeItem()
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent(parentObject, "DisposeItem", iiUI.item, -1);
        }
    }
}
