/*
 * Shows one dumpster inventory entry as a list row: preview, name, quality bar and quantity. The
 * selection marker is cleared on every refresh and shown again through OnSelected. A click raises
 * "OnClickedDI" on the list adapter's parent GameObject, with this holder as the argument.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class DumpsterItemHolder : ItemHolder<InventoryItem>
    {
        public Image itemPreview;
        public Image itemQuality;
        public Image selectedImage;
        public Text itemName;
        public Text itemQuantity;

        public override void RefreshViews()
        {
            base.RefreshViews();

            itemPreview.sprite = item.Item.preview;
            itemName.text = item.Item.ItemName;
            selectedImage.enabled = false;

            // SimpleQuality is read as a percentage: 75 fills three quarters of the bar.
            itemQuality.fillAmount = item.SimpleQuality * 0.01f;
            // The bar colour comes from the quality level looked up from item.quality. It is
            // assigned only when it differs from the current colour.
            ItemQuality qualityLevel = Singleton<SimpleBrain>.Instance.GetQualityLevel(item.quality);
            if (itemQuality.color != qualityLevel.color)
                itemQuality.color = qualityLevel.color;

            itemQuantity.text = item.Quantity.ToString();
        }

        public override void OnSelected(bool isSelected)
        {
            base.OnSelected(isSelected);
            selectedImage.enabled = isSelected;
        }

        public override void OnClick()
        {
            base.OnClick();
            EventHandler.ExecuteEvent(listAdapter.transform.parent.gameObject, "OnClickedDI", this);
        }
    }
}
