/*
 * Staff inventory that hands out its shop's inventory as the active container instead of its own
 * when autoReplenish is set.
 */
using UnityEngine;

namespace almost
{
    public class StaffInventory : InventoryContainer
    {
        public bool autoReplenish = false;

        private InventoryContainer shopInventory;
        private InventoryContainer ShopInventory
        {
            get
            {
                if (shopInventory == null)
                {
                    // Looked up once from the NPCStaff on the same GameObject and then cached; a
                    // missing NPCStaff or shop throws here.
                    shopInventory = GetComponent<NPCStaff>().shop.shopInventory;
                }

                return shopInventory;
            }
        }

        public InventoryContainer ActiveInventory
        {
            get
            {
                if (autoReplenish)
                {
                    if (ShopInventory != null)
                    {
                        return ShopInventory;
                    }

                    return this;
                }
                return this;
            }
        }

        public void UseShopInventory(bool useShop)
        {
            autoReplenish = useShop;
        }

        /// <summary>
        /// Both overrides only call the base, keeping the inherited save and load behavior.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
        }

        public override void OnSave()
        {
            base.OnSave();
        }
    }
}
