/*
 * Shows the player's cash as text plus a bar for the room left below a shop's cash capacity,
 * refreshed whenever OnCashChanged fires. Enabling registers the listener and shows the current
 * cash at once; disabling unregisters it.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class HUDCashBar : HUDStatBar
    {
        public Image capacityFill;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<Shop>("OnCashChanged", OnCashChanged);
            OnValueChange(Main.Instance.Cash.ToString());
        }

        private void OnDisable()
        {
            //unregister the event
            EventHandler.UnregisterEvent<Shop>("OnCashChanged", OnCashChanged);
        }

        //when the cash updates, update the view
        private void OnCashChanged(Shop shop)
        {
            OnValueChange(Main.Instance.Cash.ToString());

            // The capacity bar updates only when the event carries a shop with values; a null shop
            // refreshes the text alone.
            if (shop!=null&&shop.shopValues != null)
            {
                OnCapacityChanged(Main.Instance.Cash, shop.shopValues.GetValue(Value.Type.CapacityCash));
            }
        }

        //when the capacity updates, update the view
        private void OnCapacityChanged(int weed, int capacity)
        {
            // Fill is the unused share of capacity, e.g. cash 25 of 100 gives 0.75.
            float per = 1 - ((float)weed / (float)capacity);

            if (per >= 1) per = 1;

            capacityFill.fillAmount = per;
        }

    }
}
