/*
 * Shows a personal-inventory row that, on every refresh, rebinds its action panel to itself and
 * lists all of the item's values, with no showInStats filter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class IIHPersonal : InventoryItemHolder
    {
        public ValueListUI values;
        public IIHPersonalActions actions;

        public override void RefreshViews()
        {
            base.RefreshViews();
            actions.Setup(this);
            values.SetItems((item.Item as ShopItem).itemValues);
        }
    }
}
