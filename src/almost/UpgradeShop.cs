/*
 * Room layout upgrade. When its item is in use, it shows itself and runs Setup on its wall
 * children. Without repositionRoom, it moves the controller's indoor parent to its IndoorAnchor
 * and takes over the shop's sales area and delivery target; with repositionRoom set, it moves
 * itself onto the indoor parent. Otherwise it is hidden.
 */
using UnityEngine;

namespace almost
{
    public class UpgradeShop : UpgradeBase {
        public bool repositionRoom = false;
        public Collider salesArea;
        public Transform dropTarget;

        public override void Setup(StructureController shopController) {
            base.Setup(shopController);
                        
            if (this.shopController.upgradeInventory.IsUpgradeInUse(upgradeItem)) {
                // Remembered before activation so OnStructureChanged fires only when the room has
                // just become visible, not on every Setup.
                bool active = gameObject.activeInHierarchy; 
                gameObject.SetActive(true);

                UpgradeWalls[] upgradeWalls = GetComponentsInChildren<UpgradeWalls>();

                for (int i = 0; i < upgradeWalls.Length; i++) {
                    upgradeWalls[i].Setup(this.shopController);
                }

                if(!active) {
                    this.shopController.OnStructureChanged(this);
                }

                if (!repositionRoom) {
                    // Requires an IndoorAnchor among its active children, since
                    // GetComponentInChildren returns null without one.
                    IndoorAnchor anchor = GetComponentInChildren<IndoorAnchor>();
                    shopController.indoorParent.position = anchor.transform.position;

                    if(salesArea != null) {
                        this.shopController.shop.salesRoomArea = salesArea;
                    }

                    if(dropTarget != null) {
                        this.shopController.deliveryTarget = dropTarget;
                    }
                }
                else {
                    transform.position = shopController.indoorParent.position;
                }
            }
            else {
                gameObject.SetActive(false);
            }
        }       
    }
}
