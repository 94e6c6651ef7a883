/*
 * Shows a shop's total weed and a fill for the capacity still free, updated on each global
 * OnWeedChanged event.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class HUDWeedBar : HUDStatBar {
        public Image capacityFill;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<Shop>("OnWeedChanged", OnWeedChanged);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Shop>("OnWeedChanged", OnWeedChanged);
        }

        private void OnWeedChanged(Shop shop)
        {
            OnValueChange(shop.shopInventory.TotalWeed.ToString());
            OnCapacityChanged(shop.shopInventory.TotalWeed, shop.shopValues.GetValue(Value.Type.CapacityWeed, -1));
        }

        private void OnCapacityChanged(int weed, int capacity)
        {
            // The fill is the free share of capacity: 30 weed in 100 capacity gives 1 - 0.3 = 0.7.
            // Results of 1 or above are capped at 1.
            var val = 1f - ((float)weed / (float)capacity);
            if (val >= 1)
                val = 1;
            capacityFill.fillAmount = val;
        }
    }
}
