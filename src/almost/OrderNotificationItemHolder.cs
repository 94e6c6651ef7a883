/*
 * A row for one inventory item in an order, showing that item's preview sprite each time its views
 * refresh.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace almost
{
    public class OrderNotificationItemHolder : ItemHolder<InventoryItem>
    {
        public Image preview;

        #region unity Events

        public override void RefreshViews()
        {
            base.RefreshViews();
            this.preview.sprite = this.item.Item.preview;
        }

        #endregion

    }
}
