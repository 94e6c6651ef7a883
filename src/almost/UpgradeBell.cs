/*
 * Shop bell upgrade. While its item is in use, the object is shown and plays its sound whenever
 * the shop object receives OnEnterShop, which ShopZone raises for players and other tagged
 * visitors. Otherwise the listener is removed and the object hidden.
 */
using System;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class UpgradeBell : UpgradeBase {
        public PlaySound sound;

        public override void Setup(StructureController shopController) {
            base.Setup(shopController);

            if (this.shopController.upgradeInventory.IsUpgradeInUse(upgradeItem)) {
                gameObject.SetActive(true);

                // Setup runs on every upgrade change, so any earlier registration is removed
                // before registering again while the bell stays installed.
                EventHandler.UnregisterEvent(shopController.shop.gameObject, "OnEnterShop", PlaySound);
                EventHandler.RegisterEvent(shopController.shop.gameObject, "OnEnterShop", PlaySound);
            }
            else {
                EventHandler.UnregisterEvent(shopController.shop.gameObject, "OnEnterShop", PlaySound);
                gameObject.SetActive(false);
            }
        }       

        /// <summary>
        /// sound must be assigned, since it is called without a check.
        /// </summary>
        private void PlaySound() {
            sound.PlaySoundClip();
        }
    }
}
