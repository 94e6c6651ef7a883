/*
 * Applies the values of the active upgrade in each of several categories to the shop's ShopValues,
 * on top of this part's own upgrade, which the base handles. upgrades[i] holds what was last
 * applied for upgradeCats[i], so Setup acts only on change and never applies the same item twice.
 */
using UnityEngine;

namespace almost
{
    public class UpgradeWallsTracker : UpgradeBase
    {
        public Category[] upgradeCats;

        public UpgradeItem[] upgrades;

        private void OnEnable() {
            // The tracked upgrades are kept across a disable, so values applied before it
            // can still be removed later.
            if (upgrades == null || upgrades.Length != upgradeCats.Length) {
                upgrades = new UpgradeItem[upgradeCats.Length];
            }
        }

        public override void Setup(StructureController shopController) {
            base.Setup(shopController);

            for (int i = 0; i < upgradeCats.Length; i++) {

                UpgradeItem item = this.shopController.upgradeInventory.GetActiveUpgradeForCat(upgradeCats[i]);

                // On a change, the old item's values are removed before the new one's are added:
                // moving from an item worth +2 to one worth +5 applies -2, then +5. A category
                // with no active upgrade just has its old values removed.
                if(item != upgrades[i]) {
                    if(upgrades[i] != null) {
                        RemoveValues(upgrades[i]);
                    }

                    upgrades[i] = item;

                    AddValues(item);
                }
            }
        }

        private void RemoveValues(UpgradeItem item) {
            if (item == null) {
                return;
            }

            foreach (ItemValue itemVal in item.itemValues) {
                shopController.shop.shopValues.SetValue(itemVal.valueType, -itemVal.value);
            }
        }
        private void AddValues(UpgradeItem item) {
            if (item == null) {
                return;
            }

            foreach (ItemValue itemVal in item.itemValues) {
                shopController.shop.shopValues.SetValue(itemVal.valueType, itemVal.value);
            }
        }
    }
}
