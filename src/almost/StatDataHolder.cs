/*
 * Shows one stat entry as an icon, a title and a text value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class StatDataHolder : ItemHolder<StatData>
    {
        public Image icon;
        public Text title, description;

        public override void RefreshViews()
        {
            base.RefreshViews();
            icon.sprite = item.icon;
            title.text = item.title;
            description.text = item.value;
        }
    }
}
