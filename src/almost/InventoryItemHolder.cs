/*
 * Displays one InventoryItem row: preview, upper-case name, quantity and a quality bar. A click
 * raises "OnItemClicked" on the owning container's parent object. Every holder of that container
 * listens to the same event and marks itself selected only if it was the one clicked, so one row
 * is highlighted at a time. The listener is added in OnInit and removed in OnDisable.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Inventory;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace almost
{
    public class InventoryItemHolder : ItemHolder<InventoryItem>, IColorSetter
    {
        public Image preview;
        public Image bgrActive;
        public Text itemName;
        public Text quantity;

        public Image quality;

        /// <summary>
        /// Null when the owning adapter is not an InventoryContainerUI; no click listener is
        /// registered in that case.
        /// </summary>
        public InventoryContainerUI container
        {
            get
            {
                return listAdapter as InventoryContainerUI;
            }
        }

        public bool isSelected { get; set; }

        private bool isSetup;

        public override void OnInit(ListAdapter<InventoryItem> listAdapter, InventoryItem item)
        {
            base.OnInit(listAdapter, item);
            if (container != null)
            {
                EventHandler.RegisterEvent<InventoryItemHolder>(container.parentObject, "OnItemClicked", OnItemClicked);
            }
        }

        protected virtual void OnDisable()
        {
            if (container != null)
            {
                EventHandler.UnregisterEvent<InventoryItemHolder>(container.parentObject, "OnItemClicked", OnItemClicked);
            }
        }

        public override void RefreshViews()
        {
            base.RefreshViews();
            preview.sprite = item.Item.preview;
            if (itemName)
            {
                itemName.text = item.Item.ItemName.ToUpper();
            }
            if (quantity != null)
                quantity.text = item.Quantity.ToString();
            // Quality runs from 0 to 100 and maps onto a 0 to 1 fill, so 75 gives 0.75.
            if (quality != null)
                quality.fillAmount = item.SimpleQuality * 0.01f;
            ApplyColor();
        }

        void OnItemClicked(InventoryItemHolder ii)
        {
            // A null argument, as sent for an empty list, clears the highlight on every holder.
            isSelected = ii == this;
            if (bgrActive != null)
                bgrActive.gameObject.SetActive(isSelected);
        }

        public virtual void OnClick()
        {
            EventHandler.ExecuteEvent<InventoryItemHolder>(container.parentObject, "OnItemClicked", this);
        }

        /// <summary>
        /// Called at the end of each RefreshViews; empty here.
        /// </summary>
        public virtual void ApplyColor()
        {

        }


    }
}
