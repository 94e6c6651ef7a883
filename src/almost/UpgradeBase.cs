/*
 * Base for shop parts unlocked by an upgrade item. Setup applies the item's values to the shop's
 * ShopValues when the item becomes in use, and applies their negatives when it stops. isActive
 * remembers whether the values are applied, so repeated Setup calls change nothing: an item worth
 * +10 adds 10 once and subtracts it once.
 */
using UnityEngine;

namespace almost
{
    public class UpgradeBase : MonoBehaviour {
        public UpgradeItem upgradeItem;
        public StructureController shopController;

        private bool isActive = false;

        public virtual void Setup(StructureController shopController) {
            this.shopController = shopController;
            if (shopController.upgradeInventory.IsUpgradeInUse(upgradeItem)) {
                if (!isActive) {                    
                    isActive = true;

                    foreach (ItemValue itemVal in upgradeItem.itemValues) {
                        shopController.shop.shopValues.SetValue(itemVal.valueType, itemVal.value);
                    }
                }
            }
            else if (isActive) {
                isActive = false;

                foreach (ItemValue itemVal in upgradeItem.itemValues) {
                    shopController.shop.shopValues.SetValue(itemVal.valueType, -itemVal.value);
                }
            }
        }
    }
}
