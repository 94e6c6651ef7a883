/*
 * Inventory row in a shop container: preview, name, quantity and a quality bar, with a selection
 * highlight. Clicking asks the owning container's parent to move one unit.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class ShopInventoryItemHolder : ItemHolder<InventoryItem>
    {
        public Image itemPreview;
        public Image itemQuality;
        public Image selectedImage;
        public Text itemName;
        public Text itemQuantity;

        public override void RefreshViews() {
            base.RefreshViews();
            itemPreview.sprite = item.Item.preview;
            itemName.text = item.Item.ItemName;
            selectedImage.enabled = false;

            // SimpleQuality is scaled by 0.01 for the fill, e.g. 75 fills three quarters.
            itemQuality.fillAmount = item.SimpleQuality * 0.01f;
            itemQuantity.text = item.Quantity.ToString();
        }

        public override void OnSelected( bool isSelected ) {
            base.OnSelected( isSelected );
            selectedImage.enabled = isSelected;
        }
        public override void OnClick() {
            base.OnClick();
            // listAdapter must be an InventoryContainerUI; the event goes to its parentObject.
            EventHandler.ExecuteEvent<InventoryItem, int>( (listAdapter as InventoryContainerUI).parentObject, "MoveItem", item, 1 );
        }
    }
}
