/*
 * List row for an order record that switches between a normal and an active icon as its selection
 * changes.
 */
using UnityEngine;

namespace almost
{
    public class OrderHistoryHolder : ItemHolder<OrderData>
    {
        public GameObject icon;
        public GameObject iconActive;

        public override void OnSelected(bool isSelected)
        {
            base.OnSelected(isSelected);
            icon.SetActive(!isSelected);
            iconActive.SetActive(isSelected);
        }
    }

}
