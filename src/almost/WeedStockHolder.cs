/*
 * Fills one stock row with the item's name in capitals, its quantity, a fill bar from its quality,
 * and a colour from SimpleBrain's quality level for that value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class WeedStockHolder : ItemHolder<InventoryItem>
    {
        public Text weedName;
        public Text weedQuantity;
        public Image weedQuality;

        public override void RefreshViews()
        {
            base.RefreshViews();

            string name = item.Item.ItemName.ToUpper();
            // Each view is assigned only when its value differs, so repeated refreshes leave
            // unchanged text, fill and colour alone.
            if (string.CompareOrdinal(weedName.text, name) != 0)
                weedName.text = name;

            string quant = item.quantity.ToString();
            if (string.CompareOrdinal(weedQuantity.text, quant) != 0)
                weedQuantity.text = item.quantity.ToString();

            float fill = item.quality;
            if (weedQuality.fillAmount != fill)
                weedQuality.fillAmount = fill;

            ItemQuality itemQuality = Singleton<SimpleBrain>.Instance.GetQualityLevel(fill);
            if (weedQuality.color != itemQuality.color)
                weedQuality.color = itemQuality.color;
        }
    }
}
