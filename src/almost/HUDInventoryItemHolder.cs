using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    //this is a nicer looking inventory item holder example. It inherits from “SlidingInventoryItemHolder<InventoryItem>”, 
    //meaning we will slide out a dropdown panel and allow the player to select from 3 possible options:
    //use, drop, or view stats about the item
    public class HUDInventoryItemHolder : SlidingInventoryItemHolder<InventoryItem>
    {
        /// <summary>
        /// Inventory slot showing preview, name, quantity and a quality bar colored by quality
        /// level.
        /// </summary>
        public Image preview;
        public GameObject selected;
        public Text itemName;
        public Text quantityText;
        public Image qualityBar;

        public override void RefreshViews()
        {
            base.RefreshViews(); //the base class has some refresh code that it is useful to keep

            preview.sprite = item.Item.preview;
            itemName.text = item.Item.ItemName;

            //hide the selected image.  the base class will show this image if it has storage for that purpose...
            selected.SetActive(false);

            int quantity = item.Quantity;

            //update the amount
            quantityText.text = quantity.ToString();

            // Quantities above 99 show "99+" and negatives show "0"; both checks run after the
            // plain number is set.
            if (quantity > 99)
            {
                quantityText.text = "99+";
            }

            if (quantity < 0)
            {
                quantityText.text = "0";
            }

            // SimpleQuality is taken as 0 to 100; for example 40 gives a 0.4 fill.
            qualityBar.fillAmount = (float)item.SimpleQuality * 0.01f;
            
            var quality =  Singleton<SimpleBrain>.Instance.GetQualityLevel(item.quality);
            
            // The color is only written when it changes, which skips a needless graphic redraw.
            if (qualityBar.color != quality.color)
            {
                qualityBar.color = quality.color;
            }
        }

        //when the item is clicked.  Leave things like "drop, select, info" to the dialog / dropdown panel
        public void OnClick()
        {
            //tell the inventory monitor which item was just clicked
            EventHandler.ExecuteEvent<HUDInventoryItemHolder>(listAdapter.gameObject, "OnItemClicked", this);
        }

        //if the user clicks drop or another option, we will have the option to hide the dialog
        public override void OnSelected(bool isSelected)
        {
            base.OnSelected(isSelected);

            // Runs after the base so this image has the final say on the selected state.
            selected.SetActive(isSelected);
        }
    }
}
