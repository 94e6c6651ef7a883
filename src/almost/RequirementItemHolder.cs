/*
 * Shows a required item's preview and, when clicked, sends "OnRequirementClicked" globally with
 * that ShopItem.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class RequirementItemHolder :ItemHolder<ItemRequirement>
    {
        public Image image;
        
        public override void RefreshViews()
        {
            base.RefreshViews();
            image.sprite = item.Item.preview;
        }

        public void OnClick()
        {
            EventHandler.ExecuteEvent<ShopItem>("OnRequirementClicked", item.Item); 
        }
    }
}
