/*
 * Shop sign that shows the shop's name while its upgrade is in use. While enabled, it listens to
 * the global OnShopNameChanged event raised by Shop.ShopName's setter and ignores changes for
 * other controllers. Setup pushes the current name straight away.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class UpgradeSign : UpgradeBase {
        public MText.Modular3DText text;

        public Vector2 charCount;
        public Vector2 size;

        private void OnEnable() {
            EventHandler.RegisterEvent<StructureController, string>("OnShopNameChanged", OnShopNameChanged);
        }

        private void OnDisable() {
            EventHandler.UnregisterEvent<StructureController, string>("OnShopNameChanged", OnShopNameChanged);
        }

        public override void Setup(StructureController shopController) {
            base.Setup(shopController);

            if (this.shopController.upgradeInventory.IsUpgradeInUse(upgradeItem)) {
                gameObject.SetActive(true);

                OnShopNameChanged(this.shopController, this.shopController.ShopName);
            }
            else {
                gameObject.SetActive(false);
            }
        }

        private void OnShopNameChanged(StructureController shopController, string shopName) {
            if(this.shopController == shopController) {
                ChangeName(shopName);
            }
        }

        protected virtual void ChangeName(string shopName) {
            // charCount.y is the hard character limit and charCount.x is the length where
            // shrinking starts. size.x is the full font width, and size.y is the width reached at
            // the limit.
            if (shopName.Length > charCount.y) {
                shopName = shopName.Substring(0, (int)charCount.y);
            }

            if(text == null) {
                return;
            }

            // Spaces count twice in the fitted length. For example, with charCount (10, 20) and
            // size (1, 0.5), the name "Big Blue Shop" has 13 characters and 2 spaces, so 15. That
            // gives diff 5, scale 0.25 and width 1 - 0.5 * 0.25 = 0.875.
            int length = shopName.Length;
            int nameSpaces = (shopName.Split(' ').Length - 1);

            length += nameSpaces;

            if(length > charCount.x) {
                float diff = length - charCount.x;

                float scale = diff / (charCount.y - charCount.x);

                float newSize = size.x - ((size.x - size.y) * scale);

                Vector3 fontSize = text.fontSize;
                fontSize.x = newSize;
                text.fontSize = fontSize;
            }
            text.UpdateText(shopName);
        }
    }
}
