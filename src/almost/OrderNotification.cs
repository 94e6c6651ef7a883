/*
 * Shows one pending order. On init it fills a nested list with the order's inventory and picks a
 * shipping icon. On each refresh it tweens the status bar toward elapsed time over order time.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

namespace almost
{
    public class OrderNotification : ItemHolder<OrderData>
    {
        public OrderNotificationItemList itemList;
        public Image statusBar;
        public Image icon;

        #region unity Events

        public override void OnInit(ListAdapter<OrderData> listAdapter, OrderData item)
        {
            base.OnInit(listAdapter, item);
            if (item == null)
                return;

            itemList.SetItems(item.inventory);
            SetIcon();
        }

        public override void RefreshViews()
        {
            base.RefreshViews();
            statusBar.DOFillAmount(item.elapsedTime / item.orderTime, 1).SetEase(Ease.Linear);
        }
        #endregion

        
        private void SetIcon()
        {
            // The shipping option is found by matching its time to the order time. Without a
            // match, the icon keeps its current sprite.
            ShippingOption op = Singleton<Market>.Instance.shippingOptions.FirstOrDefault(x=>x.time==item.orderTime);
            if (op != null)
                icon.sprite = op.icon;
        }
    }
}
