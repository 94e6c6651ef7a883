/*
 * Shows the stats of the component item held in one category slot. Setup builds the heading and
 * icons, stores the data, and fills the list's Data with the item's visible values. It then
 * rebuilds holders and calls UpdateView, which sets the preview and quality fill and refreshes the
 * bars. Without data or an item, a placeholder object is shown and the list stays empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace almost
{
    public class ComponentInfoAdapter : ListAdapter<ItemValue>
    {
        public Text componentType;
        public Image preview;
        public Image quality;
        public GameObject noComponent;
        public Category componentCategory;
        public Image[] componentTypeIcons;

        protected ComponentItem compItem;
        protected ComponentData compData { get; set; }

        public void Setup(ComponentData itemData)
        {
            // The heading is the category name plus a red " [BUSTED]" tag when Quality is 0 or
            // less, or else a green percent from quality truncated to an int. For example, quality
            // 0.427 gives "[42%]". Nothing is added for null data, and the whole string, colour
            // tags included, is upper-cased.
            componentType.text = (componentCategory.CategoryName + (itemData != null ? (
                (itemData.Quality <= 0) ? ColorString("#EC7F5FFF", " [BUSTED]") :
                ColorString("#70FF8EFF", "  [" + ((int)(itemData.quality * 100)).ToString() + "%]")
                ) : "")).ToUpper();
            foreach (var img in componentTypeIcons)
                img.sprite = componentCategory.icon;
            compData = itemData;
            if (compData != null)
                compItem = compData.GetItem<ComponentItem>();
            else
                compItem = null;

            // Only values flagged showInStats are listed, and durability is excluded. With no item
            // the list is empty, so no bars are built.
            if(compItem != null)
                Data = compItem.itemValues.FindAll(iv => iv.showInStats && iv.valueType.type != Value.Type.Durability).ToList();
            else
                Data = new List<ItemValue>();

            noComponent.SetActive(compItem == null);
            RegenerateHolders();
            UpdateView();
        }

        /// <summary>
        /// If no item or data is bound, this clears the preview and quality fill. Otherwise bars
        /// are refreshed without animation, and only those whose object is active.
        /// </summary>
        public void UpdateView()
        {
            if(compItem == null || compData == null)
            {
                preview.sprite = null;
                quality.fillAmount = 0;
                return;
            }

            preview.sprite = compItem.preview;
            quality.fillAmount = compData.Quality * 0.01f;

            for (int i = 0; i < Data.Count; i++)
            {
                if (i < holders.Count - 1)
                {
                    var holder = holders[i];
                    if (holder.gameObject.activeSelf)
                        (holder as ItemValueBar).RefreshViewsInstant();
                }
            }
        }

        public void OnClick()
        {

        }

        private string ColorString(string color, string price)
        {
            return "<color=" + color + ">" + price + "</color>";
        }
    }
}
