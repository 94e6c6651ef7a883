/*
 * Item holder showing an inventory item's preview and quantity; the quantity background is shown
 * only while the holder is selected.
 */
using UnityEngine.UI;

namespace almost
{
    public class GameItemHolder : ItemHolder<InventoryItem> {
        public Image preview;
        public Image quantBgr;
        public Text quantity;

        public override void RefreshViews() {
            base.RefreshViews();

            preview.sprite = item.item.preview;
            quantity.text = item.Quantity.ToString();
        }

        public override void OnSelected(bool isSelected) {
            base.OnSelected(isSelected);
            quantBgr.gameObject.SetActive(isSelected);
        }
    }
}
