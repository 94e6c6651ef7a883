/*
 * Shows one job choice in a staff member's job list: the job stat's icon, plus a marker object
 * that follows the selection state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class JobButton : ItemHolder<StatValue>
    {
        public Image icon;

        public GameObject selected;
        public override void RefreshViews() {
            base.RefreshViews();
            icon.sprite = item.Stat.icon;
        }

        public override void OnSelected( bool isSelected ) {
            base.OnSelected( isSelected );
            selected.SetActive( isSelected );
        }

    }
}
